// Stands in for the framework's network exception: a failed service call, its cause inside.
using System;

namespace IDScan.CE.Net
{
    /// <summary>
    /// A network failure; InnerException holds the cause.
    /// </summary>
    public class WebException : Exception
    {
        public WebException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

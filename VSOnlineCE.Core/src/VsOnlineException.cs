// Errors the program shows to the user.
using System;

namespace VSOnlineCE.Core
{
    /// <summary>
    /// A refusal from the service, in words for the user.
    /// </summary>
    public class VsOnlineException : Exception
    {
        public VsOnlineException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Offline scanning refused: the service was last reached 72 hours ago or more.
    /// </summary>
    public sealed class OnlineCheckExpiredException : VsOnlineException
    {
        public OnlineCheckExpiredException()
            : base("The online check has expired. Please connect to the service.")
        {
        }
    }
}

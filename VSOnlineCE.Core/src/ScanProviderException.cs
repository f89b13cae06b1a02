/*
 * Carries a scan failure together with its cause, and can give both messages as lines of one text.
 */
using System;
using System.Text;

namespace VSOnlineCE.Core {
    public sealed class ScanProviderException : Exception {
        public string MessageIncludeInner {
            get {
                StringBuilder b = new StringBuilder();
                b.AppendLine(Message);
                Exception innerException = InnerException;
                // Only the direct cause is added, not deeper ones.
                if (innerException != null) {
                    b.AppendLine(">> " + innerException.Message);
                }
                return b.ToString();
            }
        }

        public ScanProviderException(string message, Exception innerException) : base(message, innerException) {
        }
    }
}

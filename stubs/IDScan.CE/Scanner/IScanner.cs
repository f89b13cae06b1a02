// Stands in for the framework's scanner interface.
namespace IDScan.CE.Scanner
{
    /// <summary>
    /// A scanner: the text of the waiting scan is read at once.
    /// </summary>
    public interface IScanner
    {
        /// <summary>
        /// True when no scanner device is there.
        /// </summary>
        bool IsVirtual { get; }

        int BytesToRead { get; }

        string ReadExisting();

        void Close();
    }
}

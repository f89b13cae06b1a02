// Creates the core's services for the program's service locator; Application.cs registers these
// methods by name.
using System.IO;
using IDScan.CE.Camera;
using IDScan.CE.Scanner;
using VSOnlineCE.Core.Providers;

namespace VSOnlineCE.Core
{
    public static class Factory
    {
        public static ICardRepository CreateCardRepository()
        {
            return new CardRepository();
        }

        /// <summary>
        /// The scanner reads the scans dropped into the Scanner folder beside the program.
        /// </summary>
        public static IScanProvider CreateScanProvider()
        {
            return new ScanProvider(new FolderScanner(Path.Combine(Data.Application.GetStartupPath(), "Scanner")));
        }

        public static IGroupRepository CreateGroupRepository()
        {
            return new GroupRepository(new CardRepository());
        }

        public static IAlertService CreateAlertService()
        {
            return new AlertService();
        }

        public static IConnectionService CreateConnectionService()
        {
            return new ConnectionService();
        }

        public static ICamera CreateCamera()
        {
            return new FolderCamera();
        }
    }
}

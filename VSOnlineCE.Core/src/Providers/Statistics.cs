/*
 * Keeps one shared total counter and level, changed by sending an increment or decrement request
 * to the service and storing the total and level it returns. When the call throws a WebException
 * outside offline mode, the counter is adjusted locally, but the level keeps its last value. In
 * offline mode the failure is rethrown. The level checks read whatever level was stored last.
 */
using VSOnlineCE.Core.VSOnlineService;
using VSOnlineCE.Data;
using VSWebService.Core;
using Settings = VSOnlineCE.Data.Settings;

namespace VSOnlineCE.Core.Providers {
    internal sealed class Statistics : IStatistics {
        private static Statistics _instance;
        internal static Statistics Instance {
            // Created on first access and reused for every later call.
            get { return _instance ?? (_instance = new Statistics()); }
        }

        public int TotalCounts { get; set; }
        public int OKAgeCounts { get; set; }
        public int FailAgeCounts { get; set; }
        /// <summary>
        /// Set only from successful service responses, so it holds default(Level) until one
        /// arrives.
        /// </summary>
        internal Level TotalLevel { get; set; }

        private Statistics() {
            // -1 marks a total not yet known from the service.
            TotalCounts = -1;
            OKAgeCounts = 0;
            FailAgeCounts = 0;
        }

        public void IncrementTotal() {
            TotalCounterRequest request = RequestHelper.CreateWithCredentials<TotalCounterRequest>();
            request.ChangeType = TotalCounterChangeType.Increment;
            try {
                TotalCounterResponse response = Client.ChangeTotal(request);
                response.ValidateStatus();
                // State changes only after ValidateStatus returns.
                TotalCounts = response.Statistics.Total;
                TotalLevel = response.Statistics.TotalLevel;
            }
            catch (IDScan.CE.Net.WebException exception) {
                if (Settings.Instance.NetworkMode != NetworkMode.Offline) {
                    // An unknown total becomes 1 rather than 0; for example, -1 goes to 1 and 3
                    // goes to 4.
                    TotalCounts = TotalCounts > -1 ? TotalCounts + 1 : 1;
                }
                else {
                    // Throws the wrapped cause when there is one, otherwise the WebException
                    // itself.
                    throw exception.InnerException ?? exception;
                }
            }
        }

        public void DecrementTotal() {
            TotalCounterRequest request = RequestHelper.CreateWithCredentials<TotalCounterRequest>();
            request.ChangeType = TotalCounterChangeType.Decrement;
            try {
                TotalCounterResponse response = Client.ChangeTotal(request);
                response.ValidateStatus();
                TotalCounts = response.Statistics.Total;
                TotalLevel = response.Statistics.TotalLevel;
            }
            catch (IDScan.CE.Net.WebException exception) {
                if (Settings.Instance.NetworkMode != NetworkMode.Offline) {
                    // An unknown total (-1) and a zero total stay as they are.
                    if (TotalCounts > 0) {
                        TotalCounts -= 1;
                    }
                }
                else {
                    throw exception.InnerException ?? exception;
                }
            }
        }

        public bool IsHighTotalLevel() {
            return TotalLevel == Level.High;
        }

        public bool IsMiddleTotalLevel() {
            return TotalLevel == Level.Middle;
        }

        public bool IsLowTotalLevel() {
            return TotalLevel == Level.Low;
        }
    }
}

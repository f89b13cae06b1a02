// Brings the program's state up to date with the service: settings, counters, groups and the
// time of the last online check.
using System;
using VSOnlineCE.Core.VSOnlineService;
using VSWebService.Core;

namespace VSOnlineCE.Core
{
    sealed class ConnectionService : IConnectionService
    {
        public void UpdateState()
        {
            UpdateState(Data.Settings.Instance.Login, Data.Settings.Instance.Password);
        }

        /// <summary>
        /// Throws when the service refuses or cannot be reached; nothing changes then.
        /// </summary>
        public void UpdateState(string login, string password)
        {
            var request = new Request { Login = login, Password = password };
            StateResponse response = Client.GetState(request);
            response.ValidateStatus();

            Data.Settings settings = Data.Settings.Instance;
            if (response.Settings != null)
            {
                settings.ValidAge = response.Settings.MinimumAge;
                settings.CanVerifyAge = response.Settings.MinimumAge > 0;
                settings.AutoincrementTotalCounter = response.Settings.AutoincrementTotalCounter;
                settings.AlertNotification = response.Settings.AlertNotification;
                settings.AssignedGroup = response.Settings.AssignedGroup;
                settings.IsCounterDisabled = response.Settings.IsCounterDisabled;
            }
            if (response.Statistics != null)
            {
                Providers.Statistics.Instance.TotalCounts = response.Statistics.Total;
                Providers.Statistics.Instance.TotalLevel = response.Statistics.TotalLevel;
            }
            GroupRepository.SetGroups(response.Groups);
            settings.LastOnlineCheck = DateTime.Now;
            settings.Save();
        }
    }
}

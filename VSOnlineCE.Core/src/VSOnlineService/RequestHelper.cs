// Builds service requests signed with the login and password of the settings.
using VSWebService.Core;

namespace VSOnlineCE.Core.VSOnlineService
{
    static class RequestHelper
    {
        public static T CreateWithCredentials<T>() where T : Request, new()
        {
            var request = new T();
            request.Login = Data.Settings.Instance.Login;
            request.Password = Data.Settings.Instance.Password;
            return request;
        }
    }
}

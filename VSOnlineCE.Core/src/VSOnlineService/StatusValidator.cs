/*
 * Turns a service response status into either a normal return or an exception. Success returns;
 * the five known failure statuses throw VsOnlineException with a user-facing message. Any other
 * status throws a plain Exception whose message is the status text. A null response is checked as
 * an empty status.
 */
using VSWebService.Core;

namespace VSOnlineCE.Core.VSOnlineService
{
    static class StatusValidator
    {
        public static void Validate(Response response)
        {
            Validate(response != null ? response.Status: string.Empty);
        }

        /// <summary>
        /// The extension form lets callers write response.ValidateStatus() right after each service
        /// call.
        /// </summary>
        public static void ValidateStatus(this Response response)
        {
            Validate(response);
        }

        public static void Validate(string status)
        {
            if (status == StatusNames.Success)
            {
                return;
            }
            if (status == StatusNames.AccessDenied)
            {
                throw new VsOnlineException("Login Name and/or Password do not match. Please verify.");
            }
            if (status == StatusNames.CardUnrecognized)
            {
                throw new VsOnlineException("Card is unrecognized.");
            }
            if( status == StatusNames.CustomerDeactivated)
            {
                throw new VsOnlineException("Customer is deactivated.");
            }
            if (status == StatusNames.DeviceDeactivated)
            {
                throw new VsOnlineException("Device is deactivated.");
            }
            if( status == StatusNames.SubscriptionExpired)
            {
                throw new VsOnlineException("Subscription is expired.");
            }
            throw new System.Exception(status);
        }
    }
}

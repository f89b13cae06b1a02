using VSWebService.Core;

namespace VSOnlineCE.Core.VSOnlineService
{
    static class StatusValidator
    {
        /// <summary>
        /// A null response is checked as an empty status and ends up as the generic exception.
        /// </summary>
        public static void Validate(Response response)
        {
            Validate(response != null ? response.Status: string.Empty);
        }

        /// <summary>
        /// Only the exact text "Success" passes. Known server messages become short
        /// VsOnlineException texts, which ScanProvider.Read passes on as the inner exception. Any
        /// other status is thrown as a plain Exception with its original text.
        /// </summary>
        public static void Validate(string status)
        {
            if (status == "Success")
            {
                return;
            }
            if (status == "Could not connect to the VeriScan cloud server.\nPlease verify your login and password.\nIf you need further assistance please call 1-800-555-0100 or send email to support@vendor.example\nVisit www.vendor.example/VSOnline for registration and product information")
            {
                throw new VsOnlineException("Login Name and/or Password do not match. Please verify.");
            }
            if (status == "Card unrecognized")
            {
                throw new VsOnlineException("Card is unrecognized.");
            }
            if( status == "Account is Inactive, please contact vendor.example")
            {
                throw new VsOnlineException("Customer is deactivated.");
            }
            if (status == "The Device has been deactivated, please contact your account administrator.")
            {
                throw new VsOnlineException("Device is deactivated.");
            }
            if( status == "Your Subscription to VeriScan Online has expired. Please contact vendor.example billing department to renew.")
            {
                throw new VsOnlineException("Subscription is expired.");
            }
            throw new System.Exception(status);
        }
    }
}

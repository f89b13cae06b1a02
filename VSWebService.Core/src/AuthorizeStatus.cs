/*
 * Defines the outcomes of an authorization check, the user-facing message text for each outcome,
 * and the mapping from one to the other. ToStatusName turns an AuthorizeStatus into one of the
 * StatusNames constants, and that text is what a Response carries in its Status string. Response
 * starts with Status set to StatusNames.Unknown, so a response whose status is never assigned
 * reports the unknown-error text.
 */
using System;

namespace VSWebService.Core
{
    public enum AuthorizeStatus
    {
        Success,
        AccessDenied,
        DeviceDeactivated,
        SubscriptionExpired,
        CustomerDeactivated,
        CustomerNotFound
    }

    public static class StatusNames
    {
        /// <summary>
        /// Unknown serves two roles: it is the fallback for unmapped enum values, and it is the
        /// starting Status of every Response.
        /// </summary>
        public const String Unknown = "Unknown error, please contact Contoso";
        public const String Success = "Success";
        /// <summary>
        /// The embedded newline characters split this message into four lines wherever it is shown
        /// as-is.
        /// </summary>
        public const String AccessDenied = "Could not connect to the VeriScan cloud server.\nPlease verify your login and password.\nIf you need further assistance please call 1-800-555-0100 or send email to support@contoso.example\nVisit www.contoso.example/VSOnline for registration and product information";
        public const String DeviceDeactivated = "The Device has been deactivated, please contact your account administrator.";
        public const String CustomerDeactivated = "Account is Inactive, please contact Contoso";
        public const String CustomerNotFound = "Customer not found, please contact Contoso";
        public const String SubscriptionExpired = "Your Subscription to VeriScan Online has expired. Please contact Contoso billing department to renew.";
        /// <summary>
        /// No AuthorizeStatus value maps to this or the following constants, so they never come out
        /// of ToStatusName.
        /// </summary>
        public const String CardUnrecognized = "Card unrecognized";
        public const String BadRequest = "BadRequest";
        public const String CardNotFound = "Card not found";
        public const String OperationTimeout = "Operation timeout";
        public const String CardNotFromHistory = "Card Expired";
    }

    public static class AuthorizeStatusExtension
    {
        public static string ToStatusName(this AuthorizeStatus status)
        {
            // Each of the six named members maps to its same-named constant. Any other value
            // reaches the default and yields the unknown-error text, for example
            // (AuthorizeStatus)42 cast from an integer.
            switch (status)
            {
                case AuthorizeStatus.AccessDenied:
                    return StatusNames.AccessDenied;
                case AuthorizeStatus.CustomerDeactivated:
                    return StatusNames.CustomerDeactivated;
                case AuthorizeStatus.DeviceDeactivated:
                    return StatusNames.DeviceDeactivated;
                case AuthorizeStatus.SubscriptionExpired:
                    return StatusNames.SubscriptionExpired;
                case AuthorizeStatus.Success:
                    return StatusNames.Success;
                case AuthorizeStatus.CustomerNotFound:
                    return StatusNames.CustomerNotFound;
                default:
                    return StatusNames.Unknown;
            }
        }
    }
}

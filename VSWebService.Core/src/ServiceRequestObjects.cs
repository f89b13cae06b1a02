/*
 * Request and response shapes for card operations, namely photo fetch and update, paged history,
 * offline upload and field edits, plus the alert-list notification and subscription levels. Every
 * request type derives from Request, so each carries Login and Password. Every response type
 * derives from Response, so each carries a Status string that starts as the unknown-error text.
 * Photos travel as base64 text. The upload request and response both carry a LocalId next to the
 * server-side CardId.
 */
namespace VSWebService.Core
{
    public sealed class AlertListNotification
    {
        public string Message { get; set; }
        public Group GroupAlert { get; set; }
        public string Comment { get; set; }
        public bool IsMembership { get; set; }
    }

    public sealed class CardPhotoResponse : Response
    {
        public int CardId { get; set; }

        public string CardPhotoBase64 { get; set; }
    }

    public sealed class UpdatePhotoRequest : Request
    {
        public int CardId { get; set; }

        /// <summary>
        /// The image bytes are encoded as base64 text, which makes the string about four characters
        /// for every three bytes.
        /// </summary>
        public string PhotoBase64 { get; set; }
    }

    public sealed class GetPhotoRequest : Request
    {
        public int CardId { get; set; }
    }

    public sealed class HistoryRequest : Request
    {
        public string SearchWord { get; set; }

        /// <summary>
        /// Nothing here checks PageNumber or PageLength, so zero or negative values pass through to
        /// whatever handles the request. HistoryResponse.TotalPages reports how many pages exist.
        /// </summary>
        public int PageNumber { get; set; }

        public int PageLength { get; set; }
    }

    public sealed class UploadCardResponse : Response
    {
        public int CardId { get; set; }

        public int LocalId { get; set; }

        public string ResultMessage { get; set; }
    }

    /// <summary>
    /// A scan kept offline; its dates are whole seconds since 1970-01-01 UTC.
    /// </summary>
    public sealed class UploadCardRequest : Request
    {
        public int LocalId { get; set; }
        public int Age { get; set; }
        /// <summary>
        /// Each of these three date fields is a signed 32-bit count of seconds. One day is 86,400,
        /// a birth date before the epoch is negative, and the largest value, 2,147,483,647, lies
        /// about 68 years after the epoch.
        /// </summary>
        public int DOB1970Ticks { get; set; }
        public int ExpirationDate1970Ticks { get; set; }
        public int TimeStamp1970Ticks { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string Comments { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string FullName { get; set; }
        public string Gender { get; set; }
        public string GroupComments { get; set; }
        public string IIN { get; set; }
        public string JurisdictionCode { get; set; }
        public string LastName { get; set; }
        public string LicenseNumber { get; set; }
        public string Phone { get; set; }
        public string PhotoBase64 { get; set; }
        public string PostalCode { get; set; }
        public string TracksString { get; set; }
    }

    public sealed class UpdateRequest : Request
    {
        public int CardId { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Comments { get; set; }
        /// <summary>
        /// GroupId defaults to 0 when the caller leaves it unset.
        /// </summary>
        public int GroupId { get; set; }
        public string GroupComments { get; set; }
    }

    /// <summary>
    /// NoAccess has value 0, so any SubscribtionEnum property on Settings that is never assigned
    /// reads as NoAccess.
    /// </summary>
    public enum SubscribtionEnum
    {
        NoAccess,
        FullSubscribtion,
        Trial
    }
}

/*
 * Card operations against the web service behind the ICardRepository contract. Each public method
 * builds a credentialed request with RequestHelper.CreateWithCredentials, sends it through Client
 * and calls ValidateStatus, which turns any non-success status into an exception. Updates read
 * their fields from the wrapper's InternalCard. History comes back one page at a time as wrapped
 * cards. Photo retrieval wraps every failure in ScanProviderException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VSOnlineCE.Core.VSOnlineService;
using VSWebService.Core;
using Response = VSWebService.Core.Response;

namespace VSOnlineCE.Core
{
    class CardRepository : ICardRepository
    {
        /// <summary>
        /// Joins first, last, then middle name with single spaces; a missing part leaves a doubled
        /// or trailing space.
        /// </summary>
        private static string GetFullName(Card card)
        {
            return string.Format("{0} {1} {2}", card.FirstName, card.LastName, card.MiddleName);
        }

        private static int? GetAge(Card card)
        {
            if (card.BirthDate == null)
            {
                return null;
            }
            var refTime = DateTime.UtcNow;
            // The same whole-year rule as elsewhere, measured against the current UTC time; null
            // when no birth date is known.
            var age = refTime.Year - card.BirthDate.Value.Year;
            if (refTime < card.BirthDate.Value.AddYears(age))
            {
                age--;
            }
            return age;
        }

        private static string GetAddress(Card card)
        {
            return card.Address;
        }

        public void Update(VSOnlineCE.Core.Card card)
        {
            if (card == null)
            {
                // Nothing is sent for a null card.
                return;
            }
            var c = card.InternalCard;
            var request = RequestHelper.CreateWithCredentials<UpdateRequest>();
            request.CardId = c.Id;
            request.Email = c.Email;
            request.Phone = c.Phone;
            request.Comments = c.Comments;
            // A card without a group sends 0.
            request.GroupId = (c.GroupId != null) ? c.GroupId.Value : 0;
            request.GroupComments = c.GroupComments;
            var response = Client.UpdateCard(request);
            response.ValidateStatus();
        }

        /// <summary>
        /// Sends the same request as the card overload, but every field, GroupId included, comes
        /// straight from the caller.
        /// </summary>
        public void Update(int cardId, string email, string phone, string comments, int groupId, string groupComments)
        {
            var request = RequestHelper.CreateWithCredentials<UpdateRequest>();
            request.CardId = cardId;
            request.Email = email;
            request.Phone = phone;
            request.Comments = comments;
            request.GroupId = groupId;
            request.GroupComments = groupComments;
            var response = Client.UpdateCard(request);
            response.ValidateStatus();
        }

        public void UpdatePhoto(VSOnlineCE.Core.Card card)
        {
            if (card == null)
            {
                return;
            }
            var c = card.InternalCard;
            var request = RequestHelper.CreateWithCredentials<UpdatePhotoRequest>();
            request.PhotoBase64 = c.PhotoBase64;
            request.CardId = c.Id;
            var response = Client.UpdateCardPhoto(request);
            response.ValidateStatus();
        }

        public IEnumerable<VSOnlineCE.Core.Card> GetCards(int pageIndex, int pageLength, out int pagesCount)
        {
            pagesCount = 0;
            var request = RequestHelper.CreateWithCredentials<HistoryRequest>();
            request.PageNumber = pageIndex;
            request.PageLength = pageLength;
            var response = Client.GetHistory(request);
            response.ValidateStatus();
            // pagesCount takes the service's TotalPages even when the page holds no cards.
            pagesCount = response.TotalPages;
            // The query is deferred, so Card wrappers are built on each enumeration; a null Cards
            // list yields null, not an empty sequence.
            if (response.Cards != null)
            {
                return (from c in response.Cards select new Card(c));
            }
            return null;
        }

        public string GetCardPhoto(int id)
        {
            try
            {
                var request = RequestHelper.CreateWithCredentials<GetPhotoRequest>();
                request.CardId = id;
                var response = Client.GetCardPhoto(request);
                response.ValidateStatus();
                return response.CardPhotoBase64;
            }
            catch (Exception e)
            {
                // Status errors and transport errors alike reach the caller as
                // ScanProviderException, with the original as the inner exception.
                throw new ScanProviderException("Operation failed", e);
            }
        }
    }
}

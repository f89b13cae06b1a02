/*
 * Card storage contract: paged listing that outputs the page total, photo access by card or id,
 * and updates either by whole card or by individual fields plus a group.
 */
using System.Collections.Generic;

namespace VSOnlineCE.Core
{
    public interface ICardRepository
    {
        IEnumerable<Card> GetCards(int pageIndex, int pageLength, out int pagesCount);

        void UpdatePhoto(Card card);

        void Update(int cardId, string email, string phone, string comments, int groupId, string groupComments);

        void Update(Card card);

        string GetCardPhoto(int id);
    }
}

// Fetches one page of the service's history as the history window's table.
using System.Collections.Generic;
using VSOnlineCE.Core;

namespace VSOnlineCE.History
{
    /// <summary>
    /// Holds no state: one shared instance is built once at type initialization, and Get works only
    /// from its arguments.
    /// </summary>
    public sealed class HistoryRepository
    {
        private static readonly HistoryRepository _instance = new HistoryRepository();

        public static HistoryRepository Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The page that holds row position (count rows a page), newest first; no cards gives an
        /// empty table.
        /// </summary>
        public HistoryDataSet.HistoryDataTable Get(int position, int count, ICardRepository cards, IGroupRepository groups, out int pagesCount)
        {
            var table = new HistoryDataSet.HistoryDataTable();
            // Integer division turns the row position into a page index: position 45 with count 20
            // passes 2. count must be positive, since zero throws DivideByZeroException.
            // pagesCount is whatever GetCards reports, even when it returns no page.
            IEnumerable<Card> page = cards.GetCards(position / count, count, out pagesCount);
            if (page == null)
            {
                return table;
            }
            foreach (Card card in page)
            {
                HistoryDataSet.HistoryRow row = table.NewHistoryRow();
                row.Number = card.ID;
                row.Comments = card.Comments;
                row.FullName = card.FullName;
                row.Gender = card.Gender;
                // All of the card's group names go into one comma-separated cell: groups A and B
                // give "A, B", and no groups give an empty string.
                row.GroupName = string.Join(", ", new List<string>(groups.GetGroupNames(card)).ToArray());
                // Without a birth date the assignment is skipped, which leaves the column DBNull
                // so IsBirthDateNull is true; the DateTime setter could not store a null.
                if (card.BirthDate.HasValue)
                {
                    row.BirthDate = card.BirthDate.Value;
                }
                row.Time = card.ScanTime;
                row.Id = card.DbId;
                // The same holds for the group: a card with no group leaves GroupId DBNull.
                if (card.GroupId.HasValue)
                {
                    row.GroupId = card.GroupId.Value;
                }
                row.JurisdictionCode = card.JurisdictionCode;
                row.Phone = card.Phone;
                row.Email = card.Email;
                row.GroupComment = card.GroupComments;
                row.PhotoBase64 = card.PhotoBase64;
                // The row joins the table only here, so rows keep the order in which GetCards
                // yields the cards.
                table.AddHistoryRow(row);
            }
            return table;
        }
    }
}

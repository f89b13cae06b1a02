/*
 * Group storage contract: listing all groups, reading one card's group names and comments, and
 * attaching a card with contact fields to a group.
 */
using System.Collections.Generic;

namespace VSOnlineCE.Core
{
    public interface IGroupRepository
    {
        IEnumerable<Group> GetGroups();

        IEnumerable<string> GetGroupNames(Card card);

        IEnumerable<string> GetGroupComments(Card card);

        void AttachCardToGroup(int cardId, string email, string phone, string comments, 
            Group group, string groupComments);
    }
}

// The groups the service reported at the last state update, and tagging a card with one.
using System.Collections.Generic;

namespace VSOnlineCE.Core
{
    sealed class GroupRepository : IGroupRepository
    {
        /// <summary>
        /// Static, so every repository shares one list. Every access locks on it, so a reader never
        /// sees the list half rebuilt by SetGroups.
        /// </summary>
        private static readonly List<Group> _groups = new List<Group>();
        private readonly ICardRepository _cards;

        public GroupRepository(ICardRepository cards)
        {
            _cards = cards;
        }

        /// <summary>
        /// Keeps the service's groups; called by the connection service.
        /// </summary>
        internal static void SetGroups(IEnumerable<VSWebService.Core.Group> groups)
        {
            lock (_groups)
            {
                // The old list is always replaced, and null leaves it empty.
                _groups.Clear();
                if (groups != null)
                {
                    foreach (VSWebService.Core.Group group in groups)
                    {
                        _groups.Add(new Group(group.Id, group.Name));
                    }
                }
            }
        }

        public IEnumerable<Group> GetGroups()
        {
            lock (_groups)
            {
                // Returns a copy, so callers can enumerate it while SetGroups replaces the
                // contents.
                return new List<Group>(_groups);
            }
        }

        public IEnumerable<string> GetGroupNames(Card card)
        {
            var names = new List<string>();
            // A card holds at most one group, so the result has zero or one name; GetGroupComments
            // works the same way.
            if (card != null && !string.IsNullOrEmpty(card.GroupName))
            {
                names.Add(card.GroupName);
            }
            return names;
        }

        public IEnumerable<string> GetGroupComments(Card card)
        {
            var comments = new List<string>();
            if (card != null && !string.IsNullOrEmpty(card.GroupComments))
            {
                comments.Add(card.GroupComments);
            }
            return comments;
        }

        public void AttachCardToGroup(int cardId, string email, string phone, string comments,
            Group group, string groupComments)
        {
            // A null group is passed as id 0, and the card repository does the update itself.
            _cards.Update(cardId, email, phone, comments, group != null ? group.Id : 0, groupComments);
        }
    }
}

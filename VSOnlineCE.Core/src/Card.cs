// The program's view of a card kept by the service.
using System;
using System.Collections.Generic;

namespace VSOnlineCE.Core
{
    /// <summary>
    /// Wraps the service's card; the editable fields are written through to it.
    /// </summary>
    public sealed class Card
    {
        /// <summary>
        /// The service card that every property below reads at call time and that every setter
        /// writes into; the constructor stores it as given, so with null each property read throws
        /// NullReferenceException.
        /// </summary>
        private readonly VSWebService.Core.Card _card;

        public Card(VSWebService.Core.Card card)
        {
            _card = card;
        }

        /// <summary>
        /// Hands back the very instance this wrapper edits, so changes made through either are seen
        /// by both.
        /// </summary>
        internal VSWebService.Core.Card InternalCard
        {
            get { return _card; }
        }

        /// <summary>
        /// Read-only pass-throughs: each get goes to the service card again, so the values follow
        /// any later change made to it.
        /// </summary>
        public string FirstName { get { return _card.FirstName; } }
        public string MiddleName { get { return _card.MiddleName; } }
        public string LastName { get { return _card.LastName; } }
        public string Address { get { return _card.Address; } }
        public string City { get { return _card.City; } }
        public string JurisdictionCode { get { return _card.JurisdictionCode; } }
        public string PostalCode { get { return _card.PostalCode; } }
        public DateTime? BirthDate { get { return _card.BirthDate; } }
        public DateTime? ExpirationDate { get { return _card.ExpirationDate; } }
        public string GroupName { get { return _card.GroupName; } }
        public string GroupComments { get { return _card.GroupComments; } }
        public string Gender { get { return _card.Gender; } }
        public DateTime ScanTime { get { return _card.ScanTime; } }
        public int? GroupId { get { return _card.GroupId; } }

        /// <summary>
        /// The licence number.
        /// </summary>
        public string ID { get { return _card.LicenseNumber; } }

        /// <summary>
        /// The card's id at the service.
        /// </summary>
        public int DbId { get { return _card.Id; } }

        /// <summary>
        /// First, middle and last name, the missing ones left out.
        /// </summary>
        public string FullName
        {
            get
            {
                // Only non-empty names are kept, so the single spaces come from the join alone:
                // "Ann", null, "Lee" gives "Ann Lee", and all three empty gives an empty string.
                var parts = new List<string>();
                foreach (string part in new[] { FirstName, MiddleName, LastName })
                {
                    if (!string.IsNullOrEmpty(part))
                    {
                        parts.Add(part);
                    }
                }
                // This string.Join overload takes an array, hence ToArray.
                return string.Join(" ", parts.ToArray());
            }
        }

        /// <summary>
        /// The shared groups the licence was found in; never null.
        /// </summary>
        public List<string> SharedInfo
        {
            // When the card has no list, a fresh empty one is returned on each read, so items
            // added to it are not stored on the card.
            get { return _card.SharedInfo ?? new List<string>(); }
        }

        /// <summary>
        /// The editable fields write straight into the service card; nothing here sends the change
        /// to the service.
        /// </summary>
        public string PhotoBase64
        {
            get { return _card.PhotoBase64; }
            set { _card.PhotoBase64 = value; }
        }

        public string Phone
        {
            get { return _card.Phone; }
            set { _card.Phone = value; }
        }

        public string Email
        {
            get { return _card.Email; }
            set { _card.Email = value; }
        }

        public string Comments
        {
            get { return _card.Comments; }
            set { _card.Comments = value; }
        }
    }

    /// <summary>
    /// A group's id and name are set only by the constructor, since both setters are private.
    /// </summary>
    public sealed class Group
    {
        public Group(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
    }
}

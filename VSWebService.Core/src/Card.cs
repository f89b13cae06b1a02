// A scanned card and a group as the web service keeps them.
using System;
using System.Collections.Generic;

namespace VSWebService.Core
{
    /// <summary>
    /// A card holder's data as the service stores it, with the group it is tagged with and the
    /// names of the shared groups the licence was found in.
    /// </summary>
    public sealed class Card
    {
        public int Id { get; set; }
        public String FirstName { get; set; }
        public String MiddleName { get; set; }
        public String LastName { get; set; }
        public String Address { get; set; }
        public String City { get; set; }
        public String JurisdictionCode { get; set; }
        public String PostalCode { get; set; }
        public String Gender { get; set; }
        public String LicenseNumber { get; set; }
        public String Email { get; set; }
        public String Phone { get; set; }
        public String Comments { get; set; }
        public String GroupComments { get; set; }
        public String PhotoBase64 { get; set; }
        public DateTime? BirthDate { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public DateTime ScanTime { get; set; }
        public Byte? Age { get; set; }
        public Int32? GroupId { get; set; }
        public String GroupName { get; set; }
        public List<String> SharedInfo { get; set; }
    }

    public sealed class Group
    {
        public Int32 Id { get; set; }
        public String Name { get; set; }
    }
}

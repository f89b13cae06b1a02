/*
 * Holds the field-key strings used for values read from a machine-readable zone.
 */
namespace SELVARIA.MRZ
{
    static class MrzFields
    {
        public static string DocumentType = "DocumentType";
        public static string CountryCode = "CountryCode";
        /// <summary>
        /// The document number is stored under "LicenseNumber", the key the jurisdiction schemas
        /// read for licence numbers.
        /// </summary>
        public static string DocumentNumber = "LicenseNumber";
        public static string DateOfBirth = "DateOfBirth";
        public static string Gender = "Gender";
        public static string ExpirationDate = "ExpirationDate";
        public static string Nationality = "Nationality";
        public static string LastName = "LastName";
        public static string FirstName = "FirstName";
        public static string MiddleName = "MiddleName";
        public static string JC = "JC";
    }
}

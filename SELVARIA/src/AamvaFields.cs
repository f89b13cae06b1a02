/*
 * Holds the string keys under which parsed card fields are stored and read back. The stripe
 * parsers pass them to _fields.Add and AddFailed, and the schemas pass LicenseNumber to
 * GetAnyValue, so a key only matches when the same string is used on both sides. Each value equals
 * its field name. OHStripe01_1T.ParseLicenseNumber writes the literal "LicenseNumber", which lines
 * up with LicenseNumber only while that value stays the same.
 */
#region

using System;

#endregion

namespace SELVARIA
{
	internal static class AamvaFields
    {
		public static String LastName = "LastName";

		public static String FirstName = "FirstName";

		public static String MiddleName = "MiddleName";

		public static String Name = "Name";

		public static String LicenseNumber = "LicenseNumber";

		public static String MailingAddress = "MailingAddress";

		public static String Birthdate = "Birthdate";

		public static String MailingJurisdictionCode = "MailingJurisdictionCode";

		public static String MailingCity = "MailingCity"; 

		public static String IIN = "IIN";

		public static String ExpirationDate = "ExpirationDate";

		public static String ClassificationCode = "ClassificationCode";

		public static String RestrictionCode = "RestrictionCode";

		public static String EndorsementsCode = "EndorsementsCode";

		public static String Gender = "Gender";

        public static String MailingPostalCode = "MailingPostalCode";

        public static String HeightFT = "HeightFT";

		public static String WeightLBS = "WeightLBS";

		public static String EyeColor = "EyeColor";

		public static String HairColor = "HairColor";

		public static String HeightCM = "HeightCM";

		public static String WeightKG = "WeightKG";
        
		public static String IssueDate = "IssueDate";

        public static String Country = "Country";
    }
}

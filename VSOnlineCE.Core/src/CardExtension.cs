/*
 * Null-tolerant extension methods that turn a Card into display strings and an age check. A null
 * card yields an empty string instead of throwing, or -1 from GetAge. IsAgeOK chains GetAge into
 * AgeValidator, so the age rule itself lives there.
 */
using System;
using SELVARIA;

namespace VSOnlineCE.Core
{
    public static class CardExtension
    {
        public static string GetFullName(this Card card)
        {
            if (card == null)
            {
                return string.Empty;
            }
            // Each part is appended with its own trailing separator, so first "A", middle "Bee"
            // and last "C" give "A B. C", and a missing last name leaves a trailing space.
            var fullName = string.Empty;
            if (!string.IsNullOrEmpty(card.FirstName))
            {
                fullName += card.FirstName + " ";
            }
            if (!string.IsNullOrEmpty(card.MiddleName))
            {
                fullName += card.MiddleName[0] + ". ";
            }
            if (!string.IsNullOrEmpty(card.LastName))
            {
                fullName += card.LastName;
            }
            return fullName;
        }

        public static string GetFullAddress(this Card card)
        {
            if (card == null)
            {
                return string.Empty;
            }
            // The street goes on the first line, then city, jurisdiction code and postal code
            // separated by commas.
            return string.Format("{0}{1}{2}, {3}, {4}",
                card.Address, Environment.NewLine, card.City, card.JurisdictionCode, card.PostalCode);
        }

        public static string GetMaskedAddress(this Card card, string mask)
        {
            if (card == null)
            {
                return string.Empty;
            }
		    // The mask stands in for the street and city, so only the jurisdiction and postal code
		    // are shown.
		    return string.Format("{0}{1}{2}, {3}", mask, Environment.NewLine, card.JurisdictionCode, card.PostalCode);
        }

        public static string GetDOB(this Card card, Globalization.IDateTimeFormatter formatter)
        {
            if (card == null || card.BirthDate == null)
            {
                return string.Empty;
            }
            return formatter.Format(card.BirthDate.Value);
        }

        public static string GetExpireDate(this Card card, Globalization.IDateTimeFormatter formatter)
        {
            if (card == null || card.ExpirationDate == null)
            {
                return string.Empty;
            }
            return formatter.Format(card.ExpirationDate.Value);
        }

        public static string GetID(this Card card)
        {
            if (card == null)
            {
                return string.Empty;
            }
            return card.ID;
        }

        public static int GetAge(this Card card, DateTime refTime)
        {
            if (card == null || card.BirthDate == null)
            {
                return -1;
            }
            DateTime birthdate = card.BirthDate.Value;
            // The year difference, less one while this year's birthday is still ahead: born 15
            // June and checked on 14 June 24 years later gives 24 minus 1, so 23; on 15 June it
            // stays 24.
            int age = refTime.Year - birthdate.Year;
            if (birthdate.AddYears(age) > refTime)
            {
                age--;
            }
            return age;
        }

        public static bool IsAgeOK(this Card card, DateTime refTime)
        {
            // A missing card or birth date gives -1, which fails any ValidAge of zero or more.
            int age = GetAge(card, refTime);
            return AgeValidator.IsAgeOK(age);
        }
    }
}

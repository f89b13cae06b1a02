#region

using System.Collections.Generic;

#endregion

namespace SELVARIA.AnsiD20
{
    /// <summary>
    /// 1) From Part 2 - Data Element Description - AAMVA International, Inc.
    /// 
    /// The two-character Standard Postal Service (USPS) abbreviation to 
    /// be populated for the jurisdiction shall be entered into this field 
    /// and this actual code field shall be used in the two-dimensional 
    /// symbol. Examples: Florida = FL, Virginia = VA. For international 
    /// countries,, the two-character code offical abbreviation shall be 
    /// used unless it is MX or CA (see below).
    /// 
    /// 2) From Jurisdiction_Codes - Data Element Introduction - AAMVA International, Inc.
    /// 
    /// For Mexico, enter MX. For Canada, enter CA. These are the two special case 
    /// abbreviations which determine that the second position of the JID is truncated 
    /// from all future transmissions of the JID.
    /// 
    /// 3) From ISO 3166-2 alpha-2
    /// 
    /// CA Canada
    /// MX Mexico
    /// AS American Samoa
    /// FM Federated States of Micronesia
    /// GD Guam
    /// MH Marshall Islands
    /// MP Northern Mariana Islands (the)
    /// PW Palau
    /// PR Puerto Rico (NB. this is available for ANSI D-20, but not for AAMVA DL/ID 2000+)
    /// UM United States Minor Outlying Islands
    /// VI Virgin Islands (U.S.)
    /// WK Wake Island
    /// 
    /// 
    /// 4) From AAMVA DL/ID 2000 - American Association of Motor Vehicle Administrators
    /// 
    /// UM and MW
    /// 
    /// 5) From Jurisdiction_Codes - Data Element Introduction - AAMVA International, Inc.
    /// 
    /// 2-character USPS code for US and Canadian jurisdictions, however
    /// abbreviation must be appended with a two-character country code as 
    /// defined by ISO. 
    /// 
    /// Country codes for the U.S. minor outlying islands are as follows:
    /// 
    /// AS(American Samoa)
    /// FM(Federated States of Micronesia)
    /// GD(Guam)
    /// MH(Marshall Islands)
    /// MP(Northern Mariana Islands)
    /// PW(Palau)
    /// PR(Puerto Rico)
    /// VI(Virgin Islands U.S.)
    /// WK(Wake Island).
    /// 
    /// AS15 = American Samoa
    /// FM15 = Federated States of Micronesia
    /// GD15 = Guam
    /// MH15 = Marshall Islands
    /// MP15 = Northern Mariana Islands
    /// PW15 = Palau
    /// PR15 = Puerto Rico
    /// VI15 = U.S. Virgin Islands
    /// WK15 = Wake Island
    /// </summary>
    public static class JC
    {
        /// <summary>
        /// Key sets are distinct so each code maps to one country; lookups are case-sensitive.
        /// </summary>
        private static readonly Dictionary<string, string> usa = new Dictionary<string, string>()
		{
            {"AL", "Alabama"},
            {"AK", "Alaska"},
            {"AZ", "Arizona"},
            {"AR", "Arkansas"},
            {"CA", "CaliforniaANSI-D20 2009 299"},
            {"CO", "Colorado"},
            {"CT", "Connecticut"},
            {"DE", "Delaware"},
            {"DC", "District of Columbia"},
            {"FL", "Florida"},
            {"GA", "Georgia"},
            {"HI", "Hawaii"},
            {"ID", "Idaho"},
            {"IL", "Illinois"},
            {"IN", "Indiana"},
            {"IA", "Iowa"},
            {"KS", "Kansas"},
            {"KY", "Kentucky"},
            {"LA", "Louisiana"},
            {"ME", "Maine"},
            {"MD", "Maryland"},
            {"MA", "Massachusetts"},
            {"MI", "Michigan"},
            {"MN", "Minnesota"},
            {"MS", "Mississippi"},
            {"MO", "Missouri"},
            {"MT", "Montana"},
            {"NE", "Nebraska"},
            {"NV", "Nevada"},
            {"NH", "New Hampshire"},
            {"NJ", "New Jersey"},
            {"NM", "New Mexico"},
            {"NY", "New York"},
            {"NC", "North Carolina"},
            {"ND", "North Dakota"},
            {"OH", "Ohio"},
            {"OK", "Oklahoma"},
            {"OR", "Oregon"},
            {"PA", "Pennsylvania"},
            {"RI", "Rhode Island"},
            {"SC", "South Carolina"},
            {"SD", "South Dakota"},
            {"TN", "Tennessee"},
            {"TX", "Texas"},
            {"UT", "Utah"},
            {"VT", "Vermont"},
            {"VA", "Virginia"},
            {"WA", "Washington"},
            {"WV", "West Virginia"},
            {"WI", "Wisconsin"},
            {"WY", "Wyoming"},
            {"DS", "The U.S. Department of State"}
		};

        private static readonly Dictionary<string, string> usa_territorial_possessions = new Dictionary<string, string>()
        {
            {"AS", "American Samoa"},
            {"FM", "Federated States of Micronesia"},
            {"GM", "Guam"},
            {"MH", "Marshall Islands"},
            {"MP", "Northern Mariana Islands"},
            {"PW", "Palau"},
            {"PR", "Puerto Rico"},
            {"VI", "Virgin Islands of the U.S."},
            {"WK", "Wake Island"}
        };

        private static readonly Dictionary<string, string> canada = new Dictionary<string, string>()
        {
            {"AB", "Alberta"},       {"BC", "British Columbia"},         {"MB", "Manitoba"},           
			{"NB", "New Brunswick"}, {"NF", "Newfoundland and Labrador"},{"NT", "Northwest Territory"},
			{"NS", "Nova Scotia"},   {"NU", "avut"},                     {"ON", "Ontario"}, 
			{"PE", "Prince Edward Island"}, {"QC", "Quebec"},            {"SK", "Saskatchewan"}, {"YT", "Yukon Territory"}
        };

        private static readonly Dictionary<string, string> mexico = new Dictionary<string, string>()
        {
            {"AG", "Aguascalientes"},        {"BA", "Baja California Norte"},    {"BJ", "Baja California Sur"},    {"CE", "Campeche"},
            {"CH", "Chihuahua"},             {"CI", "Chiapas"},                  {"CU", "Coahuila de Zaragoza"},   {"DF", "Distrito Federal Mexico"},
            {"CL", "Colima"},                {"DO", "Durango"},                  {"EM", "Estado de Mexico"},       {"GR", "Guerrero"},
            {"GU", "Guanajuato"},            {"HL", "Hidalgo"},                  {"JL", "Jalisco"},                {"MC", "Michoacan de Ocampo"},
            {"MR", "Morelos"},               {"NA", "Nayarit"},                  {"NL", "Nuevo Leon"},             {"OA", "Oaxaca"},
            {"PB", "Puebla"},                {"QR", "Quintana Roo"},             {"QU", "Queretaro de Arteaga"},   {"SI", "Sinaloa"},
            {"SL", "San Luis Potosi"},       {"SO", "Sonora"},                   {"TA", "Tamaulipas"},             {"TB", "Tabasco"},
            {"TL", "Tlaxcala"},              {"VC", "Veracruz Llave"},           {"YU", "Yucatan"},                {"ZA", "Zacatecas"}
        };

        /// <summary>
        /// Returns the country of a jurisdiction code.
        /// </summary>
        /// <param name="jc"></param>
        /// <returns></returns>
        public static string GetCountry(string jc)
        {
            // Null or empty input and unknown codes both return an empty string, never null.
            if (string.IsNullOrEmpty(jc)) return string.Empty;

            // Checked in order United States, territories, Canada, Mexico; the first match wins.
            if (usa.ContainsKey(jc))
            {
                return "United States";
            }
            else if (usa_territorial_possessions.ContainsKey(jc))
            {
                return "U.S. Territorial Possessions";
            }
            else if (canada.ContainsKey(jc))
            {
                return "Canada";
            }
            else if (mexico.ContainsKey(jc))
            {
                return "Mexico";
            }
            
            return string.Empty;
        }

    }
}

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace SELVARIA
{
    using SELVARIA.AnsiD20;
    using SELVARIA.Schemas;

    //
    // Generic properties across multiple standards
    //

    // AAMVA Documents have IINs for the issuing jurisdictions reference here:
    // http://www.aamva.org/IINNumbers/
    public class IdentityCardPresenter
    {
        #region Constants and Fields

        /// <summary>
        /// A suffix counts only when it is set off by '$', whitespace, '@' or ',' before it, and by
        /// one of those or the end of the text after it. That stops letters inside a name, such as
        /// "IV" in "IVAN", from matching.
        /// </summary>
        private const string suffixPattern = @"([\$\s@,])(?<suffix>JR|SR|JR\.|SR\.|II|III|IV|MD|PHD|PH\.D|M\.D\.|4TH|2ND|3RD|1ST|4TH|IV|5TH|6TH|7TH|VII|8TH|VIII|9TH)([\$\s@,]|$)";
      

        private static readonly Dictionary<string, string> _dlinn = new Dictionary<string, string>();

        private static readonly Dictionary<string, string> _jciin = new Dictionary<string, string>();

        private static readonly Dictionary<string, string> _iinjc = new Dictionary<string, string>();

        /// <summary>
        /// 	State specific schemas keyed by jurisdiction code
        /// </summary>
        private static readonly Dictionary<string, Schema> _schemas = LoadSchemaClasses();

        private Dictionary<string, string> _fields;

        private string _Specification;

        private Guid _ParserGuid;

        /// <summary>
        /// The separators used to split and trim names. Comma, '$' and '@' are read as breaks
        /// between name parts, just like a space.
        /// </summary>
        internal static char[] nameSeparators = new char[] { ',', ' ', '$', '^', '@' };

        private Type _parserType;

        /// <summary>
        /// 	Static initializer
        /// </summary>
        static IdentityCardPresenter()
        {
            // Load and parse Document Issuer Identification Numbers
            var content = Properties.Resources.dliin.Split('\n');

            // First column is the IIN.
            // Second column is the United States Postal code.
            // Third column is the issuing authority's name.

            foreach (var row in content)
            {
                if (!string.IsNullOrEmpty(row))
                {
                    // Each row holds tab-separated IIN, postal code and authority name, and may
                    // end with '\r'. Empty pieces are removed before indexing. A duplicate IIN or
                    // postal code makes Add throw inside the static constructor.
                    var items = row.Split(new[] { '\t', '\r' });

                    var values = new List<string>(Methods.Where<string>(items, t => !string.IsNullOrEmpty(t)));

                    _dlinn.Add(values[0], values[2]);

                     
                 _jciin.Add(values[1], values[0]);

                    _iinjc.Add(values[0], values[1]);
                }
            }
        }
        #endregion

        #region Constructors and Destructors

        public IdentityCardPresenter(Dictionary<string, string> fields)
        {
            _fields = fields;
        }

        #endregion

        #region Public Properties

        

        public static IdentityCardPresenter Empty
        {
            get
                {
                    return new IdentityCardPresenter(new Dictionary<string, string>());
                }
        }

        public Dictionary<string, string> ParsedFields { get { return _fields; } }

        /// <summary>
        /// 	DESCRIPTION SDK file format version
        /// </summary>
        public string Specification
        {
            get { return _Specification; }
            set { _Specification = value; }
        }

        /// <summary>
        /// 	GUID parser identifier to compare to SPEC within ParserAttribute.
        /// </summary>
        public Guid ParserGuid
        {
            get { return _ParserGuid; }
            set { _ParserGuid = value; }
        }

        /// <summary>
        /// <para>
        /// 	ANSI D-20 Q Field - Driver or holder full name. This is a ‘computed tag’ made from a concatenation of the
        /// 	following fields, in the order presented:
        /// </para>
        /// 	<para><see cref="FirstName" /></para>
        /// 	<para><see cref="MiddleName" /> or empty string if doesn’t exist</para>
        /// 	<para><see cref="LastName" /></para>
        /// 	<para><see cref="NameSuffix" /> or empty string if doesn’t exist</para>
        /// 	<para><br /></para>
        /// <para>
        /// 	Either comma of dollar sign are understood to be start of new name segment
        /// </para>
        /// </summary>
        public string FullName
        {
            get
            {

                var value = this.GetAnyValue("Name");

                if (string.IsNullOrEmpty(value))
                {
                   
                    value = string.Format("{0} {1} {2} {3}", this.FirstName, this.MiddleName, this.LastName, this.NameSuffix).Trim();
                
                }
                // '$' and '@' are turned into commas, and doubled commas collapse, so every name
                // format ends up using a single separator.
                return Regex.Replace(value, @"[\$@]", ",")
                           .Replace(",,", ",")              // in case of IL, for example
                           .Trim(nameSeparators);
            }
        }

        public string Address1
        {
            get {
                var value = this.GetAnyValue("MailingAddress", "ResidenceAddress1");

                Schema scheme = GetSchema();

                if (scheme != null)
                {
                    scheme.Address1(this, ref value);
                }

                return value; 
            }
        }

        public string Address2
        {
            get
            {
                return this.GetAnyValue("Address2", "MailingAddress2", "ResidenceAddress2");
            }
        }

        /// <summary>
        /// 	ANSI D-20 L Field - The holder's legal or mailing address in the city
        /// </summary>
        public string City
        {
            get { return this.GetAnyValue("MailingCity", "ResidenceCity"); }
        }

        /// <summary>
        /// 	AAMVA D-20 IIN or DAJ Field - Device Issuer's Jurisdiction Code assigned by ISO (or Industry Organization) for their
        /// 	issued documents; 02h (alternate: tag DAJ)
        /// </summary>
        public string JurisdictionCode
        {
            get
            {
                // Prefers the jurisdiction code stored in the fields. If there is none, it is
                // looked up from the IIN using the table loaded from dliin, and stays null when
                // the IIN is unknown.
                var value = GetJC();

                if (string.IsNullOrEmpty(value))
                {
                    var iin = GetIIN();

                    if (!string.IsNullOrEmpty(iin))
                        _iinjc.TryGetValue(iin, out value);
                }

                return value;
            }
        }

        /// <summary>
        /// 	AAMVA D-20 N Field - The holder's postal code assigned by the United States Postal Service.
        /// </summary>
        public string PostalCode
        {
            get
            {
                var value = this.GetAnyValue("MailingPostalCode");

                // A mailing postal code shorter than five characters is treated as missing, and
                // the residence postal code is used instead.
                value = string.IsNullOrEmpty(value) || value.Length < 5 ? this.GetAnyValue("ResidencePostalCode") : value;

                if (string.IsNullOrEmpty(value))
                {
                    var address = this.GetAnyValue("MailingAddress", "ResidenceAddress1");
                    // Last resort: the postal code is taken from the tail of the address line
                    // after "City STATE". City and the code are escaped, so they match as text.
                    var pattern = Regex.Escape(City) + @"\s+" + Regex.Escape(JurisdictionCode ?? string.Empty) + @"\s+(?<postalCode>[\w\s]+)$";
                    var match = Regex.Match(address, pattern);

                    if (match.Success)
                    {
                        value = match.Groups["postalCode"].Value;
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// 	ANSI D-20 Customer, License, Cardholder or Person ID Field - ID or license number of the holder.
        /// </summary>
        public string LicenseNumber
        {
            get
            {
               var value = this.GetAnyValue("LicenseNumber", "CustomerIdNumber", "Cardholder", "PersonDesignatorIdentifier");

               Schema scheme = GetSchema();

               if (scheme != null)
               {

                   scheme.LicenseNumber(this, ref value);

               }

               return value;
               
            }
        }

        public string ClassificationCode
        {
            get { return this.GetAnyValue("ClassificationCode", "VehicleClass"); }
        }

        public string RestrictionCode
        {
            get { return this.GetAnyValue("RestrictionCode"); }
        }
        public string EndorsementsCode
        {
            get { return this.GetAnyValue("EndorsementsCode"); }
        }
        /// <summary>
        /// 	ANSI D-20 X Field - Date on which the document expires
        /// </summary>
        public DateTime? ExpirationDate
        {
            get
            {
                DateTime _dateTime;

                // Dates are tried as yyyyMMdd first, then MMddyyyy. An eight-digit value that is
                // valid in both forms is read as yyyyMMdd.
                if (DateTimeExtension.TryParseExact(this.GetAnyValue("ExpirationDate"), "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out _dateTime  ))
                    return _dateTime;

                if(DateTimeExtension.TryParseExact(this.GetAnyValue("ExpirationDate"), "MMddyyyy", null, System.Globalization.DateTimeStyles.None, out _dateTime))
                    return _dateTime;

                return null; 
            }
        }

        /// <summary>
        /// 	ANSI D-20 D Field - The holder's birthdate in MMDDCCYY format
        /// </summary>
        public DateTime? Birthdate
        {
            get
            {
                DateTime _dateTime;

                if (DateTimeExtension.TryParseExact(this.GetAnyValue("Birthdate", "DateOfBirth"), "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out _dateTime))
                    return _dateTime;

                if(DateTimeExtension.TryParseExact(this.GetAnyValue("Birthdate", "DateOfBirth"), "MMddyyyy", null, System.Globalization.DateTimeStyles.None, out _dateTime))
                    return _dateTime;

                return null;
            }
        }

        /// <summary>
        /// 	ANSI D-20 DBC Field - holder's gender, 1=Male, 2=Female
        /// </summary>
        public string Gender
        {
            get { switch (this.GetAnyValue("Gender"))
                {
                    case "MALE" :
                    case "M" :
                    case "1" : 
                    {
                        return "Male";
                        }
                    case"FEMALE" :
                    case "F" :
                    case "2" :
                    {
                        return "Female";
                        }
                    default:
                    {return String.Empty;}
                
                }}
        }

        /// <summary>
        /// 	ANSI D-20 DBA Field - Date on which the document was issued in MMDDCCYY format
        /// </summary>
        public DateTime? IssueDate
        {
            get
            {
                DateTime _dateTime;

                if (DateTimeExtension.TryParseExact(this.GetAnyValue("IssueDate"), "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out _dateTime))
                    return _dateTime;

                if(DateTimeExtension.TryParseExact(this.GetAnyValue("IssueDate"), "MMddyyyy", null, System.Globalization.DateTimeStyles.None, out _dateTime))
                    return _dateTime;

                return null;
            }
        }

        /// <summary>
        /// 	AAMVA D-20 11 Field - The name of the organization, agency, enterprise, etc. that issued the document.
        /// </summary>
        public string IssuedBy
        {
            get
            {
                string value;
                if (IIN != null && _dlinn.TryGetValue(IIN, out value))
                {
                    return value;
                }

                return string.Empty;
            }
        }

        /// <summary>
        ///     ANSI D-20 DCS Field - holder's Last or Family name, truncation is indicated by trailing ‘~’ (the very
        /// 	first character of the 7Eh escape, which appears in the least significant byte of the prefix)
        /// </summary>
        public string LastName
        {
            get
            {
                var value = this.GetAnyValue("LastName").Trim();

                if (string.IsNullOrEmpty(value))
                {
                    value = GetLastName().Trim();
                }

                return RemoveSuffix(value).Trim(nameSeparators);
            }
        }

        /// <summary>
        /// 	ANSI D-20 DAC Field - holder's First name, truncation is indicated by trailing ‘~’ (the very first character of
        /// 	the 7Eh escape, which appears in the least significant byte of the prefix)
        /// </summary>
        public string FirstName
        {
            get
            {
                var value = this.GetAnyValue("FirstName").Trim();

                if (string.IsNullOrEmpty(value))
                {
                    value = this.GetFirstNameFromGivenName().Trim();

                    if (string.IsNullOrEmpty(value))
                    {
                        value = this.GetFirstNameFromFullName().Trim();
                    }
                }

                return RemoveSuffix(value).Trim(nameSeparators);
            }
        }

        public string EyeColor
        {
            get
                { 
                var color = this.GetAnyValue("EyeColor");
                return SELVARIA.AnsiD20.EyeColor.GetColor(color);
            }
        }

        /// <summary>
        /// 	ANSI D-20 DAU Field - Height/length of the individuals body
        /// </summary>
        public string Height
        {
            get
            {
                var feetHeight = GetAnyValue("HeightFT");
                var cmHeight = GetAnyValue("HeightCM");
                var usHeight = GetAnyValue("Height");

                if (!string.IsNullOrEmpty(usHeight))
                    return usHeight;

                if (!string.IsNullOrEmpty(feetHeight))
                {
                    // A feet-and-inches value such as "510" becomes 5'10". The mark after the
                    // first digit assumes feet is a single digit.
                    return feetHeight.Insert(1, "'") + "\"";
                }

                if (!string.IsNullOrEmpty(cmHeight))
                {
                    return cmHeight + "cm";
                }

                return usHeight;
            }
        }

        public string Country
        {
            get
            {
                var country = GetAnyValue("Country");

                if (string.IsNullOrEmpty(country))
                {
                    var code = GetAnyValue("CountryCode");

                    if (!string.IsNullOrEmpty(code))
                    {
                        return ISO3166Alpha3Converter.ToCountry(code);
                    }

                    return JC.GetCountry(JurisdictionCode);
                }

                return country;
            }
        }

        /// <summary>
        /// 	Weight in LBS (pounds), this agrees with the ANSI D20 specification.
        /// </summary>
        public string WeightLBS
        {
            get
            {
                var value = this.GetAnyValue("WeightLBS");

                if (!string.IsNullOrEmpty(value))
                {
                    return value;
                }

                value = this.GetAnyValue("WeightKG");

                if (!string.IsNullOrEmpty(value))
                {
                    // Kilograms to pounds uses a factor of 2.2. For example, 70 kg gives 154. A
                    // value that is not an integer throws.
                    return string.Format("{0:0}", Convert.ToInt32(value) * 2.2);
                }

                value = this.GetAnyValue("WeightRange");

                if (!string.IsNullOrEmpty(value))
                {
                    // Weight range codes. Code 0 means up to 70. Codes 1..7 cover 30-pound bands:
                    // code n runs from (n-1)*30+71 to n*30+70, so code 3 is 131-160; code 8 is
                    // 281-320. Code 9 means 320+. Any other code gives an empty string.
                    var id = Convert.ToInt32(value);

                    switch (id)
                    {
                        case 0:
                        {
                            return "up to 70";
                        }
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                            {
                                decimal start = ((id - 1) * 30 + 71);
                                decimal end = (id == 8 ? 320 : id * 30 + 70);

                                return string.Format("{0}-{1}", start, end);
                            }
                        case 9:
                        {
                            return "320+";
                        }
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 	Weight in KG (kilograms), this doesn't agree with the ANSI D20 specification because it doesn't specify KG.
        /// </summary>
        public string WeightKG
        {
            get
            {
                var value = this.GetAnyValue("WeightLBS");

                if (!string.IsNullOrEmpty(value))
                {
                    // Pounds to kilograms divides by 2.2. For example, 154 lb gives 70.
                    return string.Format("{0:0}", Convert.ToInt32(value) / 2.2);
                }

                value = this.GetAnyValue("WeightKG");

                if (!string.IsNullOrEmpty(value))
                {
                    return value;
                }

                value = this.GetAnyValue("WeightRange");

                if (!string.IsNullOrEmpty(value))
                {
                    var id = Convert.ToInt32(value);

                    // Kilogram bands that match the weight range codes. These are fixed labels,
                    // not a conversion of the pound bands.
                    switch (id)
                    {
                        case 0:
                        {
                            return "up to 31";
                        }
                        case 1:
                        {
                            return "32-45";
                        }
                        case 2:
                        {
                            return "46-59";
                        }
                        case 3:
                        {
                            return "60-70";
                        }
                        case 4:
                        {
                            return "71-86";
                        }
                        case 5:
                        {
                            return "87-100";
                        }
                        case 6:
                        {
                            return "101-113";
                        }
                        case 7:
                        {
                            return "114-127";
                        }
                        case 8:
                        {
                            return "128-145";
                        }
                        case 9:
                        {
                            return "146+";
                        }
                    }
                }

                return string.Empty;
            }
        }



        /// <summary>
        /// 	AAMVA D-20 IIN Field - Device Issuer Identification Number (IIN) assigned by ISO (or Industry Organization) for
        /// 	their issued documents; 02h (alternate: tag DAI)
        /// </summary>
        public string IIN { get {
            // Works the other way round from JurisdictionCode: a missing IIN is filled in from the
            // jurisdiction code.
            var value = GetIIN();

            if (string.IsNullOrEmpty(value))
                {
                    var jc = GetJC();

                    if (!string.IsNullOrEmpty(jc))
                    {
                         _jciin.TryGetValue(jc, out value);
                    }
                }
            return value;
            
         } 
        }

        private string GetIIN()
        {
            return this.GetAnyValue("IIN");
        }

        private string GetJC()
        {
            return this.GetAnyValue("MailingJurisdictionCode", "ResidenceJurisdictionCode");
        }

        public string Race
        {
            get { return this.GetAnyValue("Race"); }
        }

        public string NameSuffix
        {
            get
            {
                var value = this.GetAnyValue("NameSuffix");

                if (string.IsNullOrEmpty(value))
                {
                    return GetSuffix();
                }

                // "NONE" written as a suffix is removed regardless of case, so it never shows as a
                // real suffix.
                return Regex.Replace(value, "NONE", "", RegexOptions.IgnoreCase);
            }
        }

        public string NamePrefix
        {
            get
            {
                var value = this.GetAnyValue("NamePrefix");

                if (string.IsNullOrEmpty(value))
                {
                    Schema scheme = GetSchema();

                    if (scheme != null)
                    {
                        scheme.NamePrefix(this, ref value);
                    }
                }

                return value;
            }
        }

        /// <summary>
        /// 	ANSI D20 DAZ Field - Hair Color
        /// </summary>
        public string HairColor
        {
            get
            {
                var color = this.GetAnyValue("HairColor");
                return SELVARIA.AnsiD20.HairColor.GetColor(color);
            }
        }

        /// <summary>
        /// 	ANSI D-20 DAD Field - Middle Name or Initial
        /// </summary>
        public string MiddleName
        {
            get
            {
                var value = this.GetAnyValue("MiddleName").Trim();

                if (string.IsNullOrEmpty(value))
                {
                    value = GetMiddleNameFromGivenName().Trim();

                    if (string.IsNullOrEmpty(value))
                    {
                        value = GetMiddleNameFromFullName().Trim();
                    }
                }

                return Regex.Replace(RemoveSuffix(value).Trim(nameSeparators), "none", "", RegexOptions.IgnoreCase);
            }
        }

        

        private string GetSuffix()
        {
            var name = this.GetAnyValue("LastName");

            if (string.IsNullOrEmpty(name))
            {
                name = this.GetAnyValue("Name");
            }

            // Returns only the first suffix found, taken from LastName or, if that is empty, from
            // the full Name.
            var match = Regex.Match(name, suffixPattern, RegexOptions.IgnoreCase);
            string suffix = null;

            if (match.Success)
            {
                suffix = match.Groups["suffix"].Value;
            }

            return suffix ?? string.Empty;
        }

        /// <summary>
        /// Each matched suffix is replaced by a space that includes the separators around it.
        /// Callers trim the result afterwards.
        /// </summary>
        internal static string RemoveSuffix(string name)
        {
            return Regex.Replace(name, suffixPattern, " ", RegexOptions.IgnoreCase);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates one schema for every type in this assembly that carries SchemaAttribute, keyed
        /// by its jurisdiction code. Two schemas with the same code make Add throw when the type is
        /// first used.
        /// </summary>
        private static Dictionary<string, Schema> LoadSchemaClasses()
        {
            var schemas = new Dictionary<string, Schema>();

            var types = Assembly.GetExecutingAssembly().GetTypes();

            foreach (var type in types)
            {
                var attribute = (SchemaAttribute)Attribute.GetCustomAttribute(type, typeof(SchemaAttribute));

                if (attribute != null)
                {
                    var schema = (Schema)Assembly.GetExecutingAssembly().CreateInstance(type.FullName);

                    schemas.Add(attribute.JC, schema);
                }
            }

            return schemas;
        }

        /// <summary>
        /// Returns null when there is no jurisdiction code or no schema is registered for it.
        /// Callers then fall back to the generic rules.
        /// </summary>
        private Schema GetSchema()
        {
            var jc = JurisdictionCode;

            if (string.IsNullOrEmpty(jc))
            {
                return null;
            }

            Schema schema;

            if (!_schemas.TryGetValue(jc, out schema))
            {
                return null;
            }

            return schema;
        }

        /// <summary>
        ///     Gets the first non-empty value of the given fields.
        /// </summary>
        /// <returns>The value found, or an empty string</returns>
        internal string GetAnyValue(params string[] keys)
        {
            string value;

            foreach (var key in keys)
            {
                if (_fields.TryGetValue(key, out value) && !string.IsNullOrEmpty(value))
                {
                    return value;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 	ANSI D-20 Q Field - Driver or holder full name. This is a ‘computed tag’ made from a concatenation of the
        /// 	following fields, in the order presented:
        /// <para>LAST_NAME or empty string if doesn’t exist</para>
        /// <para>FIRST_NAME or empty string if doesn’t exist</para>
        /// <para>SECOND_NAME or empty string if doesn’t exist</para>
        /// <para>NAME_SUFFIX or empty string if doesn’t exist</para>
        /// <para><br /></para>
        /// </summary>
        /// <returns>Last name of the person</returns>
        protected string GetLastName()
        {
            // Name order depends on the format. When separators such as ',', '$' or '@' give
            // several parts, the first part is the last name. When the name is split on spaces,
            // the last name is taken as the third word, or the second if only two remain.
            var sourceName = this.GetAnyValue("Name");

            string value = string.Empty;
            var schema = GetSchema();
                        

            if (schema != null && schema.LastName(this, ref value))
            {
                return value;
            }

            var name = sourceName.Split(new[] { ',', '$', '@' });

            name = RemoveEmptyEntries(name, 3);
            
            if (name.Length > 1)
            {
                return name[0];
            }
            name = RemoveSuffix(sourceName).Trim().Split(new[] { ' ' });
            name = RemoveEmptyEntries(name, 3);
            if (name.Length > 2)
            {
                return name[2];
            }

            if (name.Length > 1)
            {
                return name[1];
            }

            return string.Empty;
        }

        /// <summary>
        /// Drops empty entries and folds any entries beyond max-1 into the last slot, joined by
        /// spaces. For example, with max 3, "A B C D" becomes ["A", "B", "C D"]. The result never
        /// holds more than max items.
        /// </summary>
        private static string[] RemoveEmptyEntries(string[] name, int max)
        {
            var list = new List<string>(name);

            list.RemoveAll((s) => string.IsNullOrEmpty(s));

            if (list.Count > max)
            {
                var cnt = list.Count - max + 1;
                var startAt = max - 1;
                
                var concat = string.Join(" ", list.ToArray(), startAt, cnt);
                list.RemoveRange(startAt, cnt);
                
                list.Add(concat);
            
            }
            


            return list.ToArray();
        }

        /// <summary>
        ///     Gets the first name of person from the Name field with trailing commas.
        /// </summary>
        /// <returns>First name of person</returns>
        protected string GetFirstNameFromFullName()
        {
            var sourceName = this.GetAnyValue("Name");

            if (string.IsNullOrEmpty(sourceName))
            {
                return string.Empty;
            }

            Schema scheme = GetSchema();

            string value = string.Empty;

            if (scheme != null && scheme.FirstName(this, ref value))
            {
                return value;
            }

            if (string.IsNullOrEmpty(sourceName))
            {
                return string.Empty;
            }

            var name = sourceName.Split(new[] { ',', '$', '@' });

            name = RemoveEmptyEntries(name, 3);
            
            // With separators: three or more parts are read as last, first, middle. Exactly two
            // parts give the first word of the second part.
            if (name.Length > 2)
            {
                return name[1];
            }

            if (name.Length > 1)
            {
                name = name[1].Trim().Split(new[] { ' ' });

                name = RemoveEmptyEntries(name, 3);
                

                return name[0];
            }

            // With no separator, the first word is the first name. An all-space name leaves the
            // array empty and throws here.
            name = sourceName.Split(new[] { ' ' });
            
            name = RemoveEmptyEntries(name, 3);
            
            return name[0];
        }

        /// <summary>
        ///     Gets the first name of a person from the GivenName field with trailing commas or $ concatenation.
        /// </summary>
        /// <returns>First name of person</returns>
        protected string GetFirstNameFromGivenName()
        {
            var names = this.GetAnyValue("GivenName").Trim().Split(nameSeparators);

            names = RemoveEmptyEntries(names, 2);
            

            if (names.Length > 0)
            {
                return names[0];
            }

            return string.Empty;
        }

        /// <summary>
        ///     Gets the middle name of a person from the GivenName field with commas or $ concatenation.
        /// </summary>
        /// <returns>Middle name of person</returns>
        protected string GetMiddleNameFromGivenName()
        {
            var names = this.GetAnyValue("GivenName").Trim().Split(nameSeparators);
            names = RemoveEmptyEntries(names, 2);


            // The middle name is the second item only when GivenName splits into two parts.
            // RemoveEmptyEntries with max 2 folds every later part into that second item.
            if (names.Length == 2)

            {
                return names[1];
            }

            return string.Empty;
        }


        public Type ParserType
        {
            get { return _parserType; }
            set { _parserType = value; }
        }

        /// <summary>
        ///     Gets the middle name of someone from the Name field with commas and dollar signs connating the results.
        /// </summary>
        /// <returns>The middle name of the person</returns>
        protected string GetMiddleNameFromFullName()
        {
            var sourceName = this.GetAnyValue("Name");
            string value="";

            Schema scheme = GetSchema();

            if (scheme != null && scheme.MiddleName(this, ref value))
            {
                return value;
            }

            var name = sourceName.Split(new[] { ',', '$', '@' });
            name = RemoveEmptyEntries(name, 3);
            

            if (name.Length > 2)
            {
                return name[2];
            }

            if (name.Length > 1)
            {
                // With only two separator parts, the whole name is split on all separators, and
                // the last token counts as the middle name when there are more than two.
                name = sourceName.Trim().Split(nameSeparators);
                name = RemoveEmptyEntries(name, int.MaxValue);
                if (name.Length > 2)
                {
                    return name[name.Length - 1];
                }
            }
            else
            {
                var newSourceName = RemoveSuffix(this.GetAnyValue("Name")).Trim();
              
                name = newSourceName.Split(new[] { ' ' });
                name = RemoveEmptyEntries(name, 3);
                if (name.Length > 2)
                {
                    return name[1];
                }
            }

            return string.Empty;
        }

        #endregion

        public string DocumentType { get { 
                return GetDocumentType();
        } }

        private string GetDocumentType()
        {
            return GetAnyValue("DTYPE");
        }

        public string CountryCode
        {
            get
                {
                // Country is read twice and re-derived each time. A country text that cannot be
                // converted is returned as it stands if the converter accepts it as a valid code.
                var alpha3 = ISO3166Alpha3Converter.ToCode(Country);
                
                if (string.IsNullOrEmpty(alpha3) && !string.IsNullOrEmpty(Country) && ISO3166Alpha3Converter.IsValid(Country))
                    {
                    return Country;
                    }
                
                return alpha3;
                }
        }

       
    }
}

/*
 * Provides shared machinery for parsers that read barcode text as fixed-width fields. A subclass
 * loads a tab-separated element map into _elements. Its Parse then sets _source and _fields and
 * calls ParseHeader, which checks the prefix and the version character. ParseText then slices the
 * text after the first nine characters into one _fields entry per element, in map order. IsSponsor
 * and ModifyHeight read and adjust entries that ParseText has already filled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace SELVARIA.CAC
{
    public abstract class BaseCacPaser : IParser
    {
        /// <summary>
        /// String-to-string converter: Element.Converter holds one, and _traitsFn maps a trait name
        /// from an element map to one.
        /// </summary>
        public delegate string Func(string message);
        protected List<Element> _elements;
        protected string _source;
        protected Dictionary<string, string> _fields;
        protected Dictionary<string, string> _fields_desc;
        protected Dictionary<string, string> _found_bar_codes;
        protected readonly string _version;
        protected int _pdf417_size;
        protected int _chk_sum;
        protected int _rsize;
        /// <summary>
        /// Keys are upper-case three-letter month names and lookup is case-sensitive, so "Jan" is
        /// not found.
        /// </summary>
        protected static readonly Dictionary<string, string> _months = new Dictionary<string, string>
                                                                           {
                                                                               { "JAN", "01" },
                                                                               { "FEB", "02" },
                                                                               { "MAR", "03" },
                                                                               { "APR", "04" },
                                                                               { "MAY", "05" },
                                                                               { "JUN", "06" },
                                                                               { "JUL", "07" },
                                                                               { "AUG", "08" },
                                                                               { "SEP", "09" },
                                                                               { "OCT", "10" },
                                                                               { "NOV", "11" },
                                                                               { "DEC", "12" }
                                                                           };

        public abstract ParserResult Parse(string normalizedText, string scannedText);
        /// <summary>
        /// Each non-empty line must hold name, description and size separated by tabs. A line with
        /// fewer than three columns throws IndexOutOfRangeException, and a non-numeric size throws
        /// FormatException. Line order is kept, and ParseText depends on it.
        /// </summary>
        protected List<Element> DataElementMap(string list)
        {
            var dataElements = new List<Element>();
            var lines = list.Split('\n');
            foreach (string item in lines)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    string[] dataElement = item.Split('\t');
                    var e = new Element();
                    e.Name = dataElement[0];
                    e.Description = dataElement[1];
                    e.Size = int.Parse(dataElement[2]);
                    dataElements.Add(e);
                }
            }

            return dataElements;
        }
        /// <summary>
        /// Must hold the trait names before DataElementMapEx is called; a name not found here
        /// leaves that element's Converter null.
        /// </summary>
        protected Dictionary<string, Func> _traitsFn = new Dictionary<string, Func>();
        protected List<string> _failed = new List<string>();
        protected BaseCacPaser(string version)
        {
            _version = version;
        }
        #region Log messages

        /// <summary>
        /// Sets Debug.IndentLevel back to a level the caller saved before parsing, so an exception
        /// leaves the indent where it started.
        /// </summary>
        protected static void Error(int indent, Exception ex)
        {
            Debug.IndentLevel = indent;
        }
        #endregion

        protected virtual void ParseHeader(string source)
        {
            // Check the format of the stipe
            if (!source.StartsWith("IDUS"))
            {
                throw new ParserException("Identification Code IDUS not found");
            }

            // Determine the format version
            if (_version != source.Substring(4, 1))
            {
                throw new ParserException("Unsuitable version");
            }
        }
        /// <summary>
        /// A missing IsSponsor field, or any value other than "1" or "0", throws ParserException,
        /// so callers never get a third answer.
        /// </summary>
        protected bool IsSponsor()
        {
            string result;
            if (_fields.TryGetValue("IsSponsor", out result))
            {
                if (result == "1")
                {
                    return true;
                }
                if (result == "0")
                {
                    return false;
                }
            }

            throw new ParserException("Unknown Format");
        }
        protected void ModifyHeight()
        {
            string result;
            if (_fields.TryGetValue("Height", out result))
            {
                // Puts a foot mark after the first digit and an inch mark at the end, so "510"
                // becomes 5'10".
                _fields["Height"] = result.Insert(1, "'") + @"""";
            }
        }
        protected virtual void ParseText()
        {
            // The first nine characters are the header checked by ParseHeader, and fields start
            // right after it. Each element consumes exactly Size characters in map order. A source
            // shorter than the sum of sizes throws from Substring, and a duplicate element name
            // throws from Add.
            string data = _source.Substring(9, _source.Length - 9);
            int start = 0;
            // Parse text data and put the results in the table
            foreach (var element in _elements)
            {
                int size = element.Size;
                string value = data.Substring(start, size);
                start += size;
                // convert date to operand compatible format
                if (System.Text.RegularExpressions.Regex.Match(element.Name, "Date", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
                {
                    value = ConvertDate(value);
                }
                _fields.Add(element.Name, value);
            }
        }
        protected virtual string ConvertDate(string dt)
        {
            string month;
            // Characters 4 to 6 must be a month name: "2020JAN15" gives key "JAN" and becomes
            // "20200115". An unknown key returns the input unchanged, and an input under seven
            // characters throws.
            string key = dt.Substring(4, 3);
            if (_months.TryGetValue(key, out month) == false)
            {
                return dt;
            }
            return dt.Replace(key, month);
        }
        protected string Base32ToBase10(string encodedNumber)
        {
            double i = Base32Helper.FromBase32(encodedNumber);
            // The double from Base32Helper is truncated to uint and written with invariant digits,
            // so no culture-specific formatting appears.
            return ((uint)i).ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Unlike DataElementMap, the columns are name, size and an optional trait name, and
        /// Description is not set. Lines with fewer than two columns are skipped instead of
        /// throwing, but a null or empty list throws ArgumentException.
        /// </summary>
        internal List<Element> DataElementMapEx(string list)
        {
            if (string.IsNullOrEmpty(list))
            {
                throw new ArgumentException("list");
            }

            var dataElements = new List<Element>();
            var lines = list.Split('\n');
            foreach (var item in lines)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    string[] dataElement = item.Split('\t');
                    if (dataElement.Length >= 2)
                    {
                        var e = new Element() { Name = dataElement[0], Size = int.Parse(dataElement[1]) };

                        if (dataElement.Length > 2)
                        {
                            Func f;
                            if (_traitsFn.TryGetValue(dataElement[2], out f))
                            {
                                e.Converter = f;
                            }
                        }

                        dataElements.Add(e);
                    }
                }
            }

            return dataElements;
        }
    }
}

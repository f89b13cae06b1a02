/*
 * Shared state and directory walk for AAMVA PDF417 parsers. A subclass fills source, the separator
 * characters and number_of_entries from the header, and creates the dictionaries. It then calls
 * CreateDictionary, which finds the DL or ID subfile through the directory entries that follow the
 * header. CreateDictionary splits that subfile into three-character element codes and their values
 * in found_bar_codes.
 */
using System;
using System.Collections.Generic;

namespace SELVARIA.AamvaPDF417
{
    /// <summary>
    /// 	Base class for all AAMVA parsers that will inherit from this class.
    /// 	It provides a general implementation for parsing AAMVA barcodes.
    /// </summary>
    internal abstract class AamvaBase
    {
        #region Fields (11)
        protected Dictionary<string, string> _fields;

        protected List<string> _failed = null;

        protected readonly int aamva_version_number;

        protected Dictionary<string, string> fields_desc = null;

        protected Dictionary<string, string> found_bar_codes = null;
        protected readonly int header_length;

        protected string source;
        protected char data_element_separator;

        protected char record_separator;

        protected char segment_terminator;

        protected string file_type;

        /// <summary>
        /// The number_of_entries of how many data elements are encoded in the barcode
        /// </summary>
        protected int number_of_entries;

        #endregion Fields

        #region Methods (3)

        // Protected Methods (2) 

        /// <summary>
        /// 	Parses the data into individual data elements (strings)
        /// </summary>
        /// 
        protected virtual void CreateDictionary()
        {
            // Directory entries start right after the header and are 10 characters each: a
            // 2-character subfile type, a 4-digit offset and a 4-digit length. If no DL or ID
            // entry is among the first number_of_entries, the walk ends one entry past the last,
            // and mark keeps the last type read.
            var offsetToFields = header_length;
            string mark=String.Empty;
            // Each data element is 10 characters long
            for (int i = 0; i < number_of_entries; i++)
            {
                mark = source.Substring(offsetToFields, 2);

               if (mark=="DL" || mark=="ID")
                {
                    _fields["DTYPE"] = mark;
                    break;
                }else
                {
                    offsetToFields += 10;
                }
                }
            // For an entry "DL00410278" the subfile starts at 41 and is 278 characters long;
            // non-digits here make Convert.ToInt32 throw.
            var offset = Convert.ToInt32(source.Substring(offsetToFields + 2, 4));
            
            var length = Convert.ToInt32(source.Substring(offsetToFields + 6, 4));

            if(Char.IsDigit(source[offset]))
            {
                offset++;
            }
            if (!source.Substring(offset-2,2).Equals(mark) && !char.IsDigit(source[offset-1]) && char.IsDigit(source[offset-2]) )
            {
                offset--;
            }

            // Clipping keeps Substring inside a barcode that is shorter than its directory claims.
            if (offset + length > source.Length)
            {
                length = source.Length - offset;
            }
            string subfile = source.Substring(offset, length);

            if (subfile.StartsWith("DL") || subfile.StartsWith("ID"))
            {
                subfile = subfile.Substring(2);
            }

            // Both separators end an element, so the last element of the subfile splits off too.
            // Elements shorter than three characters are skipped, and a repeated code keeps its
            // last value.
            string[] elements = subfile.Split(data_element_separator, segment_terminator);

            foreach (string element in elements)
            {
                string key, value;
                if (!string.IsNullOrEmpty(element) && element.Length >=3) 
                   {
                       key = element.Substring(0, 3);
                       value = element.Substring(3, element.Length - 3).Trim();

                      found_bar_codes[key] = value;
                   }
                
            }
        }


        protected AamvaBase(int header_length, int aamva_verision)
        {
            
            this.header_length = header_length;
            
            this.aamva_version_number = aamva_verision;
        }

        #endregion Methods
    }
}

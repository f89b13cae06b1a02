// SELVARIA: each card format parsed through CommonParser.Parse (or by one parser alone), and the parser slips mended.
using System;
using SELVARIA;
using Xunit;

namespace VSOnlineCE.Tests
{
    /// <summary>
    /// Builds card text for each format, then parses it either through CommonParser.Parse, which
    /// picks the parser, or through one parser class found by name. The constants and Pdf417 give
    /// the shared sample holder JOHN QUINCY SMITH, born 1980-01-15, with a card that expires
    /// 2030-01-15.
    /// </summary>
    public class SelvariaTests
    {
        /// <summary>
        /// Track 1: city, then the name with '$' between its parts, then the address, each
        /// separated by '^'.
        /// </summary>
        internal const string Track1 = "%CASACRAMENTO^SMITH$JOHN$QUINCY^123 MAIN ST^?";
        /// <summary>
        /// Track 2: the ID 1234567 after the leading digits, then, after '=', the expiry 3001 and
        /// the birth date 19800115.
        /// </summary>
        internal const string Track2 = ";6360141234567=300119800115?";
        /// <summary>
        /// Track 3: postal code 95818 and the sex code M, which the tests expect as Male.
        /// </summary>
        internal const string Track3 = "%0!95818      C               M510180BRNBLU?";
        internal const string StripeText = Track1 + "\n" + Track2 + "\n" + Track3;

        /// <summary>
        /// AAMVA PDF417 text: header (21 characters from version 2 on, 19 before), one DL subfile.
        /// </summary>
        internal static string Pdf417(int version, string elements)
        {
            // Follows the AAMVA header: compliance '@', data element separator, record separator
            // and segment terminator, the file type "ANSI ", six IIN digits, two version digits,
            // from version 2 two jurisdiction version digits, and the entry count 01. For example,
            // version 3 gives 4+5+6+2+2+2 = 21 characters and version 1 gives 19.
            string header = "@\n\x1e\rANSI 636014" + version.ToString("00") + (version > 1 ? "00" : "") + "01";
            // The subfile repeats its type DL and ends with the segment terminator. Its length
            // counts both of these.
            string subfile = "DL" + elements + "\r";
            // The single entry is "DL" plus a four-digit offset and a four-digit length, 10
            // characters, so the subfile starts at header.Length + 10. For version 3 that is 0031.
            return header + "DL" + (header.Length + 10).ToString("0000") + subfile.Length.ToString("0000") + subfile;
        }

        /// <summary>
        /// Parses with one parser class alone, as CommonParser calls each of them.
        /// </summary>
        static ParserResult ParseWith(string parser, string text)
        {
            // Looks the type up by its simple name. A name that is not found leaves type null, and
            // the next line then throws.
            Type type = Array.Find(typeof(CommonParser).Assembly.GetTypes(), t => t.Name == parser);
            // Passing true to CreateInstance allows a non-public constructor. The text is given as
            // both arguments of Parse.
            return (ParserResult)type.GetMethod("Parse").Invoke(Activator.CreateInstance(type, true), new object[] { text, text });
        }

        static IdentityCardPresenter Parse(string text)
        {
            IdentityCardPresenter card = CommonParser.Parse(text).GetIdentityCardPresenter();
            // Tests that expect no presenter call CommonParser directly, because this helper fails
            // on them.
            Assert.NotNull(card);
            return card;
        }

        static void AssertHolder(IdentityCardPresenter card, string first, string last, string id, DateTime? birth)
        {
            Assert.Equal(first, card.FirstName);
            Assert.Equal(last, card.LastName);
            Assert.Equal(id, card.LicenseNumber);
            Assert.Equal(birth, card.Birthdate);
        }

        /// <summary>
        /// Version 1 gives the whole name in DAA and dates as YYYYMMDD. Versions 2 and 3 split the
        /// name into DCS and DCT, and later versions use DAC and DAD, with dates as MMDDYYYY. Each
        /// layout must still give the same holder.
        /// </summary>
        [Theory]
        [InlineData(1, "DAASMITH,JOHN,QUINCY\nDBB19800115\nDBA20300115")]
        [InlineData(2, "DCSSMITH\nDCTJOHN,QUINCY\nDBB01151980\nDBA01152030")]
        [InlineData(3, "DCSSMITH\nDCTJOHN,QUINCY\nDBB01151980\nDBA01152030")]
        [InlineData(4, "DCSSMITH\nDACJOHN\nDADQUINCY\nDBB01151980\nDBA01152030")]
        [InlineData(7, "DCSSMITH\nDACJOHN\nDADQUINCY\nDBB01151980\nDBA01152030")]
        public void Pdf417LayoutsGiveTheHolder(int version, string names)
        {
            var result = CommonParser.Parse(Pdf417(version, "DAQD1234567\n" + names + "\nDAG123 MAIN ST\nDAISACRAMENTO\nDAJCA\nDAK95818\nDBC1"));
            IdentityCardPresenter card = result.GetIdentityCardPresenter();
            AssertHolder(card, "JOHN", "SMITH", "D1234567", new DateTime(1980, 1, 15));
            Assert.Equal("QUINCY", card.MiddleName);
            Assert.Equal(new DateTime(2030, 1, 15), card.ExpirationDate);
            Assert.Equal("123 MAIN ST", card.Address1);
            Assert.Equal("SACRAMENTO", card.City);
            Assert.Equal("CA", card.JurisdictionCode);
            Assert.Equal("95818", card.PostalCode);
            // DBC1 is read as Male.
            Assert.Equal("Male", card.Gender);
            Assert.StartsWith("AAMVA DL/ID", result.Specification);
            Assert.Equal("AamvaPDF417ParserAttribute", card.ParserType.Name);
            // The mandatory issue date is missing.
            Assert.Contains("IssueDate", result.FailedFields);
        }

        [Fact]
        public void Pdf417ParsersTakeOnlyTheirVersionAndReadPastEveryEntry()
        {
            const string elements = "DAQD1234567\nDCSSMITH\nDCTJOHN\nDBB01151980";
            // V01_AB refuses text whose header is of version 3 and returns null.
            Assert.Null(ParseWith("V01_AB", Pdf417(3, elements)));
            // Two subfile entries: the DL subfile starts after both.
            string text = "@\n\x1e\rANSI 636014030002DL00410043ZC00840007DL" + elements + "\rZCZCAX\r";
            // The DL offset 0041 is a 21-character header plus two 10-character entries. The
            // 43-character DL subfile then ends at 84, where the 7-character ZC subfile starts.
            Assert.Equal("D1234567", ParseWith("V03_1_AB", text).GetIdentityCardPresenter().LicenseNumber);
        }

        [Fact]
        public void MagneticStripeGivesTheHolder()
        {
            IdentityCardPresenter card = Parse(StripeText);
            AssertHolder(card, "JOHN", "SMITH", "1234567", new DateTime(1980, 1, 15));
            Assert.Equal(new DateTime(2030, 1, 15), card.ExpirationDate);
            Assert.Equal("SACRAMENTO", card.City);
            Assert.Equal("95818", card.PostalCode);
            Assert.Equal("Male", card.Gender);
            // Track 2 alone: the overflow digits follow the main digits.
            Assert.Equal("123456", Parse(";6360141234=300119800115=56=").LicenseNumber);
        }

        [Theory]
        [InlineData("AamvaStripe01_3T", Track1 + "\n" + Track2 + "\n%0!95818      C12")]
        [InlineData("AamvaStripe01_3T", Track1 + "\n" + Track2 + "\n%0!95818      C               M5")]
        [InlineData("AamvaStripe01_3T", Track1 + "\n" + Track2 + "\n%0!95818      C               M510180BRNB")]
        [InlineData("AamvaStripe015_3T", Track1 + Track2 + "#0!95818      AB")]
        [InlineData("AamvaStripe017_2T", Track1 + "\n" + Track2 + "\n" + Track3 + "01234567890123456")]
        [InlineData("OHStripe01_1T", "OHCOLUMBUS^SMITH$JOHN^123 MAIN ST^^636023123456=301219800115432150  D B")]
        [InlineData("OHStripe01_1T", "OHCOLUMBUS^SMITH$JOHN^123 MAIN ST^^636023123456=301219800115432150  D BCDEFGHIJKW")]
        [InlineData("OHStripe01_1T", "OHCOLUMBUS^SMITH$JOHN^123 MAIN ST^^636023123456=301219800115432150  D BCDEFGHIJKWXYZM5")]
        [InlineData("OHStripe01_1T", "OHCOLUMBUS^SMITH$JOHN^123 MAIN ST^^636023123456=301219800115432150  D BCDEFGHIJKWXYZM5101")]
        [InlineData("OHStripe01_1T", "OHCOLUMBUS^SMITH$JOHN^123 MAIN ST^^636023123456=301219800115432150  D BCDEFGHIJKWXYZM510180B")]
        [InlineData("OHStripe01_1T", "OHCOLUMBUS^SMITH$JOHN^123 MAIN ST^^636023123456=301219800115432150  D BCDEFGHIJKWXYZM510180BRNB")]
        public void ShortFixedFieldsAreSkippedAndTheCardKept(string parser, string text)
        {
            // Each text cuts a fixed-width field short. The parser must skip the field it cannot
            // read and still return the card.
            Assert.Equal("SMITH", ParseWith(parser, text).GetIdentityCardPresenter().LastName);
        }

        [Theory]
        [InlineData("P<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<<<<<<<<<\nL898902C36NLD7408122F1204159ZE184226B<<<<<10", "L898902C3")]
        [InlineData("I<UTOD231458907<<<<<<<<<<<<<<<\n7408122F1204159NLD<<<<<<<<<<<6\nERIKSSON<<ANNA<MARIA<<<<<<<<<<", "D23145890")]
        [InlineData("I<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<\nD231458907NLD7408122F1204159<<<<<<<6", "D23145890")]
        [InlineData("V<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<<<<<<<<<\nL8988901C4NLD7408122F96121096ZE184226B<<<<<<", "L8988901C")]
        [InlineData("I<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<\nD23145890<NLD7408122F12041597344<<<6", "D23145890734")]
        [InlineData("V<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<<<<<<<<<\nL8988901C<NLD7408122F96121097344<<<<<<<<<<<<", "L8988901C734")]
        public void MrzGivesTheHolderAndTheNationalityOfLineTwo(string mrz, string number)
        {
            // The cases cover two-line and three-line passport, card and visa zones. In the last
            // two, the '<' in the number's check position means that the digits 734 in the
            // optional data continue the number, and the 4 after them is its check digit.
            IdentityCardPresenter card = Parse(mrz);
            // The birth date 740812 is read as 1974-08-12.
            AssertHolder(card, "ANNA", "ERIKSSON", number, new DateTime(1974, 8, 12));
            Assert.Equal("Female", card.Gender);
            // Line one names UTO as the issuing state, but the nationality must be NLD from line
            // two.
            Assert.Equal("NLD", card.ParsedFields["Nationality"]);
        }

        [Fact]
        public void CommonAccessCardsGiveTheHolder()
        {
            // Fixed widths: the last name takes 26 characters and the first name 20.
            AssertHolder(Parse("IDUS3XXXX1123456789" + "SMITH".PadRight(26) + "JOHN".PadRight(20) + "1980JAN15M5102030JAN15"),
                "JOHN", "SMITH", "123456789", new DateTime(1980, 1, 15));
            // A dependant's card holds the whole name in one field of 46 characters. Its height
            // 504 is shown as 5'04".
            IdentityCardPresenter dependant = Parse("IDUS3XXXX0123456789" + "SMITH JOHN".PadRight(46) + "1980JAN15F5042030JAN15");
            AssertHolder(dependant, "JOHN", "SMITH", "123456789", new DateTime(1980, 1, 15));
            Assert.Equal("5'04\"", dependant.Height);
            // Version N: base-32 person designator "00001A" is 42.
            IdentityCardPresenter card = Parse("N00001AP000002B" + "JOHN".PadRight(20) + "SMITH".PadRight(26) + "0A1BAN01CPT   O1030B1C0C1D1");
            // Checks the decoded number alongside the last name read from its fixed field.
            Assert.Equal("42", card.LicenseNumber);
            Assert.Equal("SMITH", card.LastName);
        }

        [Fact]
        public void HealthCardAndPuertoRicoGiveTheHolder()
        {
            // The track starts with %B like a payment card. The ID is the last ten digits of its
            // account number, the name is split at '/', and 3001 gives the expiry.
            IdentityCardPresenter health = Parse("%B6100541234567890^SMITH/JOHN^300179911980011500000000?;6100541234567890=3001?;0000000000?");
            AssertHolder(health, "JOHN", "SMITH", "1234567890", new DateTime(1980, 1, 15));
            Assert.Equal(new DateTime(2030, 1, 15), health.ExpirationDate);

            // The date 5ENE2025 reads as 2025-01-05. This card gives no birth date, and the
            // country is set to Puerto Rico.
            IdentityCardPresenter pri = Parse("1234567-5ENE2025-JUAN-CARLOS-RIVERA-CIT-X-Y-M-END");
            AssertHolder(pri, "JUAN", "RIVERA", "1234567", null);
            Assert.Equal(new DateTime(2025, 1, 5), pri.ExpirationDate);
            Assert.Equal("Puerto Rico", pri.Country);
        }

        [Fact]
        public void EmptyOrUnknownTextGivesNoPresenter()
        {
            // Empty text throws rather than giving a result with no presenter.
            Assert.Throws<ArgumentException>(() => CommonParser.Parse(""));
            Assert.Null(CommonParser.Parse("hello world").GetIdentityCardPresenter());
            // A financial card's track 1.
            Assert.Null(CommonParser.Parse("%B4111111111111111^DOE/JOHN^^?").GetIdentityCardPresenter());
            // Asking for MRZ alone keeps the PDF417 parsers from running, so valid PDF417 text
            // gives nothing.
            Assert.Null(CommonParser.Parse(Pdf417(4, "DAQ1"), ParserType.MRZ).GetIdentityCardPresenter());
        }

        [Theory]
        [InlineData("#\n\x1e\rANSI 636014070001DL00310036DLDAQD1234567\nDCSSMITH\nDACJOHN\nDBB01151980\r", "D1234567")]
        [InlineData("@\n\x1e\rANSI604432030001DL0026DLDAQ123456-789\nDCSSMITH\nDCTJOHN\nDBB19800115\r", "123456-789")]
        [InlineData("@\n\r\u001eAAMVA16360201DL00270045DLDAQ9123456789\nDAASMITH,JOHN\nDBB19800115\r", "9123456789")]
        public void Pdf417VariantsOf2011AlbertaAndArkansasAreParsed(string text, string id)
        {
            IdentityCardPresenter card = Parse(text);
            Assert.Equal("SMITH", card.LastName);
            Assert.Equal(id, card.LicenseNumber);
        }

        [Fact]
        public void WrappedTracksWithALongTrackThreeAreParsed()
        {
            // Each track is wrapped as {!|n ... |!} with its number, and track 3 is given without
            // its leading '%'.
            IdentityCardPresenter card = Parse("{!|1" + Track1 + "|!}{!|2" + Track2 + "|!}{!|3" + Track3.Substring(1) + "|!}");
            Assert.Equal("SMITH", card.LastName);
            Assert.Equal("Male", card.Gender);
        }

        [Fact]
        public void ReversedTracksAreTakenInReverse()
        {
            // The tracks come in the order 3, 2, 1 and must be read as if they were in order.
            IdentityCardPresenter card = Parse(Track3 + "\n" + Track2 + "\n" + Track1);
            AssertHolder(card, "JOHN", "SMITH", "1234567", new DateTime(1980, 1, 15));
            Assert.Equal("SACRAMENTO", card.City);
        }

        [Fact]
        public void ExpiryCode88IsTheMonthAfterTheBirthMonth()
        {
            // Expiry 3088 with birth 19800115 names month 88, which is read as the first day of
            // the month after the birth month, 2030-02-01. The Ohio stripe reads it the same way.
            Assert.Equal(new DateTime(2030, 2, 1), Parse(Track1 + ";636014=1234567=308819800115?%0!95818      C               M510180BRNBLU").ExpirationDate);
            Assert.Equal(new DateTime(2030, 2, 1), Parse("OHCOLUMBUS^SMITH$JOHN^123 MAIN ST^^636023123456=308819800115").ExpirationDate);
        }

        [Fact]
        public void CanadianStripeWithAShortTrackThreeKeepsItsFields()
        {
            // The province code AB, the name with a comma and a track 3 that ends right after the
            // sex code mark this as a Canadian card, and the gender is still read.
            var result = CommonParser.Parse("%ABCALGARY^SMITH,JOHN^123 MAIN ST^?\n;6360281234567=300119800115?\n%0!T2P1A1      C               M51?");
            Assert.Equal("AAMVA DL/ID 2000 Canada", result.Specification);
            Assert.Equal("Male", result.GetIdentityCardPresenter().Gender);
        }
    }
}

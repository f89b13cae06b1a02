// Example: parses the ID text of a file (or standard input) with SELVARIA and prints its fields.
using System;
using System.IO;
using SELVARIA;

namespace ParseId
{
    class Program
    {
        /// <summary>
        /// Returns 1 when the parsed text gives no identity card presenter, and 0 once its fields
        /// are printed.
        /// </summary>
        static int Main(string[] args)
        {
            // Only the first argument is used, as a file path; with none, all of standard input is
            // read to its end before parsing starts.
            string text = args.Length > 0 ? File.ReadAllText(args[0]) : Console.In.ReadToEnd();
            ParserResult result = CommonParser.Parse(text);
            IdentityCardPresenter card = result.GetIdentityCardPresenter();
            if (card == null)
            {
                Console.WriteLine("Not recognised");
                return 1;
            }
            Console.WriteLine("Specification: " + result.Specification);
            Console.WriteLine("Name: " + card.FullName);
            Console.WriteLine("ID: " + card.LicenseNumber);
            Console.WriteLine("Birth date: " + card.Birthdate);
            Console.WriteLine("Expiration date: " + card.ExpirationDate);
            // Each parsed field goes on its own line as key, colon, value, after the summary lines
            // above.
            foreach (var field in card.ParsedFields)
            {
                Console.WriteLine(field.Key + ": " + field.Value);
            }
            return 0;
        }
    }
}

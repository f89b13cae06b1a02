// The library's entry point: runs every parser of the assembly on a text and keeps the best result.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace SELVARIA
{
    /// <summary>
    /// Parses ID text with every parser of this assembly and returns the result that parsed most.
    /// </summary>
    public static class CommonParser
    {
        /// <summary>
        /// Parses the text with every parser type. Nothing recognised gives a result whose
        /// presenter is null; empty text throws ArgumentException.
        /// </summary>
        public static ParserResult Parse(string text)
        {
            return Parse(text, ParserType.All);
        }

        /// <summary>
        /// Parses the text with the parsers of the given types only.
        /// </summary>
        public static ParserResult Parse(string text, ParserType types)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentException(Properties.Resources.TextCannotBeEmpty, "text");
            }

            // NUL characters some readers append are dropped; separators and line breaks stay.
            string normalizedText = text.Replace("\0", string.Empty);
            ParserResult best = null;
            IParserAttribute bestAttribute = null;

            foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
            {
                if (type.IsAbstract || !typeof(IParser).IsAssignableFrom(type))
                {
                    continue;
                }
                IParserAttribute attribute = GetParserAttribute(type);
                if (attribute == null || (attribute.ParserType & types) == 0)
                {
                    continue;
                }

                ParserResult result;
                try
                {
                    result = ((IParser)Activator.CreateInstance(type, true)).Parse(normalizedText, text);
                }
                catch (Exception)
                {
                    result = null;
                }
                if (result == null || result.GetIdentityCardPresenter() == null
                    || result.ParcedFields == null || result.ParcedFields.Length == 0)
                {
                    continue;
                }
                result.ParserPriority = attribute.Priority;
                if (best == null || IsBetter(result, best))
                {
                    best = result;
                    bestAttribute = attribute;
                }
            }

            if (best == null)
            {
                return new ParserResult(null, new string[0], new string[0]);
            }

            best.Specification = bestAttribute.Version;
            best.ParserId = string.IsNullOrEmpty(bestAttribute.Guid) ? Guid.Empty : new Guid(bestAttribute.Guid);
            IdentityCardPresenter presenter = best.GetIdentityCardPresenter();
            presenter.Specification = best.Specification;
            presenter.ParserGuid = best.ParserId;
            presenter.ParserType = bestAttribute.GetType();
            return best;
        }

        /// <summary>
        /// More parsed fields wins, then fewer failed fields, then the higher priority.
        /// </summary>
        private static bool IsBetter(ParserResult result, ParserResult best)
        {
            if (result.ParcedFields.Length != best.ParcedFields.Length)
            {
                return result.ParcedFields.Length > best.ParcedFields.Length;
            }
            int failed = result.FailedFields == null ? 0 : result.FailedFields.Length;
            int bestFailed = best.FailedFields == null ? 0 : best.FailedFields.Length;
            if (failed != bestFailed)
            {
                return failed < bestFailed;
            }
            return result.ParserPriority > best.ParserPriority;
        }

        private static IParserAttribute GetParserAttribute(Type type)
        {
            foreach (object attribute in type.GetCustomAttributes(false))
            {
                if (attribute is IParserAttribute)
                {
                    return (IParserAttribute)attribute;
                }
            }
            return null;
        }
    }
}

/*
 * Holds one parser's output: the card presenter, the names of fields read and of mandatory fields
 * missing. It also holds a specification, a parser id and a priority, which only callers set after
 * construction.
 */
using System;
using System.Collections.Generic;
using SELVARIA.MRZ;

namespace SELVARIA
{
    public class ParserResult
    {
        IdentityCardPresenter _proxy;
        string[] _parsed;
        string[] _failed;
        string _spec;
        Guid _guid;
        int _parserPriority;

        /// <summary>
        /// Stores the given arrays as they are, without copying them.
        /// </summary>
        public ParserResult(IdentityCardPresenter card, string[] parsed, string[] failed)
        {
            this._proxy = card;
            this.ParcedFields = parsed;
            this.FailedFields = failed;
        }

        /// <summary>
        /// Copies the parsed names and the failed list into new arrays, so later changes to the
        /// parser's collections do not reach this result.
        /// </summary>
        public ParserResult(IdentityCardPresenter card, IEnumerable<string> parsed, List<string> failed)
        {
            this._proxy = card;
            this.ParcedFields = new List<string>(parsed).ToArray();
            this.FailedFields = failed.ToArray();
        }

        /// <summary>
        /// Explicit cast to the presenter; a null result casts to null instead of throwing.
        /// </summary>
        public static explicit operator SELVARIA.IdentityCardPresenter(ParserResult result)
        {
            if (result == null)
            {
                return null;
            }
            return result.GetIdentityCardPresenter();
        }

        public IdentityCardPresenter GetIdentityCardPresenter()
        {
            return _proxy;
        }



        public string[] ParcedFields
        {
            get { return _parsed; }
            private set { _parsed = value; }
        }

        public string[] FailedFields
        {
            get { return _failed; }
            private set { _failed = value; }
        }


        /// <summary>
        /// Specification used to parse
        /// </summary>
        public string Specification
        {
            get { return _spec; }
            set { _spec = value; }
        }

        public Guid ParserId
        {
            get { return _guid; }
            set { _guid = value; }
        }

        public int ParserPriority
        {
            get { return _parserPriority; }
            set { _parserPriority = value; }
        }
    }
}

/*
 * Stores four identifiers (a unique key plus link, quantity and element set IDs) and converts them
 * to and from one line of free-format text through Utilities. The string constructor parses such a
 * line, the other constructor copies IDs from OpenMI objects, and ToFreeFormat writes them back in
 * the same order the parser reads them.
 */
using System;
using System.Collections.Generic;
using OpenMI.Standard;

namespace OpenWeb.Sdk
{
    public class ExchangeIds
    {
        // Fields
        private string _uniqueKey;
        private string _linkId;
        private string _quantityId;
        private string _elementSetId;

        public string UniqueKey
        {
            get { return _uniqueKey; }
        }

        public string IdLink
        {
            get { return _linkId; }
        }


        public string IdQuantity
        {
            get { return _quantityId; }
        }

        public string IdElementSet
        {
            get { return _elementSetId; }
        }

        /// <summary>
        /// Fields beyond the number of parsed strings stay null; for example, a line yielding two
        /// strings sets only the key and link ID.
        /// </summary>
        public ExchangeIds(string s)
        {

            List<string> l;
            Utilities.ExtractFreeFormatStrings(s, out l);

            if (l.Count > 0)
                _uniqueKey = l[0];
            if (l.Count > 1)
                _linkId = l[1];
            if (l.Count > 2)
                _quantityId = l[2];
            if (l.Count > 3)
                _elementSetId = l[3];


        }

        /// <summary>
        /// Each object's ID is read directly, so every argument must be non-null.
        /// </summary>
        public ExchangeIds(string uniqueKey, IOpenWebLink iLink, IQuantity iQuantity, IElementSet iElementSet)
        {
            _uniqueKey = uniqueKey;
            _linkId = iLink.ID;
            _quantityId = iQuantity.ID;
            _elementSetId = iElementSet.ID;
        }

        public string ToFreeFormat
        {
            get
            {
                // The field order matches the string constructor's indices 0 to 3, and the line
                // ends with CRLF.
                return String.Format("{0} {1} {2} {3}\r\n", 
                    Utilities.FortranFreeFormatString(_uniqueKey),
                    Utilities.FortranFreeFormatString(_linkId),
                    Utilities.FortranFreeFormatString(_quantityId),
                    Utilities.FortranFreeFormatString(_elementSetId)
                    );
            }
        }

        public string ToString(string prefix)
        {
            return String.Format("{0}ExchangeIds : {1}\r\n", prefix, ToFreeFormat);
        }
    }
}

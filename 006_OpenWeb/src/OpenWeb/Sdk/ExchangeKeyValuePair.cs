using System;
using System.Collections.Generic;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// One user data entry of an exchange item, as a line of the SDK config file:
    /// "uniqueKey" "key" "value"
    /// </summary>
    public class ExchangeKeyValuePair
    {
        private string _uniqueKey;
        private string _key;
        private string _value = "";

        public string UniqueKey
        {
            get { return _uniqueKey; }
        }

        public string Key
        {
            get { return _key; }
        }

        public string Value
        {
            get { return _value; }
        }

        public ExchangeKeyValuePair(string uniqueKey, string key, string value)
        {
            _uniqueKey = uniqueKey;
            _key = key;
            _value = value ?? "";
        }

        public ExchangeKeyValuePair(string s)
        {
            List<string> l;
            // An empty value ends the scan early, so a missing third string means "".
            Utilities.ExtractFreeFormatStrings(s, out l);

            if (l.Count > 0)
                _uniqueKey = l[0];
            if (l.Count > 1)
                _key = l[1];
            if (l.Count > 2)
                _value = l[2];
        }

        public string ToFreeFormat
        {
            get
            {
                return String.Format("{0} {1} {2}\r\n",
                    Utilities.FortranFreeFormatString(_uniqueKey),
                    Utilities.FortranFreeFormatString(_key),
                    Utilities.FortranFreeFormatString(_value));
            }
        }
    }
}

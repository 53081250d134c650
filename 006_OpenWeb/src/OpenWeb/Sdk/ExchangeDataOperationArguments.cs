using System;
using System.Collections.Generic;
using OpenMI.Standard;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// One argument of a data operation on an output exchange item, as a line of the SDK config
    /// file: "uniqueKey" "dataOperationId" "key" "value". The description is not written, as it
    /// may hold quotes.
    /// </summary>
    public class ExchangeDataOperationArguments
    {
        private string _uniqueKey;
        private string _dataOperationId;
        private string _key;
        private string _value = "";

        public string UniqueKey
        {
            get { return _uniqueKey; }
        }

        public string DataOperationId
        {
            get { return _dataOperationId; }
        }

        public string Key
        {
            get { return _key; }
        }

        public string Value
        {
            get { return _value; }
        }

        public ExchangeDataOperationArguments(string uniqueKey, string dataOperationId, IArgument argument)
        {
            _uniqueKey = uniqueKey;
            _dataOperationId = dataOperationId;
            _key = argument.Key;
            _value = argument.Value ?? "";
        }

        public ExchangeDataOperationArguments(string s)
        {
            List<string> l;
            // An empty value ends the scan early, so a missing fourth string means "".
            Utilities.ExtractFreeFormatStrings(s, out l);

            if (l.Count > 0)
                _uniqueKey = l[0];
            if (l.Count > 1)
                _dataOperationId = l[1];
            if (l.Count > 2)
                _key = l[2];
            if (l.Count > 3)
                _value = l[3];
        }

        public string ToFreeFormat
        {
            get
            {
                return String.Format("{0} {1} {2} {3}\r\n",
                    Utilities.FortranFreeFormatString(_uniqueKey),
                    Utilities.FortranFreeFormatString(_dataOperationId),
                    Utilities.FortranFreeFormatString(_key),
                    Utilities.FortranFreeFormatString(_value));
            }
        }
    }
}

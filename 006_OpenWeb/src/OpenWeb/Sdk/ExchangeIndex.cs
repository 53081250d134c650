/*
 * Records the layout of one exchange item's values: a key, an element count, a scalar or vector
 * code, a start index, a value count and a time index. It is built either by parsing a free-format
 * line or from a quantity and an element set. ToFreeFormat writes the fields in the same order the
 * parsing constructor reads them, so its output can be parsed back.
 */
using System;
using System.Collections.Generic;
using OpenMI.Standard;
using OpenWeb.Sdk;
using OpenWeb.Sdk.DataOperations;
using ValueType = OpenMI.Standard.ValueType;

namespace OpenWeb.Sdk
{
    public class ExchangeIndex
    {
        private string _uniqueKey;
        private int _elementCount;
        private int _valueCount = 1;
        /// <summary>
        /// Width code, 1 for scalar and 3 for vector; Length multiplies it by the value count.
        /// </summary>
        private int _valueType = 1;
        private int _arrayIndex;
        private int _arrayIndexTime;

        public string UniqueKey
        {
            get { return _uniqueKey; }
        }
        public ValueType ValueType
        {
            get { return _valueType == 3 ? ValueType.Vector : ValueType.Scalar; }
        }
        public int ValueCount
        {
            get { return _valueCount; }
        }
        public int ElementCount
        {
            get { return _elementCount; }
        }
        public int Length
        {
            // Number of doubles the item spans, e.g. a vector over 4 values gives 3 * 4 = 12.
            get { return _valueType * _valueCount; }
        }
        public int ArrayIndexStart
        {
            get { return _arrayIndex; }
        }
        public int ArrayIndexTime
        {
            get { return _arrayIndexTime; }
        }

        public ExchangeIndex(string s)
        {
            List<string> strs;
            List<int> ints;
            // The integers are taken in the order element count, value type, start index, value
            // count, time index; any that are missing leave the field defaults in place.
            Utilities.ExtractFreeFormatStringsThenInts(s, out strs, out ints);
            // Get one string
            if (strs.Count > 0) _uniqueKey = strs[0];
            // Get the integers
            if (ints.Count > 0) _elementCount = ints[0];
            if (ints.Count > 1) _valueType = ints[1];
            if (ints.Count > 2) _arrayIndex = ints[2];
            if (ints.Count > 3) _valueCount = ints[3];
            if (ints.Count > 4) _arrayIndexTime = ints[4];
        }

        public ExchangeIndex(string uniqueKey, IQuantity iQuantity, IElementSet iElementSet, int arrayIndex, int arrayIndexTime)
        {
            _uniqueKey = uniqueKey;
            _elementCount = iElementSet.ElementCount;
            _valueType = iQuantity.ValueType == ValueType.Scalar ? 1 : 3;
            _arrayIndex = arrayIndex;
            _arrayIndexTime = arrayIndexTime;
            // Reset to 0 so the polyhedron branch can sum face counts into it, e.g. two polyhedra
            // with 6 and 4 faces give 10 values.
            _valueCount = 0;
            if (iElementSet.ElementType == ElementType.XYZPolyhedron)
            {
                // Each face of each element has its own value
                for (int i = 0; i < iElementSet.ElementCount; i++)
                {
                    _valueCount += iElementSet.GetFaceCount(i);
                }
            }
            else
            {
                // Element count is the same as the number of values
                _valueCount = _elementCount;
            }
        }

        public string ToFreeFormat
        {
            get
            {
                string s = "{0} {1} {2} {3} {4} {5}\r\n";
                return
                    string.Format(s, Utilities.FortranFreeFormatString(_uniqueKey), _elementCount.ToString(),
                                  _valueType.ToString(), _arrayIndex.ToString(), _valueCount.ToString(), _arrayIndexTime.ToString());
            }
        }

        public string ToString(string prefix)
        {
            // ToFreeFormat already ends with CRLF, so the result ends with two line breaks.
            return string.Format("{0}ExchangeIndexs : {1}\r\n", prefix, ToFreeFormat);
        }
    }
}

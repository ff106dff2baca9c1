// Stand-in for ZENBELIO.Utilities.IntegerValueList of the maker's utility library: a GSDML value
// list such as "1..3 7", space-separated integers and inclusive ranges.
using System;
using System.Collections.Generic;

namespace ZENBELIO.Utilities
{
    /// <summary>
    /// The integers of a GSDML value list; null or an empty string gives an empty list.
    /// </summary>
    public class IntegerValueList
    {
        #region Fields

        /// <summary>
        /// Inclusive ranges in the order of the list; a single value is a range of one.
        /// </summary>
        private List<KeyValuePair<int, int>> m_ranges = new List<KeyValuePair<int, int>>();

        #endregion

        #region Constructors

        public IntegerValueList(string valueList)
        {
            if (string.IsNullOrEmpty(valueList))
                return;

            foreach (string item in valueList.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
            {
                int ichRange = item.IndexOf("..", StringComparison.Ordinal);
                if (ichRange < 0)
                {
                    int value = int.Parse(item);
                    m_ranges.Add(new KeyValuePair<int, int>(value, value));
                }
                else
                {
                    m_ranges.Add(new KeyValuePair<int, int>(int.Parse(item.Substring(0, ichRange)),
                        int.Parse(item.Substring(ichRange + 2))));
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Number of values in the list, each value of a range counted.
        /// </summary>
        public int Count
        {
            get
            {
                int count = 0;
                foreach (KeyValuePair<int, int> range in m_ranges)
                    count += range.Value - range.Key + 1;
                return count;
            }
        }

        #endregion

        #region Methods

        public bool Contains(int value)
        {
            foreach (KeyValuePair<int, int> range in m_ranges)
            {
                if (value >= range.Key && value <= range.Value)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Yields every value of the list in its order, ranges expanded.
        /// </summary>
        public IEnumerable<decimal> GetValueEnumerator()
        {
            foreach (KeyValuePair<int, int> range in m_ranges)
            {
                for (int value = range.Key; value <= range.Value; value++)
                    yield return value;
            }
        }

        #endregion
    }
}

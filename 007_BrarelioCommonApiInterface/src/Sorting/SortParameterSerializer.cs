/*
 * Reads and writes sort parameters as comma-separated items, each optionally ending in :asc or
 * :desc. For example, "name:desc,age" becomes name Descending and age with no direction. Serialize
 * writes the lowercase suffixes, while reading matches them in any case.
 */
using System.Collections.Generic;
using System.Linq;

namespace Brarelio.Common.Api.Interface.Sorting {
    public class SortParameterSerializer : ISortParameterSerializer {
        private const string SEPARATOR = ",";
        private const string ASCENDING_SUFFIX = ":asc";
        private const string DESCENDING_SUFFIX = ":desc";

        /// <summary>
        /// Not part of the interface. It is used by the array overload through Select.
        /// </summary>
        public string Serialize (SortParameter sortParameter) {
            if (sortParameter == null)
                return null;

            switch (sortParameter.SortDirection) {
                case SortDirection.Ascending:
                    return sortParameter.Parameter + ASCENDING_SUFFIX;
                case SortDirection.Descending:
                    return sortParameter.Parameter + DESCENDING_SUFFIX;
                default:
                    return sortParameter.Parameter;
            }
        }

        private SortParameter DeserializeSingle (string item) {
            // Case-insensitive, so "Name:ASC" gives Parameter "Name" with Ascending. Whitespace is
            // not trimmed, so " age" keeps its leading space.
            if (item.EndsWith(ASCENDING_SUFFIX, System.StringComparison.InvariantCultureIgnoreCase))
                return new SortParameter(item.Substring(0, item.Length - ASCENDING_SUFFIX.Length), SortDirection.Ascending);

            if (item.EndsWith(DESCENDING_SUFFIX, System.StringComparison.InvariantCultureIgnoreCase))
                return new SortParameter(item.Substring(0, item.Length - DESCENDING_SUFFIX.Length), SortDirection.Descending);

            return new SortParameter(item);
        }

        public string Serialize (SortParameter[] sortParameters) {
            if (sortParameters == null || sortParameters.Length == 0)
                return null;

            // A null element serializes to null, which string.Join writes as an empty item.
            return string.Join(SEPARATOR, sortParameters.Select(Serialize));
        }

        public SortParameter[] Deserialize (string value, params SortParameter[] defaultValue) {
            // Null or empty input returns the defaults. Called without defaults, params gives an
            // empty array.
            if (string.IsNullOrEmpty(value))
                return defaultValue;

            var result = new List<SortParameter>();
            // Empty items are dropped, so "a,,b" yields two parameters.
            foreach (var item in value.Split(new string[] { SEPARATOR }, System.StringSplitOptions.RemoveEmptyEntries)) {
                var sortParameter = DeserializeSingle(item);
                if (sortParameter != null)
                    result.Add(sortParameter);
            }

            return result.ToArray();
        }
    }
}

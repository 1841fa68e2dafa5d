/*
 * Sort field name with an optional direction. Direction null means no direction was given.
 * Instances are immutable and compare by value.
 */
using System;

namespace Brarelio.Common.Api.Interface.Sorting {
    public enum SortDirection {
        Ascending,
        Descending,
    }

    public sealed class SortParameter : IEquatable<SortParameter> {
        public string Parameter { get; }
        public SortDirection? SortDirection { get; }

        public SortParameter (string parameter, SortDirection? sortDirection = null) {
            Parameter = parameter;
            SortDirection = sortDirection;
        }

        public override bool Equals (object obj) {
            return Equals(obj as SortParameter);
        }

        /// <summary>
        /// Names compare ordinally and case-sensitively, and a null direction equals only another
        /// null direction.
        /// </summary>
        public bool Equals (SortParameter other) {
            if (other == null)
                return false;

            return
                Equals(Parameter, other.Parameter) &&
                SortDirection == other.SortDirection;
        }

        public override int GetHashCode () {
            unchecked {
                // When SortDirection is null, the XOR yields null and the hash falls back to 17.
                // So every parameter without a direction hashes to 17, whatever its name.
                int? hashCode = (Parameter?.GetHashCode() ?? 0) * 397;
                hashCode = hashCode ^ SortDirection?.GetHashCode();
                return hashCode ?? 17;
            }
        }
    }
}

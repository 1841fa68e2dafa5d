using System.Collections.Generic;
using System.Linq;

namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// Details of a Shopviewer BRARELIO Group.
    /// </summary>
    public class Group
    {
        /// <summary>
        /// Gets and sets the group id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets and sets the group name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets and sets the ids of the devices in the group.
        /// </summary>
        public List<string> DeviceIds { get; set; }

        /// <summary>
        /// Gets and sets the production count history.
        /// </summary>
        public List<int> ProductionCountHistory { get; set; }

        /// <summary>
        /// Group constructor with following parameters.
        /// </summary>
        /// <param name="id">Group id.</param>
        public Group(string id)
        {
            Id = id;
        }

        #region Operators
        /// <inheritdoc />
        public override string ToString()
        {
            // A null DeviceIds list prints as "(null)" so that an unset list can be told apart
            // from an empty one, which prints "()".
            return DeviceIds == null ? $"#{Id}: {Name} (null)" : $"#{Id}: {Name} ({string.Join(",", DeviceIds)})";
        }

        /// <inheritdoc />
        public override bool Equals(object other)
        {
            return Equals(other as Group, false);
        }

        /// <inheritdoc />
        public bool Equals(Group other, bool validateAllProperties = false)
        {
            if (other == null)
            {
                return false;
            }

            var result = Equals(Id, other.Id);

            if (validateAllProperties)
            {
                result = result && Equals(Name, other.Name);
                // DeviceIds are compared as sets: order and duplicates are ignored, so
                // ["a","a","b"] equals ["b","a"]. A null list equals only another null list, not
                // an empty one. ProductionCountHistory is never compared.
                result = result && ((DeviceIds == null && other.DeviceIds == null) || (DeviceIds != null && other.DeviceIds != null && !DeviceIds.Except(other.DeviceIds).Any() && !other.DeviceIds.Except(DeviceIds).Any()));
            }

            return result;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash follows the id only and throws on a null id.
            return Id.GetHashCode();
        }
        #endregion // Operators
    }
}

using System.Collections.Generic;
using System.Linq;

namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// Details of a Shopviewer BRARELIO site.
    /// </summary>
    public class Site
    {
        /// <summary>
        /// Gets and sets the site id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets and sets the site name.
        /// </summary>
        public string InstallationName { get; set; }

        /// <summary>
        /// Gets and sets the list of device ids connected to the site.
        /// </summary>
        public List<string> DeviceIds { get; set; }

        /// <summary>
        /// Site constructor with following parameters.
        /// </summary>
        /// <param name="id">Site id.</param>
        /// <param name="deviceIds">Device ids.</param>
        public Site(string id, List<string> deviceIds = null)
        {
            Id = id;
            // A null argument is replaced by an empty list, so a site built here always starts
            // with a non-null DeviceIds. It can still be set to null later.
            DeviceIds = deviceIds ?? new List<string>();
        }

        #region Operators
        /// <inheritdoc />
        public override string ToString()
        {
            return "#" + Id + ": " + InstallationName + ")";
        }

        /// <inheritdoc />
        public override bool Equals(object other)
        {
            return Equals(other as Site, false);
        }

        /// <inheritdoc />
        public bool Equals(Site other, bool validateAllProperties = false)
        {
            if (other == null)
            {
                return false;
            }

            var result = Equals(Id, other.Id);

            if (validateAllProperties)
            {
                result = result && Equals(InstallationName, other.InstallationName);
                // DeviceIds are compared as sets, so order and duplicates are ignored. A null list
                // equals only another null list, not an empty one.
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

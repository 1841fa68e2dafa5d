using System.Collections.Generic;
using System.Linq;

namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// Details of a Shopviewer BRARELIO user.
    /// </summary>
    public class User
    {
        /// <summary>
        /// Gets and sets the user id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets and sets the user name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets and sets the user password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets and sets the user culture code.
        /// </summary>
        public string CultureCode { get; set; }

        /// <summary>
        /// Gets and sets the roles of the user.
        /// </summary>
        public List<string> Roles { get; set; }

        /// <summary>
        /// Gets and sets the user rights.
        /// </summary>
        public List<string> Rights { get; set; }

        /// <summary>
        /// User constructor with following parameters.
        /// </summary>
        /// <param name="id">User id.</param>
        public User(string id)
        {
            Id = id;
        }

        #region Operators

        /// <inheritdoc />
        public override string ToString()
        {
            return "#" + Id + ": " + Name + ")";
        }

        /// <inheritdoc />
        public override bool Equals(object other)
        {
            return Equals(other as User, false);
        }

        /// <inheritdoc />
        public bool Equals(User other, bool validateAllProperties = false)
        {
            if (other == null)
            {
                return false;
            }

            // Matching ids alone make two users equal unless all properties are asked for.
            var result = Equals(Id, other.Id);

            if (validateAllProperties)
            {
                result = result && Equals(Name, other.Name);
                result = result && Equals(Password, other.Password);
                result = result && Equals(CultureCode, other.CultureCode);
                // Roles and Rights are compared as sets, so order and duplicates do not matter. A
                // null list equals only another null list, not an empty one.
                result = result && ((Roles == null && other.Roles == null) || (Roles != null && other.Roles != null && !Roles.Except(other.Roles).Any() && !other.Roles.Except(Roles).Any()));
                result = result && ((Rights == null && other.Rights == null) || (Rights != null && other.Rights != null && !Rights.Except(other.Rights).Any() && !other.Rights.Except(Rights).Any()));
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

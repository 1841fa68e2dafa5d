using System;

namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// Details of a Shopviewer BRARELIO license.
    /// </summary>
    public class License
    {
        /// <summary>
        /// Gets and sets the license id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets and sets the signature/hash of the license.
        /// </summary>
        public string Signature { get; set; }

        /// <summary>
        /// Gets and sets the number of parts.
        /// </summary>
        public int Quantity { get; set; }

        /// <summary>
        /// Gets and sets the valid computer name of the server.
        /// </summary>
        public string ComputerName { get; set; }

        /// <summary>
        /// Gets and sets when the license expires.
        /// </summary>
        public DateTime Expiration { get; set; }

        /// <summary>
        /// Gets and sets how many floating licenses are allowed. NoteL in case of 0 all devices license, otherwise one license per device.
        /// </summary>
        public int Floating { get; set; }

        /// <summary>
        /// Gets and sets whether the license is just valid for evaluation.
        /// </summary>
        public int Evaluation { get; set; }

        /// <summary>
        /// Gets and sets the valid installation from the optimization-box.
        /// </summary>
        public string Installation { get; set; }

        /// <summary>
        /// Gets the valid device id or "*" if all devices allowed.
        /// </summary>
        public string Device { get; set; }

        /// <summary>
        /// Gets and sets the valid module e.g. notification-connection.
        /// </summary>
        public string Module { get; set; }

        /// <summary>
        /// License constructor with following parameters.
        /// </summary>
        /// <param name="id">License id</param>
        public License(string id)
        {
            Id = id;
        }

        #region Operators
        /// <inheritdoc />
        public override string ToString()
        {
            return "#" + Id + ": " + Installation + ":" + Module + ")";
        }

        /// <inheritdoc />
        public override bool Equals(object other)
        {
            return Equals(other as License, false);
        }

        /// <inheritdoc />
        public bool Equals(License other, bool validateAllProperties = false)
        {
            if (other == null)
            {
                return false;
            }

            // Matching ids alone make two licences equal unless all properties are asked for.
            var result = Equals(Id, other.Id);

            if (validateAllProperties)
            {
                result = result && Equals(Signature, other.Signature);
                result = result && Quantity.Equals(other.Quantity);
                result = result && Equals(ComputerName, other.ComputerName);
                // The value-type fields are boxed into object.Equals here; the result is the same
                // as a direct comparison.
                result = result && Equals(Expiration, other.Expiration);
                // Floating and Evaluation are compared as plain integers, with no meaning given to
                // particular values.
                result = result && Equals(Floating, other.Floating);
                result = result && Equals(Evaluation, other.Evaluation);
                result = result && Equals(Installation, other.Installation);
                result = result && Equals(Device, other.Device);
                result = result && Equals(Module, other.Module);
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

namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// Details of a Shopviewer BRARELIO device state.
    /// </summary>
    public class DeviceState
    {
        /// <summary>
        /// Gets and sets the device state (downtime reason) id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets and sets the name of the device state.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets and sets the description of the device state.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets and sets the background color of the device state in hex.
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Gets and sets the text color of the device state in hex.
        /// </summary>
        public string FontColor { get; set; }

        /// <summary>
        /// DeviceState constructor with following parameters.
        /// </summary>
        /// <param name="id">DeviceState id</param>
        public DeviceState(string id)
        {
            Id = id;
        }

        #region Operators
        /// <inheritdoc />
        public override string ToString()
        {
            return "#" + Id + ": " + Name;
        }

        /// <inheritdoc />
        public override bool Equals(object other)
        {
            return Equals(other as DeviceState, false);
        }

        /// <inheritdoc />
        public bool Equals(DeviceState other, bool validateAllProperties = false)
        {
            if (other == null)
            {
                return false;
            }

            // Matching ids alone make two states equal unless all properties are asked for; two
            // null ids also count as equal.
            var result = Equals(Id, other.Id);

            // Full mode compares the text fields by ordinal string equality, so colour strings
            // differing only in case, such as "#FFF" and "#fff", are unequal.
            if (validateAllProperties)
            {
                result = result && Equals(Name, other.Name);
                result = result && Equals(Description, other.Description);
                result = result && Equals(Color, other.Color);
                result = result && Equals(FontColor, other.FontColor);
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

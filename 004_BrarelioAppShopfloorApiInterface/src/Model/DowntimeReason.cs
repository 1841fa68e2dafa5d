namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// Details of a Shopviewer BRARELIO downtime reason.
    /// </summary>
    public class DowntimeReason
    {
        /// <summary>
        /// Gets and sets the downtime reason id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets and sets the name of the downtime reason.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets and sets the description of the downtime reason.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets and sets the background color of the downtime reason in hex.
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Gets and sets the text color of the downtime reason in hex.
        /// </summary>
        public string FontColor { get; set; }

        /// <summary>
        /// DowntimeReason constructor with following parameters.
        /// </summary>
        /// <param name="id">DowntimeReason id</param>
        public DowntimeReason(string id)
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
            return Equals(other as DowntimeReason, false);
        }

        /// <inheritdoc />
        public bool Equals(DowntimeReason other, bool validateAllProperties = false)
        {
            if (other == null)
            {
                return false;
            }

            // Matching ids alone make two reasons equal unless all properties are asked for; two
            // null ids also count as equal.
            var result = Equals(Id, other.Id);

            // Full mode compares the text fields by ordinal string equality, so colour strings
            // differing only in case are unequal.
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

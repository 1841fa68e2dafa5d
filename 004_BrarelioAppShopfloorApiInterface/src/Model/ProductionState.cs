namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// Details of a Shopviewer BRARELIO production state.
    /// </summary>
    public class ProductionState
    {
        /// <summary>
        /// Gets and sets the production state id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets and sets the name of the production state.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets and sets the description of the production state.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets and sets the background color of the production state in hex.
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Gets and sets the text color of the production state in hex.
        /// </summary>
        public string FontColor { get; set; }

        /// <summary>
        /// ProductionState constructor with following parameters.
        /// </summary>
        /// <param name="id">ProductionState id</param>
        public ProductionState(string id)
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
            return Equals(other as ProductionState, false);
        }

        /// <inheritdoc />
        public bool Equals(ProductionState other, bool validateAllProperties = false)
        {
            if (other == null)
            {
                return false;
            }

            // Matching ids alone make two states equal unless all properties are asked for.
            var result = Equals(Id, other.Id);

            if (validateAllProperties)
            {
                // Full mode compares the text fields by ordinal string equality, so colour strings
                // differing only in case are unequal.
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

using System;

namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// Envent infolog which can describe many events on a device.
    /// </summary>
    public class InfoLog
    {
        /// <summary>
        /// Gets and sets the info log id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets and sets the type of the info log.
        /// </summary>
        public string InfoType { get; set; }

        /// <summary>
        /// Gets and sets the name of the info log.
        /// </summary>
        public string InfoName { get; set; }

        /// <summary>
        /// Gets and sets the timestamp since the info log is active.
        /// </summary>
        public DateTimeOffset TimeStamp { get; set; }

        /// <summary>
        /// Gets and sets whether the info log is active.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// InfoLog constructor with following parameters.
        /// </summary>
        /// <param name="id">InfoLog id</param>
        public InfoLog(string id)
        {
            Id = id;
        }

        #region Operators
        /// <inheritdoc />
        public override string ToString()
        {
            // Prints type, name and time but not the id, so two distinct logs can print
            // identically.
            return string.Format("{0}:{1} ({2})", InfoType, InfoName, TimeStamp);
        }

        /// <inheritdoc />
        public override bool Equals(object other)
        {
            return Equals(other as InfoLog, false);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash follows the id only and throws on a null id.
            return Id.GetHashCode();
        }

        /// <inheritdoc />
        public bool Equals(InfoLog other, bool validateAllProperties = false)
        {
            if (other == null)
            {
                return false;
            }

            // Matching ids alone make two logs equal unless all properties are asked for.
            var result = Equals(Id, other.Id);

            if (validateAllProperties)
            {
                result = result && Equals(InfoType, other.InfoType);
                result = result && Equals(InfoName, other.InfoName);
                // DateTimeOffset equality compares the instant, so the same moment given with
                // different offsets counts as equal.
                result = result && TimeStamp.Equals(other.TimeStamp);
                result = result && IsActive.Equals(other.IsActive);
            }

            return result;
        }
        #endregion // Operators
    }
}

namespace Brarelio.App.Shopfloor.Api.Interface.Container
{
    /// <summary>
    /// Container which is associated with a device id.
    /// </summary>
    public class DeviceInfoLogContainer
    {
        /// <summary>
        /// The deviceid;
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// Gets and sets the infolog container.
        /// </summary>
        public InfoLogContainer InfoLogContainer { get; set; }
    }
}

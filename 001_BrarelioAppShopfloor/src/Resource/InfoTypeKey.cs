/*
 * Lists the info item kinds that InfoItemTypeHelper turns into string keys.
 */
namespace Brarelio.App.Shopfloor.Resource
{
    public enum InfoTypeKey
    {
        CycleTimeSlow,
        CycleTimeFast,
        DeviceState51,
        Downreason,
        MachineLockTrigger,
        OrderDeliveryDateExceeds,
        ProgressOfOrder,
        ProductionStatusTrigger,
        ProcessValues,
        Alarms,
        /// <summary>
        /// GetKeyOfEnum has no case for this member, so it maps to an empty string.
        /// </summary>
        DummyForUnitTesting
    }
}

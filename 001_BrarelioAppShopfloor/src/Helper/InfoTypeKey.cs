/*
 * Keys naming kinds of info entries, from cycle-time and down-reason items to order progress,
 * process values and alarms.
 */
namespace Brarelio.App.Shopfloor.Helper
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

        DummyForUnitTesting,
    }
}

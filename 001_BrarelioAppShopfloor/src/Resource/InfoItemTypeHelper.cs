/*
 * Turns each InfoTypeKey value into a string key. Most members map to their own name through
 * nameof, DeviceState51 maps to "51", and any value without a case maps to an empty string. The
 * class holds no state, and callers use the static method directly.
 */
using System.Resources;


namespace Brarelio.App.Shopfloor.Resource
{
    public class InfoItemTypeHelper
    {
        public static string GetKeyOfEnum(InfoTypeKey key)
        {
            switch (key)
            {
                case InfoTypeKey.CycleTimeSlow:
                    // Because the key comes from nameof, renaming a member also changes the key it
                    // returns.
                    return nameof(InfoTypeKey.CycleTimeSlow);
                case InfoTypeKey.CycleTimeFast:
                    return nameof(InfoTypeKey.CycleTimeFast);
                // This is the only case whose key is not its member name, so renaming
                // DeviceState51 leaves its key as "51".
                case InfoTypeKey.DeviceState51:
                    return "51";
                case InfoTypeKey.Downreason:
                    return nameof(InfoTypeKey.Downreason);
                case InfoTypeKey.MachineLockTrigger:
                    return nameof(InfoTypeKey.MachineLockTrigger);
                case InfoTypeKey.OrderDeliveryDateExceeds:
                    return nameof(InfoTypeKey.OrderDeliveryDateExceeds);
                case InfoTypeKey.ProgressOfOrder:
                    return nameof(InfoTypeKey.ProgressOfOrder);
                case InfoTypeKey.ProductionStatusTrigger:
                    return nameof(InfoTypeKey.ProductionStatusTrigger);
                case InfoTypeKey.ProcessValues:
                    return nameof(InfoTypeKey.ProcessValues);
                case InfoTypeKey.Alarms:
                    return nameof(InfoTypeKey.Alarms);
                // DummyForUnitTesting has no case and falls through to here. So does any integer
                // cast outside the enum, for example (InfoTypeKey)99.
                default:
                    return string.Empty;
            }
        }
    }
}

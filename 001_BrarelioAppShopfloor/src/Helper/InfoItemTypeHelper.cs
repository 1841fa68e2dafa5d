/*
 * Maps InfoTypeKey values to string keys. Nine of the ten handled values yield their own member
 * name. DeviceState51 yields "51", and any other value yields an empty string.
 */
using System;
using Brarelio.App.Shopfloor.Localization;

namespace Brarelio.App.Shopfloor.Helper
{
    public class InfoItemTypeHelper
    {
        /// <summary>
        /// Gets the key of enum.
        /// </summary>
        /// <returns>The key of enum.</returns>
        /// <param name="key">Key.</param>
        public static string GetKeyOfEnum(InfoTypeKey key)
        {
            switch (key)
            {
                case InfoTypeKey.CycleTimeSlow:
                    return "CycleTimeSlow";
                case InfoTypeKey.CycleTimeFast:
                    return "CycleTimeFast";
                // Unlike the other cases, this result is not the member name, so key.ToString()
                // cannot replace the switch.
                case InfoTypeKey.DeviceState51:
                    return "51";
                case InfoTypeKey.Downreason:
                    return "Downreason";
                case InfoTypeKey.MachineLockTrigger:
                    return "MachineLockTrigger";
                case InfoTypeKey.OrderDeliveryDateExceeds:
                    return "OrderDeliveryDateExceeds";
                case InfoTypeKey.ProgressOfOrder:
                    return "ProgressOfOrder";
                case InfoTypeKey.ProductionStatusTrigger:
                    return "ProductionStatusTrigger";
                case InfoTypeKey.ProcessValues:
                    return "ProcessValues";
                case InfoTypeKey.Alarms:
                    return "Alarms";
                // Values without a case, including numbers cast to the enum, return String.Empty
                // instead of throwing, so callers must treat an empty result as no key.
                default:
                    return String.Empty;
            }
        }
    }
}

namespace Brarelio.App.Shopfloor.Resource
{
    /// <summary>
    /// Resource dictionary keys, used by name through nameof; each member is spelled as its x:Key.
    /// </summary>
    public enum ResourceKeys
    {
        BackgroundColorCircularProgressbar,
        CollectionViewItemColor,
        IconFavorite,
        IconFavoriteActive,
        IconInfoCycleTimeFast,
        IconInfoCycleTimeSlow,
        IconInfoDownreason,
        IconInfoDummy,
        IconInfoMachineLockTrigger,
        IconInfoOrderDeliveryExceed,
        IconInfoProcessValues,
        IconInfoProductionStatusTrigger,
        IconInfoProgressOfOrder,
        IconInfoWarning,
        ProgressColorLowValue,
        ProgressColorMiddleValue,
        ProgressColorTopValue,
        TextColorInfoCircleInactive
    }
}

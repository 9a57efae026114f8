namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// An amount of a resource gained (Source, Gacha) or spent (Sink), and what for.
    /// </summary>
    public class ResourceEvent : AnalyticsEvent
    {
        public enum EType
        {
            Source,
            Sink,
            Gacha
        }

        public readonly EType Type;
        public readonly string ItemType;
        public readonly string ItemId;
        public readonly int Amount;
        public readonly string ResourceId;

        public ResourceEvent(EType type, string itemType, string itemId, int amount, string resourceId)
        {
            Type = type;
            ItemType = itemType;
            ItemId = itemId;
            Amount = amount;
            ResourceId = resourceId;
        }
    }
}

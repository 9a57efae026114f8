/*
 * Holds one purchase in read-only fields set by the constructor. GameAnalyticsProvider sends its
 * currency, amount, quantity, item id and receipt.
 */
namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// A real-money purchase.
    /// </summary>
    public class BusinessEvent : AnalyticsEvent
    {
        public readonly string ItemId;
        /// <summary>
        /// Kept on the event, but GameAnalyticsProvider does not pass it on.
        /// </summary>
        public readonly string TransactionId;
        public readonly float Amount;
        public readonly string Quantity;
        public readonly string Currency;
        public readonly string Receipt;

        public BusinessEvent(string itemId, string transactionId, float amount, string quantity, string currency, string receipt)
        {
            ItemId = itemId;
            TransactionId = transactionId;
            Amount = amount;
            Quantity = quantity;
            Currency = currency;
            Receipt = receipt;
        }
    }
}

// Stands in for the platform's billing service (the app store). It charges nobody: every purchase
// comes back unpaid unless a test's own call sets it otherwise, and its catalogue holds no products.
using System;
using System.Collections.Generic;

public static class BillingStore
{
    public class Product
    {
        public string sku;
        public string currencySymbol;
        public string price;
        public float priceValue;
    }

    private static bool _acceptsPayments;
    private static int _receipts;

    /// <summary>
    /// For tests: whether purchases from now on come back paid.
    /// </summary>
    public static void AcceptPayments(bool accept)
    {
        _acceptsPayments = accept;
    }

    public static void LoadProducts(Action<IEnumerable<Product>> onLoaded)
    {
        onLoaded(new Product[0]);
    }

    /// <summary>
    /// Reports whether the purchase was paid, with its receipt when it was.
    /// </summary>
    public static void Purchase(string sku, Action<bool, string> onFinished)
    {
        onFinished(_acceptsPayments, _acceptsPayments ? sku + ":" + (++_receipts) : null);
    }
}

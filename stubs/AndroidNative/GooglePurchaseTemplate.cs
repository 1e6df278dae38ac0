// Stand-in for the Android plug-in's purchase record.

/// <summary>
///   One purchase: the product's SKU and the order id billing gave it.
/// </summary>
public class GooglePurchaseTemplate
{
    #region Constructors

    public GooglePurchaseTemplate(string sku, string orderId)
    {
        SKU = sku;
        this.orderId = orderId;
    }

    #endregion Constructors

    #region Properties

    public string SKU { get; private set; }

    public string orderId { get; private set; }

    #endregion Properties
}

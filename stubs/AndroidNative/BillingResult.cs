// Stand-in for the Android plug-in's billing answer.

/// <summary>
///   The answer of a billing call: a response code (0 is success), its message and, for a paid purchase, the purchase.
/// </summary>
public class BillingResult
{
    #region Constructors

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
    {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }

    #endregion Constructors

    #region Properties

    public int response { get; private set; }

    public string message { get; private set; }

    public GooglePurchaseTemplate purchase { get; private set; }

    public bool isSuccess
    {
        get { return response == 0; }
    }

    #endregion Properties
}

// Stand-in for the Android plug-in's in-app billing: billing connects, owns nothing and every purchase comes back
// unpaid, unless a test says otherwise (PaidForTests, Own).

using System.Collections.Generic;
using UnityEngine;

/// <summary>
///   In-app billing. Answers come on a later frame through the events "on_billing_setup_finished",
///   "on_retrieve_produc_finished" and "on_product_purchased", each with a BillingResult.
/// </summary>
public class AndroidInAppPurchaseManager : EventDispatcherBase
{
    #region Fields

    private const int ResultOk = 0;
    private const int ResultNotPaid = 1;
    private const int ResultUnavailable = 3;

    private readonly List<string> _products = new List<string>();
    private readonly AndroidInventory _inventory = new AndroidInventory();
    private bool _connected;
    private int _orders;

    /// <summary>
    ///   Test only: purchases come back paid. Nothing in the program sets it.
    /// </summary>
    public bool PaidForTests;

    #endregion Fields

    #region Properties

    /// <summary>
    ///   The products the account owns.
    /// </summary>
    public AndroidInventory inventory
    {
        get { return _inventory; }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    ///   Test only: the account owns that product (bought on an earlier run or another device).
    /// </summary>
    public void Own(string sku)
    {
        _inventory.Add(sku);
    }

    public void addProduct(string sku)
    {
        if (!_products.Contains(sku))
        {
            _products.Add(sku);
        }
    }

    public void loadStore(string base64EncodedPublicKey)
    {
        Debug.Log("Billing: connecting");
        Engine.Post(() =>
        {
            _connected = true;
            dispatch("on_billing_setup_finished", new BillingResult(ResultOk, "Setup successful."));
        });
    }

    public void retrieveProducDetails()
    {
        Engine.Post(() => dispatch("on_retrieve_produc_finished", new BillingResult(ResultOk, "Details of " + string.Join(", ", _products))));
    }

    public void purchase(string sku)
    {
        Engine.Post(() =>
        {
            BillingResult result;
            if (!_connected || !_products.Contains(sku))
            {
                result = new BillingResult(ResultUnavailable, "Billing is not connected or the product is unknown.");
            }
            else if (!PaidForTests)
            {
                result = new BillingResult(ResultNotPaid, "The purchase was not paid.");
            }
            else
            {
                _inventory.Add(sku);
                result = new BillingResult(ResultOk, "Purchased.", new GooglePurchaseTemplate(sku, "order." + ++_orders));
            }
            Debug.Log("Billing: purchase " + sku + ": " + result.message);
            dispatch("on_product_purchased", result);
        });
    }

    #endregion Methods
}

// Stand-in for the Android plug-in's inventory: the products the account owns.

using System.Collections.Generic;

/// <summary>
///   The SKUs the account owns.
/// </summary>
public class AndroidInventory
{
    #region Fields

    private readonly HashSet<string> _owned = new HashSet<string>();

    #endregion Fields

    #region Methods

    public bool IsProductPurchased(string sku)
    {
        return _owned.Contains(sku);
    }

    internal void Add(string sku)
    {
        _owned.Add(sku);
    }

    #endregion Methods
}

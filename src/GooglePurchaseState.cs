/// <summary>
/// Purchase states: purchased, canceled and refunded, numbered from zero.
/// </summary>
public enum GooglePurchaseState
{
    PURCHASED = 0,
    CANCELED = 1,
    REFUNDED = 2
}

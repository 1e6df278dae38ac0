// Stand-in for the ad service SDK's purchase offer (the payload of UpsightManager.makePurchaseEvent).

/// <summary>
///   A purchase the ad service asks the app to make; the service is never reached, so none is made here.
/// </summary>
public class UpsightPurchase
{
}

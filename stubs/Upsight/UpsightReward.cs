// Stand-in for the ad service SDK's reward (the payload of UpsightManager.unlockedRewardEvent).

/// <summary>
///   A reward the ad service unlocks; the service is never reached, so none is unlocked here.
/// </summary>
public class UpsightReward
{
}

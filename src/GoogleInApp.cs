/*
 * Bridges game code to the Android activity through JNI. Awake caches the current Unity player
 * activity and hides banner ads when ad removal was bought. The static helpers forward purchase,
 * tracking, price and ad-position calls to Java methods on that activity, so Awake must have run
 * before any of them is called.
 */
using UnityEngine;

public class GoogleInApp : MonoBehaviour 
{
    private static AndroidJavaObject mainActivity;
    public static readonly string[] CAMPAIGN_TRACK_EVENT = new string[]{"EVENT_TOKEN_1", "EVENT_TOKEN_2", "EVENT_TOKEN_3", "EVENT_TOKEN_4", "EVENT_TOKEN_5", "EVENT_TOKEN_6", "EVENT_TOKEN_7"};

    void Awake()
    {
        AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        mainActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
        if (Profile.BoughtAD)
        {
            mainActivity.Call("hideBannerAds");
        }
    }

    public static void Pay(string sku)
    {
        mainActivity.Call("Pay", sku);
    }

    public static void Track(string key)
    {
        mainActivity.Call("Track", key);
    }

    public static float GetPrice(int index)
    {        
        // The index is passed unchanged to the Java side, and the float it returns is the result.
        return mainActivity.Call<float>("GetGoodsPrice",index);
    }

    public static void OnBoughtItem(string sku, string token)
    {
        mainActivity.Call("OnBoughtItem", sku, token);
    }

    public static void SetBannerAdsPos(bool topOrBottom)
    {
        mainActivity.Call("SetBannerAdsPos", topOrBottom);
    }

    /// <summary>
    /// Passes the SKU of a finished purchase on to PayPointItem.RecvPurchase.
    /// </summary>
    private void OnPaySuccess(string sku)
    {
        PayPointItem.RecvPurchase(sku);
    }
}

/*
 * Static holder for in-app purchase state, with native iOS plugin imports declared alongside. Init
 * sets the canPay flag that isCanPay reports. Restore state lives in the PlayerPrefs key
 * RestorePurchase: RestoreFinished writes 1 there, and RestorePurchase returns early when it reads
 * 1.
 */
using UnityEngine;
using System.Runtime.InteropServices;

#region IAP call

public class rgiApInterface {

    /// <summary>
    /// False until Init sets it, and no shown method sets it back.
    /// </summary>
    static bool canPay = false;
#region C++ call

    [DllImport("__Internal")]
    private static extern void Initialize(string name);

    [DllImport("__Internal")]
    private static extern bool CheckPayMent();

    [DllImport("__Internal")]
    private static extern void RequestProductInfo(string name);

    [DllImport("__Internal")]
    private static extern void PurchaseProduct(string name);

    [DllImport("__Internal")]
    private static extern void RequestRestoreTransactions();

    [DllImport("__Internal")]
    private static extern void ShowAlert(string title, string msg);
#endregion

    public static void Init()
    {
        canPay = true;
    }

    public static bool isCanPay()
    {
        return canPay;
    }

    /// <summary>
    /// 取得產品資訊
    /// </summary>
	/// <param name="name">Name.</param>
    public static void RequestItemData(string name)
    {
    }


    /// <summary>
    /// IAP 調用
    /// </summary>
	/// <param name="msg">Message.</param>
    public static void InAppStoreLog(string msg)
    {
        // Messages are logged as warnings with a fixed prefix so they stand out in the device log.
        Debug.LogWarning("InAppStore Log: " + msg);
    }
	
    public static void RequestBuyItem(string name)
    {
    }
    


    /// <summary>
    /// Restore Purchase method implementation
    /// 恢復購買
    /// </summary>
    public void RestorePurchase()
    {
        // A missing key reads as 0, so restoring is treated as not yet done.
        int restoreval = PlayerPrefs.GetInt("RestorePurchase");
        if (restoreval == 1)
        {
            return;
        }
    }

    void RestoreFinished()
    {
        // Marks the restore as done so that later RestorePurchase calls return at the check.
        PlayerPrefs.SetInt("RestorePurchase", 1);
    }
	
	public void ShowAlertWindow(string title, string msg)
	{
	}

}


#endregion

/*
 * Holds the pay-point store: a static catalogue of purchasable items keyed by product name, a
 * per-row component that shows one price tier and starts a Google in-app payment when tapped, and
 * the handler that applies a completed purchase. Initlize must fill ItemList before any row is
 * initialized or any purchase is received, because every lookup uses the dictionary indexer.
 * RecvPurchase credits pay points, records an ad purchase or counts other items, and notifies
 * subscribers of a registration.
 */
using System.Collections.Generic;
using UnityEngine;

public class PayPointItem : MonoBehaviour {
    public delegate void OnPaySuccess(string id);

    public const string AliBought = "ActiveAli";
    public const string SuvBought = "ActiveSov";
    public const string RegisterGame = "RegisterGame";
    public const int UNLOCK_NATION_COST = 20;

	/// <summary>
	/// Rebuilt by Initlize; clearing it first keeps a second call from throwing on duplicate keys
	/// in Add.
	/// </summary>
	public static Dictionary<string, ItemInfo> ItemList = new Dictionary<string, ItemInfo>();
	public exSpriteFont ItemName;
	public exSpriteFont ItemPrice;
    public UIButton purchaseBtn;

	public exSpriteFont FreeTips;

	static float[] DEFAULT_PRICE = new float[]{0.99f, 1.99f, 2.99f, 4.99f, 9.99f, 19.99f, 49.99f, 99.99f};

	PriceTier tier;
	string price;
	int point_num;

	string item_name;
	ItemInfo iteminfo;


    /// <summary>
    /// Static multicast delegate shared by all rows; handlers are added and removed through the two
    /// methods below.
    /// </summary>
    static OnPaySuccess onPaySuccess;

	public static void Initlize()
	{
		ItemList.Clear();
		string strGold = StringTable.RechargeGold;
		ItemList.Add("gold_package_1", new ItemInfo("PayPoints", "gold_package_1", "62ebvc", string.Empty,  string.Empty, "10"+strGold, true, ItemPayType.RMB, 10, 1, 10));
		ItemList.Add("gold_package_2", new ItemInfo("PayPoints", "gold_package_2", "hx1cpl", string.Empty,  string.Empty, "31" + strGold, true, ItemPayType.RMB, 10, 3, 31));
		ItemList.Add("gold_package_3", new ItemInfo("PayPoints", "gold_package_3", "j01qdq", string.Empty,  string.Empty, "55" + strGold, true, ItemPayType.RMB, 10, 5, 55));
		ItemList.Add("gold_package_4", new ItemInfo("PayPoints", "gold_package_4", "wxr959", string.Empty,  string.Empty, "80" + strGold, true, ItemPayType.RMB, 10, 7, 80));
		ItemList.Add("gold_package_5", new ItemInfo("PayPoints", "gold_package_5", "jwum4h", string.Empty,  string.Empty, "100" + strGold, true, ItemPayType.RMB, 10, 8, 100));
		ItemList.Add("gold_package_6", new ItemInfo("PayPoints", "gold_package_6", "59y6a4", string.Empty,  string.Empty, "160" + strGold, true, ItemPayType.RMB, 10, 10, 160));
		ItemList.Add("gold_package_7", new ItemInfo("PayPoints", "gold_package_7", "kzwke4", string.Empty,  string.Empty, "270" + strGold, true, ItemPayType.RMB, 10, 15, 270));
		ItemList.Add("gold_package_8", new ItemInfo("PayPoints", "gold_package_8", "blq66h", string.Empty,  string.Empty, "400" + strGold, true, ItemPayType.RMB, 10, UNLOCK_NATION_COST, 400));
		ItemList.Add("ads_disable_subs_ww2", new ItemInfo("AD", "ads_disable_subs_ww2", "9e21up", string.Empty,  string.Empty, string.Empty, true, ItemPayType.RMB, 10, 3, 0));
		ItemList.Add(RegisterGame, new ItemInfo(RegisterGame, RegisterGame, null, string.Empty,  string.Empty, string.Empty, true, ItemPayType.RMB, 10, 5, 0));
	}

	void OnEnable(){
		purchaseBtn.SetInputDelegate (PurchasePoint);
	}

	void InnerInit(){
		// The tier's int value indexes DEFAULT_PRICE and picks gold_package_(tier+1), so it must
		// be 0 to 7; tier 3 gives $4.99 and gold_package_4.
		price = "$"+ DEFAULT_PRICE [(int)tier];

		if ((int)tier < 6) {
			iteminfo = ItemList ["gold_package_" + ((int)tier + 1)];
			ItemName.text = iteminfo.desc;
		}
		else 
		{
			iteminfo = ItemList ["gold_package_" + ((int)tier + 1)];
			ItemName.text = iteminfo.desc;
		}
	}

	public void Initialize(PriceTier t){
		tier = t;
		// For tier 2 this gives 2*5 + 3*5 = 25.
		point_num = (int)tier * 5 + ((int)tier + 1) * 5;
		InnerInit ();

		string id  = "gold_package_1";

		if (iteminfo != null) {
			ItemInfo item = ItemList [id];
			// The row differs from gold_package_1 when either the quotient or the remainder of num
			// over priceCash differs. The tip then shows how much larger this ratio is: a ratio of
			// 11 against 10 prints 10.00% off.
			bool dis = iteminfo.num / iteminfo.priceCash != item.num / item.priceCash
			|| iteminfo.num % iteminfo.priceCash != item.num % item.priceCash;

			if (dis) 
			{
                FreeTips.text = (100 * ((float)iteminfo.num * (float)item.priceCash / item.num / iteminfo.priceCash - 1)).ToString("F2") + "% off";


			} 
            
			else 
			{
				
			}

			// Once an item is found, the label shows the buy text instead of the dollar price from
			// InnerInit.
			price = StringTable.buttonbuy;
		}

        ItemPrice.text =price;
	}

	void PurchasePoint(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}

		if (UIInputManager.GetIt().GetLock())
		{
			return;
		}
		
		UIInputManager.GetIt().Lock("TapPurchasePayPoint");

        GoogleInApp.Pay(iteminfo.name);

		// The lock is released right after Pay returns, so it only blocks re-entry during the
		// call.
		UIInputManager.GetIt().UnLock("TapPurchasePayPoint");
	}

	public static void Purchase(string name)
	{
		ItemInfo item = ItemList [name];
		GoogleInApp.Pay (item.name);
	}

	void Purchase(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}

		if (UIInputManager.GetIt().GetLock())
		{
			return;
		}
		
		UIInputManager.GetIt().Lock("PurchasePayPoint");
		
		
		
		
		UIInputManager.GetIt().UnLock("PurchasePayPoint");
	}

    public static void AddOnPaySuccessDelegate(OnPaySuccess del)
    {
        onPaySuccess += del;
    }

    public static void RemoveOnPaySuccessDelegate(OnPaySuccess del)
    {
        onPaySuccess -= del;
    }

    static void NotifyOnPaySuccess(string id)
    {
        if (onPaySuccess != null)
        {
            onPaySuccess(id);
        }
    }


	public static void RecvPurchase(string itemName)
	{
		// An unknown name throws KeyNotFoundException; the branches below then key off item.id.
		ItemInfo item = ItemList [itemName];

        if (item.id == RegisterGame)
        {
            PlayerPrefs.SetInt(itemName, 1);
            NotifyOnPaySuccess(itemName);
        }
        else if (item.id == "PayPoints")
		{
			// Pay points are added to the in-memory total and force-saved, then PlayerPrefs.Save
			// runs.
			Profile.PlayerPayPoints += item.num;
			Profile.ForceSavePayPoint(Profile.PlayerPayPoints); 
            PlayerPrefs.Save();
            GUIResource.GetIt().Refresh();
		}
        else if (item.id == "AD")
        {
            Profile.BoughtAD = true;
        }

		else
		{
			// Other ids keep a running count in PlayerPrefs; an absent key reads as 0, so the
			// first purchase stores item.num.
			int numOfItem = PlayerPrefs.GetInt(item.id);
			numOfItem +=  item.num;
			PlayerPrefs.SetInt(item.id, numOfItem);
		}


		// Every branch ends by logging the purchase to analytics and forcing the queue to submit.
		GA.API.Business.NewEvent("PAY_GOOGLE_INAPP_"+itemName, item.type.ToString(),item.priceCash);
		GA_Queue.ForceSubmit();
	}
}

/*
 * Bridges in-game purchases to SMS payment and receives the native payment callbacks. PayBySms
 * queues the item and, once an instance exists, pings the Photon server, shows an in-progress
 * popup and calls InnerPayBySms one second later. InnerPayBySms dequeues one item and, if the ping
 * has finished, calls the native SmsPay with the item's 1-based position in PayPointItem.ItemList
 * and its cash price. Requests made before Awake wait in the static queue and are replayed there.
 * egameFeeSucceed maps the same 1-based position back to an item and records the purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValmeviaSDK.SMS;
using ValmeviaSDK;

public class eGameNetBehaviour : MonoBehaviour 
{
	static eGameNetBehaviour instance;
	static Queue<ItemInfo> payRequests = new Queue<ItemInfo>();
	
	void Awake()
	{

		instance = this;

		// The queue is copied and then cleared, because PayBySms enqueues each item again.
		// Enumerating the queue itself while it grows would throw.
		ItemInfo[] pending = payRequests.ToArray();
		payRequests.Clear();
		foreach(ItemInfo item in pending)
		{
			PayBySms(item);
		}
	}
	
    public void egameFeeSucceed(string _index)
	{
		// int.Parse throws FormatException on a non-numeric index. Index 1 is the first ItemList
		// entry; an index beyond the count matches nothing and grants nothing.
		int index = int.Parse(_index);
		
		int _it = 0;
		foreach(var kvp in PayPointItem.ItemList)
		{
			_it ++;
			
			if(_it == index)
			{
				PayPointItem.RecvPurchase(kvp.Value.name);
				break;
			}
		}
	} 
  
    public void egameFeeCancel()
	{
	}  

    public void egameFeeFailed()
	{
	}
	
	// SMS
	Ping p;
	public static void PayBySms(ItemInfo item)
	{
		payRequests.Enqueue(item);		
		if(instance != null)
		{
	        // Any earlier ping is destroyed so that each request checks a fresh one.
	        if(instance.p != null)
			{
				instance.p.DestroyPing();
				instance.p = null;
			}				
			instance.p = new Ping(PhotonNetwork.PhotonServerSettings.ServerAddress);
			// Each call schedules its own InnerPayBySms, and each of those dequeues the oldest
			// waiting item.
			instance.Invoke("InnerPayBySms", 1.0f);

			GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_ONE_BTN);
	        GUIPopup.GetIt().fail.SetConfirmMsg("进行中...");
	        GUIPopup.GetIt().fail.SetConfirmDelegate(string.Empty, null, string.Empty, null, StringTable.Buttonok, null);
		}		
	}
	
	void InnerPayBySms()
	{
		ItemInfo item = payRequests.Dequeue();
		
		Debug.Log(p.isDone + " : " + p.time);
        // Proceeds only when the ping has finished with a non-negative time. Otherwise a
        // network-error popup is shown, and the dequeued item is not put back.
        if(p.isDone && p.time >= 0)
		{
			int _it = 0;
			foreach(var kvp in PayPointItem.ItemList)
			{
				_it ++;
				
				if(kvp.Value.name == item.name)
				{			
					// Counted the same way as in egameFeeSucceed, so both depend on ItemList
					// keeping the same order.
					AndroidCommonPlugin.NativeActivity.Call("SmsPay", _it.ToString(), kvp.Value.priceCash.ToString());				
					break;
				}
			}
				
			GUIPopup.GetIt().fail.DelayDeactive(0);
		}
        else
        {

            GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_ONE_BTN);
            GUIPopup.GetIt().fail.SetConfirmMsg("网络异常，请检查网络");
            GUIPopup.GetIt().fail.SetConfirmDelegate(string.Empty, null, string.Empty, null, StringTable.Buttonok, null);
        }
	}

    /// <summary>
    /// Asks for confirmation before exiting and closes any open success or failure popup.
    /// </summary>
    public void OnBackSpaceDeal()
    {
        GUIPopup.GetIt().ConfirmPanel.Popup(MessageBoxType.MB_TWO_BTN);
        GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg("要结束游戏吗？");
        GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate(StringTable.confirmYes, Exit, StringTable.confirmNo, null, null, null);
        GUIPopup.GetIt().success.DelayDeactive(0);
        GUIPopup.GetIt().fail.DelayDeactive(0);
    }

    /// <summary>
    /// Exits only on a tap.
    /// </summary>
    void Exit(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
			AndroidCommonPlugin.Exit();
        }
    }
}

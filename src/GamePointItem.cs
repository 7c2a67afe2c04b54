/*
 * One row of the exchange list, trading pay points for game points. Initialize maps a PriceTier to
 * a cost and a point amount and shows them. A tap opens a two-button confirm popup, and its
 * confirm button runs Purchase. Purchase deducts the cost if the balance covers it; otherwise it
 * offers the recharge screen.
 */
using UnityEngine;

public class GamePointItem : MonoBehaviour {
    public exSpriteFont ItemName = null;
    public exSpriteFont ItemPrice = null;
	public UIButton purchaseBtn  = null;
    
    /// <summary>
    /// price is charged in pay points and point_num is credited in game points; both come from the
    /// tier in Initialize.
    /// </summary>
    private PriceTier tier;
    private int price = 0;
    private int point_num = 0;

    /// <summary>
    /// Rebound on every enable, so the button keeps pointing at PurchasePoint whenever the row is
    /// shown again.
    /// </summary>
    void OnEnable() {
        purchaseBtn.SetInputDelegate(PurchasePoint);
	}

    /// <summary>
    /// For example, EM_PRICE_TIER_3 sets price 30 and point_num 3500, so the row shows "3500" and
    /// "30". An unlisted tier hits default and keeps whatever price and point_num already held,
    /// which is 0 and 0 on a fresh component.
    /// </summary>
    public void Initialize(PriceTier t) {
        tier = t;
        switch(tier) {
            case PriceTier.EM_PRICE_TIER_1:
            {
                price = 10;
                point_num = 1000;
            }break;
            case PriceTier.EM_PRICE_TIER_2:
            {
                price = 20;
                point_num = 2200;
            }break;
            case PriceTier.EM_PRICE_TIER_3:
            {
                price = 30;
                point_num = 3500;
            }break;
            case PriceTier.EM_PRICE_TIER_4:
            {
                price = 50;
                point_num = 6000;
            }break;
            case PriceTier.EM_PRICE_TIER_5:
            {
                price = 100;
                point_num = 15000;
            }break;
            case PriceTier.EM_PRICE_TIER_6:
            {
                price = 200;
                point_num = 32000;
            }break;
            case PriceTier.EM_PRICE_TIER_7:
            {
                price = 500;
                point_num = 100000;
            }break;
            case PriceTier.EM_PRICE_TIER_8:
            {
                price = 1000;
                point_num = 200000;
            }break;
            default:break;
        }
        ItemName.text = point_num.ToString();
        ItemPrice.text = price.ToString();
    }
    
    /// <summary>
    /// The lock is taken and released within this call, so it guards only the popup setup; the
    /// exchange itself happens later in Purchase.
    /// </summary>
    private void PurchasePoint(ref POINTER_INFO ptr) {
        if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		if(UIInputManager.GetIt().GetLock())
			return;

        UIInputManager.GetIt().Lock("TapPurchasePoint");
        GUIPopup.GetIt().ConfirmPanel.Popup(MessageBoxType.MB_TWO_BTN);
        // ItemName.text holds the point amount as text, which is what the message shows.
        GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg(StringTable.ConfirmPurchaseOil(price, ItemName.text));
        GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate(StringTable.confirmYes, Purchase, StringTable.confirmNo, null, null, null);
        UIInputManager.GetIt().UnLock("TapPurchasePoint");
    }

    private void Purchase(ref POINTER_INFO ptr) {
        if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		if(UIInputManager.GetIt().GetLock())
			return;
		
        UIInputManager.GetIt().Lock("PurchasePoint");
        Debug.LogWarning("PlayerPayPoints" + Profile.PlayerPayPoints + "Price" + price);
        // Equal balance is enough. For example, 25 pay points at price 20 leave 5 pay points and
        // add 2200 game points. With 15 pay points the fail popup appears and no balance changes.
        if(Profile.PlayerPayPoints >= price) {
            GUIPopup.GetIt().success.Popup(MessageBoxType.MB_ONE_BTN);
            Profile.SetPlayerPayPoints(Profile.PlayerPayPoints - price);
            Profile.SetPlayerGamePoints(Profile.ProfileGamePoints + point_num);
            // Refreshes the resource display after both balances change, so it shows the new
            // totals.
            GUIResource.GetIt().Refresh();
            GUIPopup.GetIt().success.SetConfirmMsg(StringTable.SuccessExchangeOil(point_num));
            GUIPopup.GetIt().success.SetConfirmDelegate(null, null, null, null, StringTable.buttonok, null);
        } else {
            GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_TWO_BTN);
            GUIPopup.GetIt().fail.SetConfirmMsg(StringTable.failexchangeoil);
            // The fail popup's left button opens the recharge UI directly.
            GUIPopup.GetIt().fail.SetConfirmDelegate(StringTable.buttonRecharge, GUIRechargeStore.GetIt().ActiveRechargeUI, StringTable.buttonclose, null, null, null);
        }
        UIInputManager.GetIt().UnLock("PurchasePoint");
    }
}

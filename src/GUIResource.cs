/*
 * Shows the gold count from Profile.PlayerPayPoints and the oil count from
 * Profile.ProfileGamePoints. It refreshes them on Start, on enable and whenever another screen
 * calls Refresh, and sends its optional buttons to the store's recharge and exchange pages.
 */
using UnityEngine;

public class GUIResource: MonoBehaviour
{
	private static GUIResource sm_inst;
 	public exSpriteFont GoldPointNum;
 	public exSpriteFont OilPointNum;
 	public UIButton rechargeGold;
    public UIButton rechargeOil;
 
	// Use this for initialization
	void Start () {
		sm_inst = this;

		Refresh();
		// Either button may be left unassigned, and then no handler is added for it.
		if(rechargeGold!=null){
			rechargeGold.AddInputDelegate(GotoRecharge);
		}
		if(rechargeOil!=null){
			rechargeOil.AddInputDelegate(GotoExchange);
		}
	}
	public static GUIResource GetIt()
	{
		return sm_inst;
	}
	public void Refresh()
	{
		GoldPointNum.text = Profile.PlayerPayPoints.ToString();
		OilPointNum.text = Profile.ProfileGamePoints.ToString(); 
	}
	void OnEnable()
	{
		Refresh();
	}
	private void GotoRecharge(ref POINTER_INFO ptr)
	{
		// Reacts on tap rather than release, and only after the tutorial flag is set and while at
		// least one unit survives. The in-game panels are hidden before the store page opens.
		if(ptr.evt==POINTER_INFO.INPUT_EVENT.TAP && Profile.isTutorialOnce() && DeployManager.SurviveUnitCount > 0 )
		{
			InGameUI.GetIt().HidePanelsForStore();
			GUIStore.GetIt().EnterRecharge(ref ptr);
		}
	}
		private void GotoExchange(ref POINTER_INFO ptr)
	{
		if(ptr.evt==POINTER_INFO.INPUT_EVENT.TAP && Profile.isTutorialOnce() && DeployManager.SurviveUnitCount > 0 )
		{
			InGameUI.GetIt().HidePanelsForStore();
			GUIStore.GetIt().EnterExchange(ref ptr);
		}
	}
}

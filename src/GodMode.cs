/*
 * A debug panel drawn with immediate-mode GUI that changes player profile values using one text
 * field. When enabled, a double click of the left mouse button sets showUI, and OnGUI then draws a
 * row of buttons. Depending on the button, they parse the field as an integer to set currency
 * values, unlock campaigns, mark the full version, call an Android activity method or report a
 * purchase. Any exception inside the panel, such as a failed parse, is swallowed.
 */
using System;
using UnityEngine;

public class GodMode : MonoBehaviour
{
	/// <summary>
	/// Maximum button width in GUI pixels, used by every button in the row.
	/// </summary>
	public const float rectSize = 100;

	private bool showUI = false;

	/// <summary> 開啟按鈕自動true:開啟開關,false:可直接開啟工具. </summary>
    public bool enableGodFinger = true;

    // 取得滑鼠點擊的時間
	private float lastClickTime = 0f;
	
	//兩次按鈕的間隔.
	private const float clickInterval = 0.2f;
    
    /// <summary>
    /// Shared text input: the numeric buttons parse it, and OnBoughtItem passes it as the item id.
    /// </summary>
    private string value1 = string.Empty;

	void Awake ()
	{
		// The inspector value is overwritten here, so the check below always destroys this
		// component as it stands.
		this.enableGodFinger = false;
		this.showUI = true;
		if(enableGodFinger == false)
		{
			Destroy(this);
		}
    }
		
	void Update ()
	{
		if(Input.GetMouseButtonDown(0))
		{
			// realtimeSinceStartup ignores timeScale. Presses at 3.00 s and 3.15 s differ by 0.15
			// ≤ 0.2, so the panel is shown.
			if(Time.realtimeSinceStartup - lastClickTime <= clickInterval)
			{
				this.showUI = true;
			}
			// Updated on every press, so each click is timed against the one just before it.
			lastClickTime = Time.realtimeSinceStartup;
        }
    } 
    #region UI設定
    void OnGUI()
    {
        if (this.enableGodFinger)
        {
            if (this.showUI)
            {
                // This catches a FormatException or OverflowException from int.Parse, along with
                // anything thrown by the button actions.
                try
                {
                    value1 = GUILayout.TextField(value1);

                    GUILayout.BeginHorizontal();

                    //SetGold
                    if (GUILayout.Button("SetGold", GUILayout.MaxWidth(rectSize), GUILayout.MaxHeight(40)))
                    {
                        // The value is saved first through ForceSavePayPoint, then assigned to the
                        // in-memory property.
                        Profile.ForceSavePayPoint(int.Parse(this.value1));
                        Profile.PlayerPayPoints = int.Parse(this.value1);
                    }

                    GUILayout.Space(5);
                    
                    //SetOil
                    if (GUILayout.Button("SetOil", GUILayout.MaxWidth(rectSize), GUILayout.MaxHeight(40)))
                    {
                        // The order here is the reverse of SetGold: the value is assigned first,
                        // then SaveProfile persists it.
                        Profile.ProfileGamePoints = int.Parse(this.value1);
                        Profile.SaveProfile();
                    }

                    GUILayout.Space(5);

                    // SkipTutorial
                    if (GUILayout.Button("SkipTutorial", GUILayout.MaxWidth(rectSize), GUILayout.MaxHeight(40)))
                    {
                        Profile.TutorialOnce();
                    }
                    GUILayout.Space(5);

                    // RegisterGame
                    if (GUILayout.Button("RegisterGame", GUILayout.MaxWidth(rectSize), GUILayout.MaxHeight(40)))
                    {
                        Profile.MarkFullVersion();
                    }
                    GUILayout.Space(5);

                    // UnlockAllCampaign
                    if (GUILayout.Button("UnlockAllCampaign", GUILayout.MaxWidth(rectSize), GUILayout.MaxHeight(40)))
                    {
                        // Unlocks the campaigns at indices 0 through 9 for the player's current
                        // nation.
                        for (int i = 0; i < 10; i++)
                        {
                            int campaignId = CampaignInfo.GetCampaignId(Profile.GetNation(), i);
                            Profile.SetCampaignLock(campaignId, false);
                        }
                    }
                    GUILayout.Space(5);

                    // Chargr
					if (GUILayout.Button("Charge", GUILayout.MaxWidth(rectSize), GUILayout.MaxHeight(40)))
                    {
						// Gets the current Unity activity over JNI and calls its Java method
						// ChargeTest.
						AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
						AndroidJavaObject javaObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
						javaObject.Call("ChargeTest");
                    }
                    GUILayout.Space(5);

                    // OnBoughtItem
                    if (GUILayout.Button("OnBoughtItem", GUILayout.MaxWidth(rectSize), GUILayout.MaxHeight(40)))
                    {
                        // The text field is sent as the bought item id, with an empty second
                        // argument.
                        GoogleInApp.OnBoughtItem(this.value1, string.Empty);
                    }
                    GUILayout.Space(5);
                    
                    GUILayout.EndHorizontal();
                }
                catch (Exception)
                {
                }
            }
        }
    }
    #endregion
}

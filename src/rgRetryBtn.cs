/*
 * On click, loads the Loading scene, passes the retry scene to the LevelLoader object through
 * AddLoadingLevel, and disables the button against repeat clicks.
 */
using UnityEngine;

[AddComponentMenu("RegionSDK/GUI/rgRetryBtn")]
public class rgRetryBtn : MonoBehaviour 
{

    /// <summary>
    /// ezBtn为点击按钮（游戏再次开始按钮），使用非递归查找方式
    /// </summary>
    private UIButton					ezBtn;
	
	private void ButtonAction()
    {
        Application.LoadLevel("Loading");       
        GameObject loaderObj = GameObject.Find("LevelLoader");
        loaderObj.SendMessage("AddLoadingLevel", rgGameRunTimeData.CurrentRetryScene);
        ezBtn = GetComponent<UIButton>();
        if (ezBtn)
        {
            ezBtn.controlIsEnabled = false;
        }
	}
}

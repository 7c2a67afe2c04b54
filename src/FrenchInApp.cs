/*
 * Holds inspector references for a dialog with large and small buttons, labels, a number field,
 * message text and a loading sprite, plus a static instance field. Awake destroys its own
 * GameObject as soon as it loads, so no other member is touched here.
 */
using UnityEngine;

public class FrenchInApp : MonoBehaviour {

	
	private const string SaveKey = "CurInAppKey";
	private const string CallBackParamKey = "CallBackParam";
	static public FrenchInApp instance = null;
	
	/// <summary>
	/// The Header text appears above LeftBtn in the Unity inspector.
	/// </summary>
	[Header("customize button count in prefab directly, do not add or remove button.")]
	public UIButton		LeftBtn;
	public UIButton		MiddleBtn;
	public UIButton		RightBtn;
	
	public exSpriteFont LeftText;
	public exSpriteFont MiddleText;
	public exSpriteFont RightText;
	
	public UIButton		smallLeftBtn;
	public UIButton		smallRightBtn;
	
	public exSpriteFont smallLeftText;
	public exSpriteFont smallRightText;
	
	public UITextField	numInput;

	public exSpriteBorder	window;
	public SpriteText		msg;
	
	public GameObject	loadingBG;
	public exSprite		loading;

	public delegate void CallBackNoParam();
	CallBackNoParam lDel, rDel, mDel, slDel, srDel;
	
	public UIButton		cgv;
	public UIButton		code;
	
	private	Pxsmsunlock_handler		handler;
	private	Pxsmsunlock_params		param;
	
	void Awake () {
		Destroy(this.gameObject);
	}
	
}

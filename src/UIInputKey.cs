/*
 * Per-object input gate. With the static filter mode off, every key lets input through; with it
 * on, only keys set by EnableInput(true) do, and OnEnable resets that.
 */
using UnityEngine;

public class UIInputKey : MonoBehaviour {
	private static bool IsFilterMode = false;
	bool IsInput;
	private string uni_key;
	public static void EnableFilterMode(bool flag)
	{
		IsFilterMode = flag;
	}

	public bool EnableInput()
	{
		if(!IsFilterMode)
		{
			return true;
		}
		if(IsInput)
		{
			return true;
		}
		return false;
	}

	public void EnableInput(bool flag)
	{
		IsInput = flag;
	}

	public static bool GetFilterMode()
	{
		return IsFilterMode;
	}

	void OnEnable()
	{
		IsInput = false;
	}
}

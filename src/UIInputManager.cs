/*
 * Global UI input lock kept as a list of holder IDs. Lock adds an ID and locks UIManager input,
 * UnLock removes one and unlocks, and GetLock reports whether any ID is held. The Mutex variants
 * only touch the list.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIInputManager : MonoBehaviour {
	private static UIInputManager sm_mgr;
	private string uni_key;
	[SerializeField]
	List<string> InputIDs = new List<string>();
	void Start()
	{
		sm_mgr = this;
	}
	public static UIInputManager GetIt()
	{
		return sm_mgr;
	}
	public void Lock(string id)
	{
		InputIDs.Insert(0,id);
		UIManager.instance.LockInput();
	}
	public void UnLock(string id)
	{
		// An empty or mismatched unlock logs an error and pauses the editor, but still unlocks
		// UIManager and goes on.
		if(InputIDs.Count==0)
		{
			Debug.LogError("UI input hasn't locked before");
			Debug.Break();
		}
		if(!InputIDs.Contains(id))
		{
			Debug.LogError("UI input lock doesn't match = "+ id);
			Debug.Break();
		}
		UIManager.instance.UnlockInput();
		InputIDs.Remove(id);
	}
	public void MutexLock(string id)
	{
		InputIDs.Insert(0,id);
	}
	public void MutexUnLock(string id)
	{
		InputIDs.Remove(id);
	}
	public bool IsMutexUnLock(string id)
	{
		return InputIDs.Contains(id);
	}
	public void ForceUnLock()
	{
		InputIDs.Clear();
		UIManager.instance.UnlockInput();
	}
	public bool GetLock()
	{
		return (InputIDs.Count != 0);
	}
}

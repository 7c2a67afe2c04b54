/*
 * Releases the UpgradeLight lock in UIInputManager when UpgradeComplete is called.
 */
using UnityEngine;

public class TechUpgradeAnim : MonoBehaviour {
	public TechUpdate root;
	void UpgradeComplete()
	{
		UIInputManager.GetIt().UnLock("UpgradeLight");
	}
}

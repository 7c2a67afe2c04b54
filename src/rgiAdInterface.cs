/*
 * Starts the native ad banner through an iOS plugin call when the component starts, releases it
 * when destroyed, and logs messages passed to iAdLog.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class rgiAdInterface : MonoBehaviour {

#region iOS iAD call
	[DllImport("__Internal")]
	private static extern void _StartiAd();
	
	[DllImport("__Internal")]
	private static extern void _ReleaseiAd();

#endregion
	
	// Use this for initialization
	void Start () {
	
       Debug.LogWarning("Unity iad start");
	   _StartiAd();
	
	}

    void iAdLog(string msg)
    {
        Debug.LogWarning("iAd Log: " + msg);
    }
	
	void OnDestroy()
	{
		_ReleaseiAd();
	}
}

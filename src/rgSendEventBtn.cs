/*
 * On click, sends the message named in Msg to target_obj with SendMessage; Start and Update do
 * nothing.
 */
using UnityEngine;

[AddComponentMenu("RegionSDK/GUI/rgSendEventBtn")]
public class rgSendEventBtn : MonoBehaviour 
{
    public GameObject         target_obj = null;
    public string           Msg = string.Empty;

    public virtual void Start()
    { 
    }

	void Update()
    {
		
	}
	
	void ButtonAction()
    {
        
        target_obj.SendMessage(Msg);
	}
}

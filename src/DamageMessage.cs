/*
 * Damage text that shows a string through its renderer and destroys its own object lifeTime
 * seconds after Start.
 */
using UnityEngine;
using EasyMotion2D;

public class DamageMessage : MonoBehaviour {
    
	public BitmapFontTextRenderer text;
	public float lifeTime = 1;
	
	
	public void Start() {
		Invoke("DestroySelf",lifeTime);
	}
	
	public void DestroySelf() {
		Destroy(gameObject);
	}

	public void SetText(string text) {
		this.text.text = text;
	}
}

/*
 * Picks the background clip that matches the player's nation in Profile and plays it on this
 * object's AudioSource at start. Any other nation plays whatever clip the source already holds.
 */
using UnityEngine;

public class BGMSelect : MonoBehaviour {
	public AudioClip AliBGM;
	public AudioClip GerBGM;
	public AudioClip SovBGM;
	// Use this for initialization
	void Start () {
		NationID nid = Profile.GetNation();
		AudioSource bgmSource = this.GetComponent<AudioSource>();
		if(nid == NationID.EM_ALI)
		{
			bgmSource.clip = AliBGM;
		}else
		if(nid == NationID.EM_GER)
		{
			bgmSource.clip = GerBGM;
		}else
		if(nid == NationID.EM_SUV)
		{
			bgmSource.clip = SovBGM;
		}
		bgmSource.Play();
	}
	
	// Update is called once per frame
	void Update () {
	}
}

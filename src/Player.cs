/*
 * Passes an animation name to the spanim player of the assigned character sprite.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
	public exSprite character;

	private void PlaySpriteAnim(string _name)
	{
		this.character.spanim.Play(_name);
	}
}

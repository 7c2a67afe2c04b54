/*
 * Returns this score popup to the Objects pool instead of destroying it.
 */
using UnityEngine;

public class ScoreEffect : MonoBehaviour
{
	public exSpriteFont ScoreValue;

	void DestroySelf ()
	{
		PoolManager.Pools["Objects"].Despawn(transform);
	}
}

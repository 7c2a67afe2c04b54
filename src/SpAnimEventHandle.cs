/*
 * Makes the assigned particle emitter emit when ShowEffect runs.
 */
using UnityEngine;

public class SpAnimEventHandle : MonoBehaviour
{
	public ParticleEmitter fx;

	private void ShowEffect()
	{
		this.fx.Emit();
	}
}

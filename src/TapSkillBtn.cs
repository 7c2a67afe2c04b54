/*
 * Holds a button assigned in the inspector and adds no behaviour of its own.
 */
using UnityEngine;

public class TapSkillBtn : MonoBehaviour
{
	public UIButton TapBtn;
}

/*
 * Plays an animated terrain effect chosen by AnimTerrianType. LoadAnim looks up the type's clip
 * name in a static table and caches the components on first use. It then replaces every clip with
 * the loaded clip under "Anim", plays it and records the type. A type missing from the table
 * changes nothing.
 */
using UnityEngine;
using EasyMotion2D;
using System.Collections.Generic;
using LitJson;

public class TerrianAnim : MonoBehaviour {

    private SpriteAnimation anim;
    private SpriteRenderer animRenderer;
    public AnimTerrianType type;

    [System.Serializable]
    public class AnimTerrianInfo {
        public string name;
        public int layer;
        public AnimTerrianType type;
        public Vector3 pos;

        public AnimTerrianInfo() {

        }

        public AnimTerrianInfo(string str, int z) {
            name = str;
            layer = z;
        }
    }

    /// <summary>
    /// Only FIRE and FIRESMOKE are listed; the layer value is not read in this class.
    /// </summary>
    private static Dictionary<AnimTerrianType, AnimTerrianInfo> AnimList = new Dictionary<AnimTerrianType, AnimTerrianInfo>() { { AnimTerrianType.FIRE, new AnimTerrianInfo("Fire_1", 0) }, { AnimTerrianType.FIRESMOKE, new AnimTerrianInfo("Fire_Smoke", 0) } };
	void Start () {
	
	}
	
    public void LoadAnim(AnimTerrianType _type) {
        if (!AnimList.ContainsKey(_type))
            return;

        if (anim == null)
            anim = GetComponent<SpriteAnimation>();
        if (animRenderer == null)
            animRenderer = GetComponent<SpriteRenderer>();

        anim.Clear();

        SpriteAnimationClip clip = (SpriteAnimationClip)Resources.Load(AnimList[_type].name);
        anim.AddClip(clip, "Anim");
        anim.clip = clip;
        anim.Play("Anim");
        type = _type;
    }
}

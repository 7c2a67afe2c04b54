/*
 * Edit-mode holder for a map area's type and point data, with two child sprites that are created
 * on demand. SetIcon and SetNation each create their child on the first call and reuse it
 * afterwards. Each then sets the child's texture GUID and material, and sizes it from the given
 * texture.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EditorAreaObject : MonoBehaviour{

    public StrongPointType AreaType;
    public HexArea EditArea;
    public HexAirPort EditAir;
    public HexDeployPoint EditDeploy;
    public HexBasePoint EditBase;
    public exSprite sprite;
    public exSprite Architecture;

    void Awake() {
    }

    public void SetIcon(string guid, Texture2D tex, Material mat) {
        if (Architecture == null) {
            GameObject go = new GameObject("Architecture");
            go.transform.parent = transform;
            // The icon sits at local z -1 and the flag at -2; the flag is also shifted 50 units
            // left and down.
            go.transform.localPosition = new Vector3(-0f, -0f, -1);
            Architecture = go.AddComponent<exSprite>();
        }
        Architecture.textureGUID = guid;
        Architecture.gameObject.renderer.material = mat;
        Architecture.width = tex.width;
        Architecture.height = tex.height;
    }

    public void SetNation(string guid, Texture2D tex, Material mat) {
        if (sprite == null) {
            GameObject go = new GameObject("NationFlag");
            go.transform.parent = transform;
            go.transform.localPosition = new Vector3(-50f, -50f, -2);
            sprite = go.AddComponent<exSprite>();
        }
        sprite.textureGUID = guid;
        sprite.gameObject.renderer.material = mat;
        sprite.width = tex.width;
        sprite.height = tex.height;
    }

}

/*
 * Terrian subclass for edit-time map tiles that caches its exSprite lookup and sets the sprite
 * texture to repeat.
 */
using UnityEngine;

public class Map : Terrian {
    private exSprite sprite;
    public TerrianType type;


    public exSprite Sprite {
        get {
            if (sprite == null)
            { sprite = GetComponent<exSprite>(); }
            return sprite;
        }
    }

    private void Awake() {
        // Destroy is deferred, so the wrap mode below is still set in play mode.
        if (Application.isPlaying)
            Destroy(this);

        Sprite.gameObject.renderer.material.mainTexture.wrapMode = TextureWrapMode.Repeat;
    }
}

/*
 * Drifts a sea sprite around its origin with iTween. Start sizes and tiles the sprite, then starts
 * a loop: GeneratorNewWave moves to a random point, and its completion calls RemoveToZero to
 * return to the origin, which in turn calls GeneratorNewWave.
 */
using UnityEngine;
using System.Collections;
using EasyMotion2D;

/// <summary>
/// 海水波动类
/// </summary>
public class Wave : MonoBehaviour {
    public float TileMapWidth;
    public float TileMapHeight;
    public int Tile;


    private static int instance;

    void Start() {
        exSprite sprite = base.gameObject.GetComponent<exSprite>();
        //刷新按比例大小
        sprite.width = TileMapWidth * 2;
        sprite.height = TileMapHeight * 2;
        //设质素材延展比例
        sprite.renderer.material.mainTextureScale = new Vector2((TileMapWidth * 2) / Tile, (TileMapHeight * 2) / Tile);

        instance++;

        GeneratorNewWave();
    }

    Vector3 RandomMoveTo() {
        // On the first call from Start, each instance has just bumped the shared counter, so waves
        // started in the same frame get different seeds.
        Random.seed = Time.frameCount + instance;
        float x = Random.RandomRange(TileMapWidth * 1.5f, TileMapWidth * 2) - TileMapWidth;
        float y = Random.RandomRange(TileMapHeight * 1.5f, TileMapHeight * 2) - TileMapHeight;
        // The offsets are -1, 0 or 1, because integer Range excludes its maximum. For example,
        // with width 400, x is in [200,400], so the final X is between -200 and -100, exactly 0,
        // or between 100 and 200.
        int offsetX = Random.RandomRange(-1, 2);
        int offsetY = Random.RandomRange(-1, 2);

        return new Vector3(x * offsetX * 0.5f, y * offsetY * 0.5f, base.gameObject.transform.position.z);
    }

    void GeneratorNewWave() {
        Vector3 v = RandomMoveTo();
        Hashtable hash = new Hashtable();

        hash.Add("islocal", false);
        hash.Add("position", v);
        hash.Add("easetype", iTween.EaseType.easeInOutQuad);
        hash.Add("speed", 30f);
        hash.Add("oncomplete", "RemoveToZero");
        hash.Add("oncompletetarget", base.gameObject);

        iTween.MoveTo(base.gameObject, hash);
    }

    void RemoveToZero() {
        Vector3 v = new Vector3(0, 0, base.gameObject.transform.position.z);

        Hashtable hash = new Hashtable();
        hash.Add("islocal", false);
        hash.Add("position", v);
        hash.Add("easetype", iTween.EaseType.easeInOutQuad);
        hash.Add("speed", 30f);
        hash.Add("oncomplete", "GeneratorNewWave");
        hash.Add("oncompletetarget", base.gameObject);

        iTween.MoveTo(base.gameObject, hash);
    } 

}

/*
 * Terrain base component with index, layer and z fields. Its private helpers set the local z to
 * minus the sum of TerrianLayer.MapAsset and TerrianZ.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Terrian : MonoBehaviour {

    public int TerrianIndex;
    public int TerrainLayer;
    public int TerrianZ;
    public float scale = 1;

    private void InitTerrianLayer() {
        TerrianZ = 100;
        float z = ((int)TerrianLayer.MapAsset + TerrianZ) * -1;
        transform.localPosition = new Vector3(0, 0, z);
    }


    /// <summary>
    /// 克隆地层
    /// </summary>
    private void CloneTerrianLayer(int z) {
        // z is clamped so it is at least the MapAsset value before it is stored.
        z = Mathf.Max((int)TerrianLayer.MapAsset, z);
        TerrianZ = z;
        float height = ((int)TerrianLayer.MapAsset + TerrianZ) * -1;
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, height);
    }

}

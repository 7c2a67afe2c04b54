/*
 * Edit-time component with helpers that rebuild a map object from a saved MapInfo asset and mesh.
 * Start removes the component in play mode. In play mode, Revert assigns the saved mesh directly.
 * In edit mode, it recreates one exSprite child with a Map component for each SubMapInfo. Both
 * paths then copy the materials and the merge flag from the asset.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class CombineMesh : MonoBehaviour {
    private MeshFilter m_meshFilter;
    private Mesh m_mesh;
    public bool m_mergeSubMesh;



    void Start() {
        if (Application.isPlaying)
            Destroy(this);
    }

    public static void Revert(string scriptObjPath, string meshPath) {
        MapInfo mapInfo = Resources.Load(scriptObjPath, typeof(MapInfo)) as MapInfo;
        // The object name is the last path segment with Define.Suffix removed; for example,
        // "SavedMap/Level1.asset" gives "Level1".
        string goName = scriptObjPath.Substring(scriptObjPath.LastIndexOf("/")+1).Replace(Define.Suffix, string.Empty);
        Mesh mesh = Resources.Load(meshPath, typeof(Mesh)) as Mesh;
        Revert(mapInfo, mesh, goName);
    }

    /// <summary>
    /// 还原
    /// </summary>
    public static void Revert(MapInfo map, Mesh mesh, string goName) {
        GameObject goMapMesh = new GameObject(goName + "(Revert)", new System.Type[] { typeof(MeshFilter), typeof(MeshRenderer) });
        CombineMesh cm = goMapMesh.AddComponent<CombineMesh>();

        if (Application.isPlaying) {
            goMapMesh.GetComponent<MeshFilter>().sharedMesh = mesh;
            goMapMesh.transform.position = new Vector3(0, 0, 900);
            goMapMesh.layer = LayerMask.NameToLayer("MiniMap");
        } else {
            int subCount = map.Infos.Length;
            for (int i = 0; i < subCount; i++) {
                SubMapInfo node = map.Infos[i];
                GameObject goSub = new GameObject("exSprite");
                exSprite sp = goSub.AddComponent<exSprite>();
                goSub.AddComponent<Map>();
                goSub.transform.parent = goMapMesh.transform;
                goSub.transform.localPosition = node.localPosition;

                sp.textureGUID = node.TexGUID;
            }
        }


        // There is one material for each SubMapInfo entry, in entry order.
        cm.renderer.sharedMaterials = map.Mats;
        cm.m_mergeSubMesh = map.MeshMerged;
    }
}

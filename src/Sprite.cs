/*
 * Edit-mode component that builds a textured quad sized to its material's main texture, at one
 * unit per texel. Start runs its work once per instance, guarded by m_started: it gives the
 * MeshFilter a new mesh, then fills in four corner vertices, UVs and two triangles. OnDestroy
 * destroys that mesh.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class Sprite : MonoBehaviour {

    private MeshFilter m_meshFilter;
    private Mesh m_mesh;
    private bool m_started;


    void Start() {
        if (m_started)
            return;

        m_started = true;
        Init(); 
        UpdateMesh();
    }

    private void Init() {
        m_meshFilter = GetComponent<MeshFilter>();
        m_meshFilter.sharedMesh = new Mesh();
        m_mesh = m_meshFilter.sharedMesh;
    }

    private void UpdateMesh() {
        Vector3[] vertices = new Vector3[4];
        Vector2[] uvs = new Vector2[4];
        // Triangles 0-3-1 and 3-2-1 split the quad along the diagonal from top-right to
        // bottom-left.
        int[] triangles = new int[]{ 0, 3, 1, 3, 2, 1};

        float texWidth = renderer.sharedMaterial.mainTexture.width;
        float texHeight = renderer.sharedMaterial.mainTexture.height;

        // For a 64x32 texture the corners run from (-32,16) to (32,-16), centered on the object.
        vertices[0] = new Vector3(-texWidth / 2, texHeight / 2);
        vertices[1] = new Vector3(-texWidth / 2, -texHeight / 2);
        vertices[2] = new Vector3(texWidth / 2, -texHeight / 2);
        vertices[3] = new Vector3(texWidth / 2, texHeight / 2);

        uvs[0] = Vector2.up;
        uvs[1] = Vector2.zero;
        uvs[2] = Vector2.right;
        uvs[3] = Vector2.one;

        m_mesh.vertices = vertices;
        m_mesh.uv = uvs;
        m_mesh.triangles = triangles;

        m_mesh.Optimize();
    }

    void OnDestroy() {
        if (m_mesh != null)
            DestroyImmediate(m_mesh);
    }
}

/*
 * Serializable map data. SubMapInfo stores one piece's material, local position and texture GUID,
 * all set together by Init. MapInfo is a ScriptableObject asset that holds these entries and a
 * mesh-merge flag. CombineMesh.Revert reads these assets to rebuild map objects.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SubMapInfo {
    [SerializeField]
    private Material m_mat;
    [SerializeField]
    private string m_strTexGUID;
    [SerializeField]
    private Vector3 m_localPos;

    public Material Mat {
        get { return m_mat; }
    }
    public string TexGUID {
        get { return m_strTexGUID; }
    }
    public Vector3 localPosition {
        get { return m_localPos; }
    }

    public void Init(Material mat, Vector3 localPos, string texGUID) {
        m_mat = mat;
        m_localPos = localPos;
        m_strTexGUID = texGUID;
    }
}

public class MapInfo : ScriptableObject {
    [SerializeField]
    private SubMapInfo[] m_szInfos;
    [SerializeField]
    private bool m_bMeshMerged;

    public SubMapInfo[] Infos {
        get { return m_szInfos; }
        set { m_szInfos = value; }
    }
    public Material[] Mats {
        // Builds a new array on each read, with one material per entry in entry order. Infos must
        // be set before this is read.
        get {
            List<Material> mats = new List<Material>();
            
            for (int i = 0; i < m_szInfos.Length; i++) {
                mats.Add(m_szInfos[i].Mat);
            }

            return mats.ToArray();
        }
    }
    public bool MeshMerged {
        get { return m_bMeshMerged; }
        set { m_bMeshMerged = value; }
    }
}

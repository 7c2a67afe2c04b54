/*
 * Shared path constants for saved map assets. CombineMesh.Revert removes Suffix from an asset path
 * to get the object name.
 */
using UnityEngine;

public class Define  {

    public static readonly string SavePath_Prefix = "Assets/CombineMap/Resources/";

    public static readonly string Scriptable_Object_SavePath = "SavedMap/";
    public static readonly string Mesh_SavePath = "SavedMesh/";
    public static readonly string Suffix = ".asset";
    public static readonly string CampaignPath = "Assets/Panzer/CampaignData/Resources";
}

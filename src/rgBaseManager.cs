/*
 * Base for scene managers with empty hooks to override; ReleaseMgr destroys the ReleaseDestroy
 * objects, this manager's object and its camera.
 */
using UnityEngine;
using EasyMotion2D;
using LitJson;

[AddComponentMenu("RegionSDK/GameFlowScene/rgBaseManager")]
public class rgBaseManager : MonoBehaviour
{
    [HideInInspector]
    public Camera MainSceneCam;

    public GameObject[] ReleaseDestroy;

    public virtual void Start()
    {
    
    }

    public virtual void Update()
    {
 
    }

    public virtual void InitMgr()
    { 
    
    }

    public virtual void ReleaseMgr()
    {
        for (int i = 0; i < ReleaseDestroy.Length; i++)
        {
            Destroy(ReleaseDestroy[i]);
        }
        Destroy(this.gameObject);
        // Destroy is deferred to the end of the frame, so this still runs; the camera is removed
        // at once through DestroyImmediate.
        if (MainSceneCam != null)
        {
            MainSceneCam.active = false;
            DestroyImmediate(MainSceneCam.gameObject);
        }
    }

}

/*
 * Passes Unity trigger and collision callbacks on to a target object by looking up a handler name.
 * Each callback runs only if its flag is set and the other object also carries this component. It
 * then builds a colliderPair and asks the CommandSingleton found in Awake for the method
 * registered for the event kind and the two type strings. Trigger enter calls the target's
 * rgGameObject.CollisionCb directly, while the other five callbacks send the found name through
 * SendMessage. A static list of OR'ed layer values, shared by every instance, records which layer
 * pairings are enabled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
[AddComponentMenu("RegionSDK/Physics/ColliderMesh")]
public class ColliderMesh : MonoBehaviour 
{
    /// <summary>
    /// Matched against CommandEvent type1/type2 in either order, and also passed to the target as
    /// the other side's type.
    /// </summary>
    public string type;
    /// <summary>
    /// OR'ed with the other mesh's layer to form the key looked up in EnableCollisionLayerList.
    /// </summary>
    public int collision_layer;
    /// <summary>
    /// Compared only when both meshes share a layer: equal groups then do not collide.
    /// </summary>
    public int collision_group;

    /// <summary>
    /// Receives the handler call; when null, no callback is dispatched even if a rule matches.
    /// </summary>
    public GameObject target;
    public bool TriggerEnter;
    public bool TriggerStay;
    public bool TriggerExit;

    public bool CollisionEnter;
    public bool CollisionStay;
    public bool CollisionExit;

    CommandSingleton cmdSystem;

	// Use this for initialization
	void Awake () 
    {
        // The scene object is found by name once here, and its CommandSingleton serves every rule
        // lookup below.
        GameObject comSysGO = GameObject.Find("_CommandSystem");
        cmdSystem = comSysGO.GetComponent<CommandSingleton>();
        if (cmdSystem == null)
        {
            Debug.LogError("No CommandSingleton!");
        }
        // The list is static, so only the first instance to wake creates it; later instances share
        // its contents.
        if (EnableCollisionLayerList == null)
        {
            EnableCollisionLayerList = new List<int>();
        }
	}

    void OnTriggerEnter(Collider other)
    {
        if (TriggerEnter)
        {
            ColliderMesh mesh = other.gameObject.GetComponent<ColliderMesh>();
            // An object without a ColliderMesh has no type string to match, so the contact is
            // ignored.
            if (mesh == null)
            {
                return;
            }

            CommandSystem.colliderPair pair = new CommandSystem.colliderPair();
            pair.obj1 = this.gameObject;
            pair.obj2 = other.gameObject;

            // The lookup is order-insensitive: a rule stored as (A, B) also matches when this mesh
            // is B and the other is A.
            string cmdMethod = cmdSystem.FindCommandEvent(CommandSystem.CollisionOcurType.Trigger_Enter, this.type, mesh.type);
            // A null or empty name means no rule exists for this pairing, so nothing is
            // dispatched.
            if (cmdMethod != null && cmdMethod != string.Empty && target != null)
            {
                // Unlike the other callbacks, trigger enter uses the found method name only as a
                // gate and hands the other mesh's type to CollisionCb.
                rgGameObject obj = target.GetComponent<rgGameObject>();
                obj.CollisionCb(pair, mesh.type);
                
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (TriggerExit)
        {
            ColliderMesh mesh = other.gameObject.GetComponent<ColliderMesh>();
            if (mesh == null)
            {
                return;
            }

            CommandSystem.colliderPair pair = new CommandSystem.colliderPair();
            pair.obj1 = this.gameObject;
            pair.obj2 = other.gameObject;

            string cmdMethod = cmdSystem.FindCommandEvent(CommandSystem.CollisionOcurType.Trigger_Exit, type, mesh.type);
            if (cmdMethod != null && cmdMethod != string.Empty && target != null)
            {
                // DontRequireReceiver means that if no component on the target has a method with
                // this name, the message is silently dropped.
                target.SendMessage(cmdMethod, pair, SendMessageOptions.DontRequireReceiver);
                
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (TriggerStay)
        {
            ColliderMesh mesh = other.gameObject.GetComponent<ColliderMesh>();
            if (mesh == null)
            {
                return;
            }

            CommandSystem.colliderPair pair = new CommandSystem.colliderPair();
            pair.obj1 = this.gameObject;
            pair.obj2 = other.gameObject;

            string cmdMethod = cmdSystem.FindCommandEvent(CommandSystem.CollisionOcurType.Trigger_Stay, type, mesh.type);
            if (cmdMethod != null && cmdMethod != string.Empty && target != null)
            {
                target.SendMessage(cmdMethod, pair, SendMessageOptions.DontRequireReceiver);
                
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (CollisionEnter)
        {
            ColliderMesh mesh = collision.gameObject.GetComponent<ColliderMesh>();
            if (mesh == null)
            {
                return;
            }

            CommandSystem.colliderPair pair = new CommandSystem.colliderPair();
            pair.obj1 = this.gameObject;
            pair.obj2 = collision.gameObject;
            // Collision callbacks also carry the Collision data, while trigger pairs leave info at
            // its default of null.
            pair.info = collision;

            string cmdMethod = cmdSystem.FindCommandEvent(CommandSystem.CollisionOcurType.Collision_Enter, type, mesh.type);
            if (cmdMethod != null && cmdMethod != string.Empty && target != null)
            {
                target.SendMessage(cmdMethod, pair, SendMessageOptions.DontRequireReceiver);
                
            }
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (CollisionExit)
        {
            ColliderMesh mesh = collision.gameObject.GetComponent<ColliderMesh>();
            if (mesh == null)
            {
                return;
            }

            CommandSystem.colliderPair pair = new CommandSystem.colliderPair();
            pair.obj1 = this.gameObject;
            pair.obj2 = collision.gameObject;
            pair.info = collision;

            string cmdMethod = cmdSystem.FindCommandEvent(CommandSystem.CollisionOcurType.Collision_Exit, type, mesh.type);
            if (cmdMethod != null && cmdMethod != string.Empty && target != null)
            {
                target.SendMessage(cmdMethod, pair, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void OnCollisionStay(Collision collision)
    {
        if (CollisionStay)
        {
            ColliderMesh mesh = collision.gameObject.GetComponent<ColliderMesh>();
            if (mesh == null)
            {
                return;
            }

            CommandSystem.colliderPair pair = new CommandSystem.colliderPair();
            pair.obj1 = this.gameObject;
            pair.obj2 = collision.gameObject;
            pair.info = collision;

            string cmdMethod = cmdSystem.FindCommandEvent(CommandSystem.CollisionOcurType.Collision_Stay, type, mesh.type);
            if (cmdMethod != null && cmdMethod != string.Empty && target != null)
            {
                target.SendMessage(cmdMethod, pair, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    // collision group handle
    public enum COLLISION_LAYER
    {
        /// <summary>
        /// The values run in sequence and are not single bits, so the OR keys below can coincide:
        /// PLAYER (2) | NPC (3) gives 3, the same key as NPC | NPC.
        /// </summary>
        COLLISION_LAYER_NOTHING = 0,
        COLLISION_LAYER_SCENE, //1
        COLLISION_LAYER_PLAYER, //2
        COLLISION_LAYER_NPC,
        COLLISION_LAYER_OBJECT,
    };

    /// <summary>
    /// The key is layer1 | layer2, so argument order does not matter. Enabling adds the key at most
    /// once. Disabling removes only the first match, and does nothing if the key is absent.
    /// </summary>
    public static void EnableCollisionLayer(int layer1, int layer2, bool enable)
    {
        int layer = layer1 | layer2;
        if (enable)
        {
            for (int i = 0; i < EnableCollisionLayerList.Count; i++)
            {
                if (EnableCollisionLayerList[i] == layer)
                    return;
            }
            EnableCollisionLayerList.Add(layer);
        }
        else
        {
            for (int i = 0; i < EnableCollisionLayerList.Count; ++i)
            {
                if (EnableCollisionLayerList[i] == layer)
                {
                    EnableCollisionLayerList.RemoveAt(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// This check returns false unless the OR'ed key is enabled. Same layer: layers 1 and 1 with
    /// groups 5 and 5 give false, while groups 5 and 6 give true. Different layers give false if
    /// either is 0, and true otherwise.
    /// </summary>
    private bool IsEnableCollision(ColliderMesh mesh1, ColliderMesh mesh2)
    {
        int layer = mesh1.collision_layer | mesh2.collision_layer;
        bool find = false;
        for (int i = 0; i < EnableCollisionLayerList.Count; ++i)
        {
            if (EnableCollisionLayerList[i] == layer)
            {
                find = true;
                break;
            }
        }
        if (find)
        {
            if (mesh1.collision_layer == mesh2.collision_layer)
                return mesh1.collision_group != mesh2.collision_group;
            else if (mesh1.collision_layer == 0 || mesh2.collision_layer == 0)
                return false;
            else
                return true;
        }
        return false;
    }
    /// <summary>
    /// A static list holds the enabled layer-pair keys, shared by all ColliderMesh instances and
    /// built by EnableCollisionLayer.
    /// </summary>
    static List<int> EnableCollisionLayerList;
}

/*
 * A ScriptableObject that holds the collision rule table, where each CommandEvent names two
 * collider type strings, an event kind and a method name. FindCommandEvent scans the events list
 * in order and returns the first method whose types match in either order for the given kind, or
 * null. Initialize replaces the lists on the static sm_system instance, not on the object it is
 * called on.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CommandSystem : ScriptableObject 
{
    /// <summary>
    /// obj1 is the object that reported the contact and obj2 is the other object; info stays null
    /// for trigger events.
    /// </summary>
    public struct colliderPair
    {
        public GameObject obj1;
        public GameObject obj2;
       
        public Collision info;
    }

    [Serializable]
    public class CommandEvent
    {
        public string type1;
        public string type2;
        public CollisionOcurType triggerType;
        public string method;
    }

    public enum CollisionOcurType
    {
        Trigger_Enter,
        Trigger_Stay,
        Trigger_Exit,
        Collision_Enter,
        Collision_Stay,
        Collision_Exit,
    }
    //static 成員才不會被serialize...
    public static CommandSystem sm_system;


    public List<string> ColliderType;
    public List<string> FunctionScript;
    public List<string> Components;
    public List<CommandEvent> events;
    public GameObject SystemObject;

    void Awake()
    {
        SystemObject = GameObject.Find("_CommandSystem");
    }
    
    //Singleton because want to use apps command.
    public static CommandSystem GetCommandSystem()
    {
        return sm_system;
    }

    public void Initialize()
    {
        sm_system.ColliderType = new List<string>();
        sm_system.FunctionScript = new List<string>();
        sm_system.events = new List<CommandEvent>();
        sm_system.Components = new List<string>();
    }

    public void AddFunctionScript(string name)
    {
        FunctionScript.Add(name);
    }

    public void AddColliderType(string name)
    {
        ColliderType.Add(name);
    }

    public string FindCommandEvent(CollisionOcurType trigger_type, string type1, string type2)
    {
        for (int i = 0; i < events.Count; ++i)
        {
            CommandEvent evt = events[i];
            // Direct match: a rule (Player, Wall, Trigger_Enter) matches the query (Trigger_Enter,
            // Player, Wall).
            if (evt.type1 == type1 && evt.type2 == type2 && trigger_type == evt.triggerType)
            {
                return evt.method;
            }
            // Swapped match: the same rule also matches the query (Trigger_Enter, Wall, Player),
            // so a rule need not be stored twice.
            if (evt.type2 == type1 && evt.type1 == type2 && trigger_type == evt.triggerType)
            {
                return evt.method;
            }
        }
        // Null means no rule, and callers treat null and empty alike as having no handler.
        return null;
    }
}

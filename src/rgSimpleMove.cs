/*
 * Moves this object along a named iTween path, using the easing, loop, time, delay and local-space
 * settings set in the inspector. The move starts in Start when AutoPlay is set, or whenever
 * StartMove is called.
 */
using UnityEngine;
using System.Collections;

public class rgSimpleMove : MonoBehaviour
{
    public  iTweenPath path;

    public bool AutoPlay = false;

    public bool islocal;
    public bool moveToPath;
    public iTween.EaseType easetype;
    public iTween.LoopType looptype;

    public float time;
    public float delay;

    /// <summary>
    /// Rebuilt as a new Hashtable on every start, because adding a key that already exists to a
    /// Hashtable throws.
    /// </summary>
    private Hashtable tweenArguments;

    void Start()
    { 
         if (AutoPlay)
         {
             tweenArguments = new Hashtable();
             // Only pathName is read from the path component; iTweenPath.GetPath looks up the path
             // nodes by that name.
             tweenArguments.Add("path", iTweenPath.GetPath(path.pathName));
             tweenArguments.Add("islocal", islocal);
             tweenArguments.Add("movetopath", moveToPath);
             tweenArguments.Add("easetype", easetype);
             tweenArguments.Add("looptype", looptype);
             tweenArguments.Add("time", time);
             tweenArguments.Add("delay", delay);

             iTween.MoveTo(gameObject, tweenArguments);
         }
    }

    /// <summary>
    /// Starts the same move on demand, whatever AutoPlay is set to.
    /// </summary>
    public void StartMove()
    {
        tweenArguments = new Hashtable();
        tweenArguments.Add("path", iTweenPath.GetPath(path.pathName));
        tweenArguments.Add("islocal", islocal);
        tweenArguments.Add("movetopath", moveToPath);
        tweenArguments.Add("easetype", easetype);
        tweenArguments.Add("looptype", looptype);
        tweenArguments.Add("time", time);
        tweenArguments.Add("delay", delay);

        iTween.MoveTo(gameObject, tweenArguments);
    }

}

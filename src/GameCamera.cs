/*
 * Pans and zooms an orthographic camera from swipe, drag and pinch gestures, and keeps the visible
 * area inside a rectangle set by SetMoveBound. A drag moves the camera at once. A swipe stores a
 * step that Update applies and shrinks each frame, and a pinch changes the orthographic size.
 * CameraFollow, NextTarget and TutorialCameraFollow tween the camera toward a target with iTween.
 * Only CameraFollow raises Campaign.WaitForCamera; FollowFinish then clears it and runs the action
 * registered with RegisterAIAction.
 */
using UnityEngine;
using System.Collections;

public class GameCamera : MonoBehaviour{
  /// <summary>
  /// One-shot callback that FollowFinish runs when the next CameraFollow tween ends, then clears.
  /// </summary>
  private CameraFinishAiAction postAiAction;
  
  /// <summary>
  /// Edges of the allowed area in world units. They stay zero until SetMoveBound is called, so any
  /// clamping before then uses an area of zero size.
  /// </summary>
  private float Left;
  private float Right;
  private float Up;
  private float Down;
  
  public SwipeGestureRecognizer recognizer;
  public DragGestureRecognizer drag;
  public PinchGestureRecognizer pinch;
  private bool swipeMove = false;
  /// <summary>
  /// vel holds the scaled swipe speed. velocity is the per-frame pan step that Update applies and
  /// shrinks.
  /// </summary>
  private float vel;
  private Vector2 velocity = Vector2.zero;

  private Camera cam;
  
  /// <summary>
  /// Fixed 4:3 ratio, so the view's half-width is orthographicSize * aspect; for example, 384 *
  /// 1.333 = 512. It is a constant and does not come from the real screen.
  /// </summary>
  private float aspect;
  
  void OnEnable()
  {
    recognizer.OnSwipe += CameraMove;
    drag.OnDragMove += DragCameraMove;
    pinch.OnPinchMove += CameraScale;
    // cam must be set here before any handler or Update reads orthographicSize.
    cam = gameObject.camera;
    recognizer.enabled = true;
    drag.enabled = true;
    pinch.enabled = true;
    aspect = 1024f / 768f;
  }
  
  /// <summary>
  /// Centers the area on the origin: width 2048 and height 1536 give Right 1024, Left -1024, Up 768
  /// and Down -768. CheckPosValid relies on this symmetry.
  /// </summary>
  public void SetMoveBound(float width, float height)
  {
    this.Right = width / 2.0f;
    this.Left = -1f * Right;
    this.Up = height / 2.0f;
    this.Down = -1f * Up;
  }
  
  void DragCameraMove(DragGestureRecognizer source)
  {
    swipeMove = true;
    Vector3 pos = transform.position;
    float currentSize = cam.orthographicSize;
    // Moves against the finger's delta so the scene follows the finger.
    pos.x += source.MoveDelta.x * -1.0f;
    pos.y += source.MoveDelta.y * -1.0f;
 
    // Clamps the view's edge rather than the camera's center: with Right 1024 and size 384 the
    // half-width is 512, so x is capped at 512.
    if(pos.x + currentSize * aspect > Right)
    {
      pos.x =  Right - currentSize * aspect;
    }else if(pos.x - currentSize * aspect < Left)
    {
      pos.x =  Left + currentSize * aspect;
    }
    
    if(pos.y + currentSize > Up)
    {
      pos.y = Up - currentSize;
    }else if(pos.y - currentSize < Down)
    {
      pos.y = Down + currentSize;
    }
    
    transform.position = pos;
  }
  
  void CameraMove(SwipeGestureRecognizer source)
  {
    swipeMove = true;
    // Ignores a near-zero move, which also keeps the division by Move.magnitude below away from
    // zero.
    if(source.Move.magnitude < 0.001f)
    {
      swipeMove = false;
      return ;
    }
    // Takes a tenth of the speed, spreads it along the unit swipe direction and negates it. A
    // speed of 500 along +x gives a step of -50 per frame.
    vel = source.Velocity;
    vel *= 0.1f;
    velocity.x = vel * source.Move.x / source.Move.magnitude;
    velocity.y = vel * source.Move.y / source.Move.magnitude;    
    velocity *= -1.0f;
  }

  void CameraScale(PinchGestureRecognizer source)
  {
    float currentSize = cam.orthographicSize;
    // Adds the pinch delta to the half-height and holds it in 384..768, so the visible height
    // stays between 768 and 1536.
    currentSize += source.Delta;
    currentSize = Mathf.Clamp(currentSize, 384.0f, 768.0f);
    cam.orthographicSize = currentSize;
      
    // Clamps the position again, because a larger view can now cross the bounds.
    Vector3 pos = transform.position;
    float size = cam.orthographicSize;
    if(pos.x + size * aspect > Right)
    {
      pos.x =  Right - size * aspect;
    }else if(pos.x - size * aspect < Left)
    {
      pos.x =  Left + size * aspect;
    }
    
    if(pos.y + size > Up)
    {
      pos.y = Up - size;
    }else if(pos.y - size < Down)
    {
      pos.y = Down + size;
    }
    transform.position = pos;  
  }

  void Update () {
    if(swipeMove)
    {
      float currentSize = cam.orthographicSize;
      Vector3 pos = transform.position;
 
      // Applies the stored step with the same edge clamping as a drag, then passes the result
      // through CheckPosValid.
      pos.x += velocity.x;

      if(pos.x + currentSize * aspect > Right)
      {
        pos.x =  Right - currentSize * aspect;
      }else if(pos.x - currentSize * aspect < Left)
      {
        pos.x =  Left + currentSize * aspect;
      }
      
      pos.y += velocity.y;
      if(pos.y + currentSize > Up)
      {
        pos.y = Up - currentSize;
      }else if(pos.y - currentSize < Down)
      {
        pos.y = Down + currentSize;
      }
			
			pos = CheckPosValid(pos);
			
      // Shrinks the step by 0.6 each frame, so 50 becomes 30, then 18, then 10.8, until both
      // components count as zero and swiping stops.
      velocity *= 0.6f;
      if(Mathf.Approximately(velocity.x, 0.0f) && Mathf.Approximately(velocity.y, 0.0f))
      {
        swipeMove = false;
      }
      
      transform.position = pos;
    }
  }
  
  /// <summary>
  /// Tweens toward the target without touching Campaign.WaitForCamera or postAiAction. Does nothing
  /// when the target is already within 400 in x and 250 in y of the camera.
  /// </summary>
  public void TutorialCameraFollow(Transform target)
  {
  	float currentSize = cam.orthographicSize;
    Vector3 pos = transform.position;
    Vector3 target_pos = target.position;
    
    if(Mathf.Abs(pos.x - target_pos.x) < 400 && Mathf.Abs(pos.y - target_pos.y) < 250)
    {
    	return;
    }
    
    // When the target lies within one half-view of an edge, the goal moves to that edge's limit,
    // so the view stops flush with the bound.
    if( (Right - Mathf.Abs(target_pos.x)) < currentSize * aspect)
    {
    	if(target_pos.x < 0)
    		target_pos.x = Left + currentSize * aspect;
    	else
    		target_pos.x = Right - currentSize * aspect;
    }
    
    if( (Up - Mathf.Abs(target_pos.y)) < currentSize)
    {
    	if(target_pos.y < 0)
        target_pos.y = Down + currentSize;
       else
       	target_pos.y = Up - currentSize;
    }
    
    Vector3 m_pos = new Vector3(target_pos.x, target_pos.y, transform.localPosition.z);
    Hashtable tweenArgs = new Hashtable();
    tweenArgs.Add("islocal",true);
    tweenArgs.Add("position", m_pos);            
    tweenArgs.Add("easetype", iTween.EaseType.linear);//方法
    // Linear tween in local space at 1000 units per second, starting at once.
    tweenArgs.Add("speed", 1000f);
    tweenArgs.Add("delay", 0f);
    iTween.MoveTo(gameObject, tweenArgs);
  }
  
  public bool CameraFollow(Transform target)
  {
  	float currentSize = cam.orthographicSize;
    Vector3 pos = transform.position;
    Vector3 target_pos = target.position;
    
    // For a near target the goal becomes the current position instead of returning early. The
    // tween still runs, so FollowFinish still clears WaitForCamera and fires the registered
    // action. The method always returns true.
    if(Mathf.Abs(pos.x - target_pos.x) < 400 && Mathf.Abs(pos.y - target_pos.y) < 250)
    {
    	target_pos = pos;
    }
    
    if( (Right - Mathf.Abs(target_pos.x)) < currentSize * aspect)
    {
    	if(target_pos.x < 0)
    		target_pos.x = Left + currentSize * aspect;
    	else
    		target_pos.x = Right - currentSize * aspect;
    }
    
    if( (Up - Mathf.Abs(target_pos.y)) < currentSize)
    {
    	if(target_pos.y < 0)
        target_pos.y = Down + currentSize;
       else
       	target_pos.y = Up - currentSize;
    }
    
    Vector3 m_pos = new Vector3(target_pos.x, target_pos.y, transform.localPosition.z);
    m_pos = CheckPosValid(m_pos);
		
    Hashtable tweenArgs = new Hashtable();
    tweenArgs.Add("islocal",true);
    tweenArgs.Add("position", m_pos);            
    tweenArgs.Add("easetype", iTween.EaseType.linear);//方法
    tweenArgs.Add("speed", 1000f);
    tweenArgs.Add("delay", 0f);
    tweenArgs.Add("oncomplete", "FollowFinish");
    iTween.MoveTo(gameObject, tweenArgs);
    
    // Set after the tween starts and kept true until FollowFinish runs on completion.
    Campaign.WaitForCamera = true;
		
    return true;
  }
  
  /// <summary>
  /// iTween calls this through the oncomplete message name. It clears postAiAction after the call,
  /// so each registration fires once.
  /// </summary>
  void FollowFinish()
  {
    Campaign.WaitForCamera = false;
    if(postAiAction != null)
    {
      postAiAction();
    }
    postAiAction = null;
  }
  
  /// <summary>
  /// Like TutorialCameraFollow, but clamps the goal by adding the half-view to the target and
  /// comparing the result with each edge.
  /// </summary>
  public void NextTarget(Transform target)
  {
	  	float currentSize = cam.orthographicSize;
	    Vector3 pos = transform.position;
	    Vector3 target_pos = target.position;
	    if(Mathf.Abs(pos.x - target_pos.x) < 400 && Mathf.Abs(pos.y - target_pos.y) < 250)
	    {
	    	return ;
	    }
					
			if(target_pos.x + currentSize * aspect > Right)
	    {
	      target_pos.x =  Right - currentSize * aspect;
	    }else if(target_pos.x - currentSize * aspect < Left)
	    {
	      target_pos.x =  Left + currentSize * aspect;
	    }
	    
	    if(target_pos.y + currentSize > Up)
	    {
	      target_pos.y = Up - currentSize;
	    }else if(target_pos.y - currentSize < Down)
	    {
	      target_pos.y = Down + currentSize;
	    }
	    	    
	    Vector3 m_pos = new Vector3(target_pos.x, target_pos.y, transform.localPosition.z);
	    Hashtable tweenArgs = new Hashtable();
	    tweenArgs.Add("islocal",true);
	    tweenArgs.Add("position", m_pos);            
	    tweenArgs.Add("easetype", iTween.EaseType.linear);//方法
	    tweenArgs.Add("speed", 1000f);
	    tweenArgs.Add("delay", 0f);
	    iTween.MoveTo(gameObject, tweenArgs);
  }

  /// <summary>
  /// Replaces any earlier action. The new one runs at the end of the next CameraFollow tween.
  /// </summary>
  public void RegisterAIAction(CameraFinishAiAction del)
  {
    postAiAction = del;
  }
	
	// Camera pos not over bound
  private Vector3 CheckPosValid(Vector3 pos)
  {
    // With no Campaign instance the position is returned unchanged.
    if(Campaign.GetIt() == null)
      return pos;
      
    float size = cam.orthographicSize;
    // Mirrors Right and Up for the negative side. This matches Left and Down only because
    // SetMoveBound makes the bounds symmetric.
    if(Mathf.Abs(pos.x) > Right - size * aspect)
    {
      if(pos.x > 0)
        pos.x = Right - size * aspect;
      else
        pos.x =-(Right - size * aspect);
    }
    if(Mathf.Abs(pos.y) > Up - size)
    {
      if(pos.y >0)
        pos.y = Up - size;
      else
        pos.y =-(Up - size);
    }
		
    return pos;
  }
}

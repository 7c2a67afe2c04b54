/*
 * Pans an orthographic camera along one axis from drag and swipe gestures: x when Axis_X is set, y
 * otherwise. It keeps the view inside public Left/Right/Up/Down bounds. A drag moves the camera at
 * once, and a swipe stores a step that Update applies and shrinks each frame. ResetCamera
 * recenters the camera and restores the default bounds, and CameraFollow tweens toward a target on
 * the active axis.
 */
using UnityEngine;
using System.Collections;

public class MoveCamera : MonoBehaviour {
	
  public SwipeGestureRecognizer swipe;
  public DragGestureRecognizer drag;
  public bool	Axis_X; // if false, Axis is y by default
  public float Left;
  public float Right;
  public float Up;
  public float Down;
  
  /// <summary>
  /// Half-extents used by ResetCamera. defaultWidth 512 gives Left -512 and Right 512;
  /// defaultHeight 330 gives Down -330 and Up 330.
  /// </summary>
  public float defaultHeight = 330;
  public float defaultWidth = 512;
		
  private bool swipeMove = false;
  private float vel;
  private Vector2 velocity = Vector2.zero;

  private Camera cam;
  
  private float aspect;

  void OnEnable()
  {
    swipe.OnSwipe += CameraMove;
    drag.OnDragMove += DragCameraMove;
    // cam must be set before ResetCamera, which moves its transform. The reset runs on every
    // enable.
    cam = gameObject.camera;
    ResetCamera();
    swipe.enabled = true;
    drag.enabled = true;
    aspect = 1024f / 768f;
  }

  /// <summary>
  /// Unsubscribes so that re-enabling does not attach the handlers twice. The null checks cover
  /// recognizers destroyed before this object.
  /// </summary>
  void OnDisable()
  {
      if(swipe != null)
      {
        swipe.OnSwipe -= CameraMove;
        swipe.enabled = false;
      }
      if(drag != null)
      {
        drag.OnDragMove -= DragCameraMove;
        drag.enabled = false;
      }
  }
  
  void Update ()
  {
    if(swipeMove)
    {
      // Moves only the active axis and clamps the view's edge, not its center, against the bounds.
      float currentSize = cam.orthographicSize;
      Vector3 pos = transform.position;
      if(Axis_X)
      {
	      pos.x += velocity.x;
        if(pos.x + currentSize * aspect > Right)
        {
          pos.x =  Right - currentSize * aspect;
        }else if(pos.x - currentSize * aspect < Left)
        {
          pos.x =  Left + currentSize * aspect;
        }
      }else{
        pos.y += velocity.y;
        if(pos.y + currentSize > Up)
        {
          pos.y = Up - currentSize;
        }else if(pos.y - currentSize < Down)
        {
          pos.y = Down + currentSize;
        }
      }
        
      // Shrinks the step by 0.6 each frame and stops once its length falls below 1. Starting at
      // 50, it goes 30, 18, 10.8, 6.5, 3.9, 2.3, 1.4, 0.84 and stops after the eighth frame.
      velocity *= 0.6f;
      if(velocity.magnitude < 1.0f)
      {
        swipeMove = false;
      }

      transform.position = pos;
    }
  }
 
  /// <summary>
  /// Sets only the active axis's component to a tenth of the swipe speed along the swipe direction,
  /// negated so the view moves against the finger.
  /// </summary>
  void CameraMove(SwipeGestureRecognizer source)
  {
    swipeMove = true;
    
    vel = source.Velocity;
    vel *= 0.1f;
    if(Axis_X)
    {
      velocity.x = vel * source.Move.x / source.Move.magnitude;
      velocity *= -1.0f;
    }else{
      velocity.y = vel * source.Move.y / source.Move.magnitude;
      velocity *= -1.0f;
    }
  }
  
  /// <summary>
  /// Moves against the finger on the active axis, then clamps so the view's edge stays inside the
  /// bounds.
  /// </summary>
  void DragCameraMove(DragGestureRecognizer source)
  {
    swipeMove = true;
    Vector3 pos = transform.position;
    float currentSize = cam.orthographicSize;
    if(Axis_X)
    {
      pos.x += source.MoveDelta.x * -1.0f;
      if(pos.x + currentSize * aspect > Right)
      {
        pos.x =  Right - currentSize * aspect;
      }else if(pos.x - currentSize * aspect < Left)
      {
        pos.x =  Left + currentSize * aspect;
      }
    }else{
      pos.y += source.MoveDelta.y * -1.0f;
      if(pos.y + currentSize > Up)
      {
        pos.y = Up - currentSize;
      }else if(pos.y - currentSize < Down)
      {
        pos.y = Down + currentSize;
      }
    }
    transform.position = pos;
  }
  
  /// <summary>
  /// Recenters on the origin, keeps the camera's z, and overwrites any bounds set in the inspector
  /// with the defaults.
  /// </summary>
  public void ResetCamera()
  {
    Vector3 m_pos = new Vector3(0, 0, cam.transform.position.z);
    cam.transform.position = m_pos;
    this.Right = defaultWidth;
    this.Left = -defaultWidth;
    this.Up = defaultHeight;
    this.Down = -defaultHeight;
  }
  
  public bool CameraFollow(Transform target)
  {
  	float currentSize = cam.orthographicSize;
    Vector3 pos = transform.position;
    Vector3 target_pos = target.position;
    
    // Pulls the target to an edge limit only on the active axis; the other axis is left as is
    // here.
    if( (Right - Mathf.Abs(target_pos.x)) < currentSize * aspect)
    {
    	if(Axis_X)
    	{
    		if(target_pos.x < 0)
    			target_pos.x = Left + currentSize * aspect;
    		else
    			target_pos.x = Right - currentSize * aspect;
    	}
    }
    
    if( (Up - Mathf.Abs(target_pos.y)) < currentSize)
    {
    	if(!Axis_X)
    	{
    		if(target_pos.y < 0)
          target_pos.y = Down + currentSize;
         else
         	target_pos.y = Up - currentSize;
      }
    }
    
    // Keeps the inactive coordinate at the camera's current value, so the tween never leaves its
    // axis.
    if(Axis_X)
    {
      target_pos.y = pos.y;
    }else{
      target_pos.x = pos.x;
    }
    Vector3 m_pos = new Vector3(target_pos.x, target_pos.y, pos.z);
    Hashtable tweenArgs = new Hashtable();
    tweenArgs.Add("islocal",true);
    tweenArgs.Add("position", m_pos);            
    tweenArgs.Add("easetype", iTween.EaseType.linear);//方法
    tweenArgs.Add("speed", 1000f);
    tweenArgs.Add("delay", 0f);
    // The oncomplete message names FollowFinish on this object. The method always returns true.
    tweenArgs.Add("oncomplete", "FollowFinish");
    iTween.MoveTo(gameObject, tweenArgs);
    return true;
  }
}

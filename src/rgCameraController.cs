/*
 * Pans and zooms an orthographic camera from gesture recognizer events, keeping the view inside a
 * rectangle of ±halfWidth by ±halfHeight. Drag moves the camera against the finger, pinch changes
 * orthographicSize within minSize..maxSize, and swipe sets a velocity that Update applies and
 * scales by swipeSpeed each frame. Every path passes the new position through CameraBound, which
 * clamps it and assigns it.
 */
using UnityEngine;

public class rgCameraController : MonoBehaviour
{
	public SwipeGestureRecognizer swipe;
	public DragGestureRecognizer drag;
	public PinchGestureRecognizer pinch;
	
    public int halfHeight;
    public int halfWidth;

	public float swipeSpeed;
	public float maxSize;
	public float minSize;
	
	Vector2 velocity = Vector2.zero;
	bool swipeMove = false;
	
	float vel;
	Camera cam;
	
	// Use this for initialization
	void Start()
	{
		cam = gameObject.camera;
		if (swipe != null)
			swipe.OnSwipe += new FGComponent.EventDelegate<SwipeGestureRecognizer>(SwipeCameraMove);
		if (drag != null)
			drag.OnDragMove += new FGComponent.EventDelegate<DragGestureRecognizer>(DragCameraMove);
		if (pinch != null)
			pinch.OnPinchMove += new FGComponent.EventDelegate<PinchGestureRecognizer>(ScaleCamera);
	}

	/// <summary>
	/// The size is half the visible height, and size × width / height is half the visible width.
	/// With size 5 on a 1920×1080 screen, half width ≈ 8.89, so halfWidth 20 caps pos.x at about
	/// 11.11.
	/// </summary>
	void CameraBound(ref Vector3 pos, float size)
	{
		if (pos.x + size * Screen.width / Screen.height > halfWidth)//靠左收邊
        {
			pos.x = halfWidth - size * Screen.width / Screen.height;
        }
        else if (pos.x - size * Screen.width / Screen.height < -halfWidth)//靠右收邊
        {
			pos.x = -halfWidth + size * Screen.width / Screen.height;
        }

        //邊界靠上下
		if (pos.y + size > halfHeight)
        {
			pos.y = halfHeight - size;
		}
        else if (pos.y - size < -halfHeight)
        {
			pos.y = -halfHeight + size;
		}
		transform.position = pos;	
	}
	// Dragging only needs to occur when actually dragging
	void DragCameraMove(DragGestureRecognizer gesture)
	{
		Vector3 pos = transform.position;
		float size = cam.orthographicSize;
		// The delta is negated so the scene follows the finger instead of the camera.
		pos.x += gesture.MoveDelta.x*-1;
		pos.y += gesture.MoveDelta.y*-1;
		
		CameraBound(ref pos, size);
	}
	
	// Swipe needs to update the Update() function
	void SwipeCameraMove(SwipeGestureRecognizer gesture)
	{
		swipeMove = true;
		
		vel = gesture.Velocity;
		vel *= 0.1f;
		
		// The swipe direction is normalized and scaled by a tenth of the gesture speed, then
		// negated like the drag.
		velocity.x = vel * gesture.Move.x / gesture.Move.magnitude;
		velocity.y = vel * gesture.Move.y / gesture.Move.magnitude;
		velocity *= -1;
	}
	
	void ScaleCamera (PinchGestureRecognizer gesture)
	{	
		float size = cam.orthographicSize;
		size -= gesture.Delta;
		// The size is clamped before bounding, so the edge limits use the final zoom.
		size = Mathf.Clamp(size,minSize,maxSize);
		cam.orthographicSize = size;
		Vector3 pos = transform.position;
		
		CameraBound(ref pos, size);
		
		transform.position = pos;
	}
	
	// Update is called once per frame
	void Update()
	{
        //只有當swipegesture存在的時候做動作
		if (swipe)
		{
			Vector3 pos = transform.position;
			float size = cam.orthographicSize;
			
			pos.x += velocity.x;
			pos.y += velocity.y;
			
			CameraBound(ref pos, size);
			
			// swipeSpeed is a per-frame multiplier, so values below 1 slow the glide: at 0.9, a
			// velocity of 10 drops under 1 after 22 frames.
			velocity *= swipeSpeed;
			if (velocity.magnitude < 1)
			{
				swipeMove = false;
			}
			transform.position = pos;
		}
	}
}

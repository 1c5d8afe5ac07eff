/*
 * Turns vertical swipes on this UI element into jumps: a swipe up longer than 10% of screen height
 * calls Jump(1), a swipe down calls Jump(2), and shorter ones do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputController : MonoBehaviour,
	IPointerDownHandler,
	IPointerUpHandler
{
	public ParkourController controller;
	private bool pointerDown;
	private Vector2 startPosition;
	private float delta;

	// Use this for initialization
	void Start () {
		// For example, 108 px on a screen 1080 px tall.
		delta = 0.1f * Screen.height;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnPointerDown(PointerEventData eventData)
	{
		startPosition = eventData.position;
		}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		if(eventData.position.y-startPosition.y > delta)
		{
			controller.Jump(1);
		}
		else if(eventData.position.y-startPosition.y < -delta)
		{
			controller.Jump(2);
		}
	}
}

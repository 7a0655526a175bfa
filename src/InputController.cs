/*
 * Maps button 1 to the A key or left mouse and button 2 to the S key or right mouse, tracking
 * press, hold and release.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputController : MonoBehaviour
{
	bool button1Pressed;
	bool button1Held;
	bool button1Released;
	bool button2Pressed;
	bool button2Held;
	bool button2Released;

	public void Update()
	{
		button1Pressed = Input.GetKeyDown("a") || Input.GetMouseButtonDown(0);
		button1Held = Input.GetKey("a") || Input.GetMouseButton(0);
		button1Released = Input.GetKeyUp("a") || Input.GetMouseButtonUp(0);
		button2Pressed = Input.GetKeyDown("s") || Input.GetMouseButtonDown(1);
		button2Held = Input.GetKey("s") || Input.GetMouseButton(1);
		button2Released = Input.GetKeyUp("s") || Input.GetMouseButtonUp(1);
	}
	public bool getButton1Pressed()
	{
		// Each getter refreshes the state first, so callers whose Update runs before this
		// component's still see this frame's input.
		Update();
		return button1Pressed;
	}

	public bool getButton1Held()
	{
		Update();
		return button1Held;
	}

	public bool getButton1Released()
	{
		Update();
		return button1Released;
	}

	public bool getButton2Pressed()
	{
		Update();
		return button2Pressed;
	}

	public bool getButton2Held()
	{
		Update();
		return button2Held;
	}

	public bool getButton2Released()
	{
		Update();
		return button2Released;
	}

	public bool getAnyKeyPressed()
	{
		Update();
		// True if either button went down this frame.
		return getButton1Pressed() || getButton2Pressed();
	}
}

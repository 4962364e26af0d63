/*
 * Gives this frame's horizontal and vertical mouse axes as one vector, read afresh at each get.
 */
using UnityEngine;

public class InputManager {
	public static InputManager Instance = new InputManager();
	
	// This frame's mouse movement
	public Vector2 MouseDelta {
		get { return new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y")); }
	}
}

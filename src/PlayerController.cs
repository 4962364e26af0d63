using UnityEngine;

public class PlayerController : MonoBehaviour {
	
	BikeController bikeController;
	
	// Use this for initialization
	void Awake () {
		// Requires a BikeController on the same object; Update fails otherwise.
		bikeController = GetComponent<BikeController>();
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Mouse movement feeds steering directly each frame.
		bikeController.steerInput = InputManager.Instance.MouseDelta;
	}
}

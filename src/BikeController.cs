using UnityEngine;

public class BikeController : MonoBehaviour {
	public Vector2 steerInput;
	public float speed = 1; // Path segments a second
	public float steerSpeed = 0.1f;
	
	int pointIdx = 1; // The first segment the spline can evaluate
	float t = 0;
	Vector2 offset; // Across the tube from the centre line
	
	// Update is called once per frame
	void Update () {
		t += speed * Time.deltaTime;
		while (t >= 1) {
			t -= 1;
			pointIdx++;
		}
		offset += steerInput * steerSpeed;
		
		Vector3 tangent = PathManager.Instance.GetTangent(pointIdx, t);
		Vector3 side = Vector3.Cross(Vector3.up, tangent);
		side.Normalize();
		Vector3 up = Vector3.Cross(tangent, side);
		
		transform.position = PathManager.Instance.GetPosition(pointIdx, t) + side * offset.x + up * offset.y;
		transform.rotation = Quaternion.LookRotation(tangent);
	}
}

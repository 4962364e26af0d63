/*
 * Builds an endless, randomly wandering tube along +x from a Spline and decorates it. Awake fills
 * a fixed pool of hidden panel instances and seeds the spline. Each GeneratePoint call appends one
 * control point. It then dresses the newest fully defined segment with clutter outside the tube,
 * an optional boost inside it, and rings of recycled panels on its wall. Callers go through the
 * static Instance and its GetPosition/GetTangent, which extend the path on demand so that it stays
 * leadingEdges points ahead of the requested segment.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathManager : MonoBehaviour {
	public float pointXStep;
	public float pointMaxAngle; // In degrees
	public float blendWeight;
	public float pathRadius = 10;
	/// <summary>
	/// Spare control points kept beyond the last one a requested segment reads.
	/// </summary>
	public int leadingEdges = 4;
	public List<Transform> clutterPrefabs;
	public int clutterMin = 4;
	public int clutterMax = 10;
	public Transform boostPrefab;
	public float boostChance = 0.5f;
	public Transform panelPrefab;
	public int panelRows;
	public int panelCount;
	/// <summary>
	/// Next pool slot to reposition; it wraps to 0, so the oldest panels are the ones reused.
	/// </summary>
	int panelIdx = 0;
	
	Spline pathSpline = new Spline();
	
	static PathManager instance = null;
	public static List<Boost> boosts = new List<Boost>();
	List<Transform> panels = new List<Transform>(500);
	
	
	/// <summary>
	/// Returns the cached instance, else finds a PathManager in the scene, else creates one on a
	/// new GameObject, and caches the result in the static field.
	/// </summary>
	public static PathManager Instance {
	    get {
	        if (!instance) {
	            instance = FindObjectOfType(typeof(PathManager)) as PathManager;
	        }
	        if (!instance) {
	        	GameObject pathObject = new GameObject("PathManager");
	            instance = pathObject.AddComponent(typeof(PathManager)) as PathManager;
	        }
	        
	        return instance;
	    }
	}
	
	/// <summary>
	/// Clears the static cache when play ends.
	/// </summary>
	void OnApplicationQuit () {
	    instance = null;
	}
	
	void Awake() {
		// Loops to Capacity, not Count, so the list's initial capacity of 500 sets the pool size.
		for (int x = 0; x != panels.Capacity; x++) {
			panels.Add(Instantiate(panelPrefab) as Transform);
			panels[x].parent = transform;
			panels[x].renderer.enabled = false;
		}	
		
		// The first segments take the inspector's weight too
		pathSpline.BlendWeight = blendWeight;
		
		// Two coincident start points: index 0 serves only as the lead-in control point for
		// segment 1, which starts at the origin.
		pathSpline.AddPoint(Vector3.zero);
		pathSpline.AddPoint(Vector3.zero);
		
		GeneratePoint();
		GeneratePoint();
		
		// With leadingEdges 4 this stops at 8 points, so GetPosition(1, t) needs no further
		// generation.
		while (pathSpline.NumPoints() < leadingEdges + 4)
			GeneratePoint();
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	// Generate a new point in the spline
	void GeneratePoint() {
		Vector3 newPos = pathSpline.GetPoint(pathSpline.NumPoints() - 1);
		
		// Move X
		newPos.x += pointXStep;
		
		// Move Y and Z
		Vector2 yzPos = Random.insideUnitCircle;
		// The offset lies in a disc of radius step·tan(maxAngle), so each step tilts from +x by at
		// most pointMaxAngle; e.g. a step of 10 at 45° gives a radius of 10.
		yzPos *= pointXStep * Mathf.Tan(Mathf.Deg2Rad * pointMaxAngle);
		newPos.y += yzPos.x;
		newPos.z += yzPos.y;
		
		// Create position
		pathSpline.AddPoint(newPos);
		
		// Create path clutter
		if (pathSpline.NumPoints() >= 4 && clutterPrefabs.Count > 0) {
			// Integer Random.Range excludes the max, so the defaults give 4 to 9 pieces.
			int clutterCount = Random.Range(clutterMin, clutterMax);
			
			for (int i = 0; i != clutterCount; i++) {
				Transform clutterPrefab = clutterPrefabs[Random.Range(0, clutterPrefabs.Count)];
				float clutterInterp = Random.value;
				Vector3 clutterPos = pathSpline.GetPosition(pathSpline.NumPoints() - 3, clutterInterp);
				Vector3 clutterTang = pathSpline.GetTangent(pathSpline.NumPoints() - 3, clutterInterp);
				// A unit vector perpendicular to the tangent, spun a random amount about it, picks
				// a random spot on the ring around the path.
				Vector3 clutterVerticalVector = Vector3.Cross(Vector3.up, clutterTang);
				clutterVerticalVector.Normalize();
				clutterVerticalVector = Quaternion.AngleAxis(Random.value * 360, clutterTang) * clutterVerticalVector;
				// Pushed past the tube wall by the prefab's x scale.
				clutterPos += clutterVerticalVector * (pathRadius + clutterPrefab.localScale.x);
				
				Transform clutterInst = Instantiate(clutterPrefab, clutterPos, Quaternion.identity) as Transform;
				clutterInst.parent = transform;
			}
		}
		
		// Create boosts
		if (pathSpline.NumPoints() >= 4 && Random.value < boostChance) {
			float boostInterp = Random.value;
			Vector3 boostPos = pathSpline.GetPosition(pathSpline.NumPoints() - 3, boostInterp);
			Vector3 boostTang = pathSpline.GetTangent(pathSpline.NumPoints() - 3, boostInterp);
			Vector3 boostVerticalVector = Vector3.Cross(Vector3.up, boostTang);
			boostVerticalVector.Normalize();
			boostVerticalVector = Quaternion.AngleAxis(Random.value * 360, boostTang) * boostVerticalVector;
			// Placed inside the tube at up to pathRadius-6 from the centre (4 with the default
			// radius), facing along the path.
			Vector3 boostOffset = boostVerticalVector * ((pathRadius-6) * Random.value);
			boostPos += boostOffset;
			
			Transform boostInst = Instantiate(boostPrefab, boostPos, Quaternion.LookRotation(boostTang)) as Transform;
			boostInst.parent = transform;
		}
		
		// Create panels
		if (pathSpline.NumPoints() >= 4) {
			for (int i = 0; i != panelRows; i++) {
				// Rows sit at t = i/panelRows, leaving t=1 to the next segment's first row; e.g. 4
				// rows give 0, 0.25, 0.5 and 0.75.
				float rowInterp = (1f/panelRows) * i;
				Vector3 rowPos = pathSpline.GetPosition(pathSpline.NumPoints() - 3, rowInterp);
				Vector3 rowTang = pathSpline.GetTangent(pathSpline.NumPoints() - 3, rowInterp);
				Vector3 rowVertVector = Vector3.Cross(Vector3.up, rowTang);
				rowVertVector.Normalize();
				
				for (int j = 0; j != panelCount; j++) {
					// Panels are spread evenly around the ring, and each row is turned by 360·t so
					// the rings twist along the segment; with 6 panels, the row at t=0.25 starts
					// at 90° and steps by 60°.
					float panelAngle = ((360f/panelCount) * j) + (360f * rowInterp);
					Vector3 panelVec = Quaternion.AngleAxis(panelAngle, rowTang) * rowVertVector;
					
					panels[panelIdx].position = rowPos + panelVec * pathRadius;
					panels[panelIdx].rotation = Quaternion.LookRotation(panelVec) * Quaternion.AngleAxis(-90, rowTang);
					panels[panelIdx].renderer.enabled = true;
					
					// Each segment uses panelRows·panelCount slots, e.g. 32 for 4×8, so the
					// 500-slot pool covers about 15 segments before the oldest panels are moved.
					panelIdx++;
					if (panelIdx >= panels.Count)
						panelIdx = 0;
				}
			}
		}
	}
	
	/// <summary>
	/// Resyncs the spline's weight if the inspector value changed, then grows the path until
	/// pointIdx &lt; NumPoints-2-leadingEdges; e.g. with leadingEdges 4, pointIdx 10 needs 17
	/// points, four beyond the 13 the segment reads.
	/// </summary>
	public Vector3 GetPosition(int pointIdx, float t) {
		if (pathSpline.BlendWeight != blendWeight)
			pathSpline.BlendWeight = blendWeight;
		
		while (pointIdx >= pathSpline.NumPoints()-2-leadingEdges)
			GeneratePoint();
		
		return pathSpline.GetPosition(pointIdx, t);
	}
	
	/// <summary>
	/// Grows the path on demand the same way as GetPosition before asking the spline for the
	/// direction.
	/// </summary>
	public Vector3 GetTangent(int pointIdx, float t) {
		if (pathSpline.BlendWeight != blendWeight)
			pathSpline.BlendWeight = blendWeight;
		
		while (pointIdx >= pathSpline.NumPoints()-2-leadingEdges)
			GeneratePoint();
		
		return pathSpline.GetTangent(pointIdx, t);
	}
}

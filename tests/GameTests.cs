using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class GameTests {
	// PathManager keeps its instance and boosts in statics, so the scene is built once and shared.
	// Every point gets a boost, the first ones in Awake too. The tests make fewer than 30 points,
	// so their 16 panels a point never wrap round the pool of 500.
	static BikeController bike = Program.BuildScene(1);
	static PathManager path = PathManager.Instance;
	
	[Fact]
	public void StartFillsThePoolAndWallsThePath() {
		List<Transform> panels = typeof(PathManager).GetField("panels", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(path) as List<Transform>;
		// A second scene wakes a pool of its own and leaves this one be
		Thread second = new Thread(() => Program.BuildScene(0));
		second.IsBackground = true;
		second.Start();
		Assert.True(second.Join(10000), "the second scene never woke");
		Assert.Equal(500, panels.Count);
		Assert.All(panels, panel => Assert.Same(path.transform, panel.parent));
		// The first ring stands round the first usable point, the seed at the origin
		for (int j = 0; j != path.panelCount; j++) {
			Assert.True(panels[j].renderer.enabled);
			Assert.Equal(path.pathRadius, panels[j].position.magnitude, 3);
		}
		Assert.NotEmpty(PathManager.boosts);
		Assert.All(PathManager.boosts, boost => Assert.Same(path.transform, boost.transform.parent));
	}
	
	[Fact]
	public void PathGrowsAheadOfWhatIsAsked() {
		// Points move on pointXStep in x, and the curve keeps even steps straight
		int last = NumPoints() - 1;
		Assert.Equal(10 * (last - 1) + 5f, path.GetPosition(last, 0.5f).x, 2);
		
		// One more segment makes one more point, and its boost is listed
		int boosts = PathManager.boosts.Count;
		Vector3 tangent = path.GetTangent(last + 1, 0.5f);
		Assert.Equal(boosts + 1, PathManager.boosts.Count);
		Assert.Equal(1f, tangent.magnitude, 3);
		
		// Weight 0 eases straight from one point to the next
		path.blendWeight = 0;
		Vector3 middle = path.GetPosition(last, 0.5f);
		AssertNear((path.GetPosition(last, 0) + path.GetPosition(last, 1)) * 0.5f, middle);
		path.blendWeight = 0.5f;
	}
	
	// Marks each clutter placed once it is added to the prefab
	class Placed : MonoBehaviour {
		public static List<Transform> all = new List<Transform>();
		
		void Awake() {
			all.Add(transform);
		}
	}
	
	[Fact]
	public void ClutterStandsOutsideTheWalls() {
		// A narrow tube, so that no bend of the path comes as near as the clutter
		Transform clutter = path.clutterPrefabs[0];
		clutter.gameObject.AddComponent(typeof(Placed));
		clutter.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		path.pathRadius = 2;
		int first = NumPoints() - 3;
		path.GetPosition(first + 6, 0);
		path.pathRadius = 10;
		
		List<Vector3> centreLine = new List<Vector3>();
		for (int i = first; i <= first + 6; i++) {
			for (int k = 0; k <= 100; k++)
				centreLine.Add(path.GetPosition(i, k / 100f));
		}
		Assert.NotEmpty(Placed.all);
		foreach (Transform placed in Placed.all) {
			float nearest = float.MaxValue;
			foreach (Vector3 point in centreLine)
				nearest = Math.Min(nearest, (placed.position - point).magnitude);
			Assert.True(nearest >= 2, placed.position + " stands " + nearest + " from the centre line");
		}
	}
	
	[Fact]
	public void SplineMeetsItsMiddlePointsAndRefusesBadIndices() {
		Spline spline = FivePoints();
		AssertNear(new Vector3(10, 0, 0), spline.GetPosition(1, 0));
		AssertNear(new Vector3(20, 10, 0), spline.GetPosition(1, 1));
		// Weight 0.5 swings past the chord's middle; weight 0 meets it
		AssertNear(new Vector3(15, 5.625f, 0), spline.GetPosition(1, 0.5f));
		spline.BlendWeight = 0;
		AssertNear(new Vector3(15, 5, 0), spline.GetPosition(1, 0.5f));
		
		Assert.Throws<UnityException>(() => spline.GetPoint(-1));
		Assert.Throws<UnityException>(() => spline.GetPoint(5));
		Assert.Throws<UnityException>(() => spline.GetPosition(0, 0));
		Assert.Throws<UnityException>(() => spline.GetPosition(3, 0));
		Assert.Throws<UnityException>(() => spline.GetTangent(5, 0));
	}
	
	[Fact]
	public void DebugDrawDrawsARayForEachSegment() {
		StringWriter drawn = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(drawn);
		try {
			FivePoints().DebugDraw();
		} finally {
			Console.SetOut(console);
		}
		Assert.Equal(2, drawn.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
	}
	
	[Fact]
	public void MouseSteersTheBikeAlongTheTube() {
		Time.deltaTime = 0.25f;
		Frame(3, 1);
		Assert.Equal(new Vector2(3, 1), bike.steerInput);
		// A quarter of the first segment on, and steered off the centre line
		Vector3 centre = path.GetPosition(1, 0.25f * bike.speed);
		Assert.Equal(Math.Sqrt(10) * bike.steerSpeed, (bike.transform.position - centre).magnitude, 3);
		
		Frame(0, 0);
		Assert.True(bike.transform.position.x > centre.x);
	}
	
	// The points the path holds so far
	static int NumPoints() {
		Spline spline = typeof(PathManager).GetField("pathSpline", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(path) as Spline;
		return spline.NumPoints();
	}
	
	static void Frame(float mouseX, float mouseY) {
		Input.axes["Mouse X"] = mouseX;
		Input.axes["Mouse Y"] = mouseY;
		bike.gameObject.SendMessage("Update");
	}
	
	static Spline FivePoints() {
		Spline spline = new Spline();
		spline.AddPoint(new Vector3(0, 0, 0));
		spline.AddPoint(new Vector3(10, 0, 0));
		spline.AddPoint(new Vector3(20, 10, 0));
		spline.AddPoint(new Vector3(30, 0, 0));
		spline.AddPoint(new Vector3(40, 0, 0));
		return spline;
	}
	
	static void AssertNear(Vector3 expected, Vector3 actual) {
		Assert.True((expected - actual).magnitude < 1e-3f, actual + " is not " + expected);
	}
}

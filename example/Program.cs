// The engine's part: builds the scene, wakes it, and runs a frame for each line of mouse movement.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program {
	
	// Builds the scene with the values the inspector would hold, then sends Awake
	public static BikeController BuildScene(float boostChance) {
		GameObject panel = new GameObject("Panel");
		panel.AddComponent(typeof(Renderer));
		GameObject clutter = new GameObject("Clutter");
		clutter.transform.localScale = new Vector3(2, 2, 2);
		GameObject boost = new GameObject("Boost");
		boost.AddComponent(typeof(Boost));
		
		GameObject pathObject = new GameObject("PathManager");
		PathManager path = pathObject.AddComponent(typeof(PathManager)) as PathManager;
		path.pointXStep = 10;
		path.pointMaxAngle = 45;
		path.blendWeight = 0.5f;
		path.clutterPrefabs = new List<Transform>();
		path.clutterPrefabs.Add(clutter.transform);
		path.boostPrefab = boost.transform;
		path.boostChance = boostChance;
		path.panelPrefab = panel.transform;
		path.panelRows = 2;
		path.panelCount = 8;
		
		GameObject bike = new GameObject("Bike");
		// The mouse reaches the bike in the same frame
		bike.AddComponent(typeof(PlayerController));
		BikeController bikeController = bike.AddComponent(typeof(BikeController)) as BikeController;
		
		pathObject.SendMessage("Awake");
		bike.SendMessage("Awake");
		return bikeController;
	}
	
	static void Main() {
		BikeController bike = BuildScene(0.5f);
		
		// Each line "dx dy" is one frame's mouse movement
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] delta = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			Input.axes["Mouse X"] = float.Parse(delta[0], CultureInfo.InvariantCulture);
			Input.axes["Mouse Y"] = float.Parse(delta[1], CultureInfo.InvariantCulture);
			Time.deltaTime = 0.1f;
			bike.gameObject.SendMessage("Update");
			Console.WriteLine("steer " + bike.steerInput + " position " + bike.transform.position);
		}
		Console.WriteLine("boosts " + PathManager.boosts.Count);
	}
}

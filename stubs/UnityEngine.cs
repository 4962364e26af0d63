// Stand-in for the UnityEngine members that these scripts call. The engine can't run here and is
// not rebuilt: the host (example/) builds the scene, sends Awake and Update, and sets Time and Input.
using System;
using System.Collections.Generic;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine {
	public struct Vector2 {
		public float x;
		public float y;
		
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public override string ToString() { return String.Format("({0:F2}, {1:F2})", x, y); }
	}
	
	public struct Vector3 {
		public float x;
		public float y;
		public float z;
		
		public static readonly Vector3 zero = new Vector3(0, 0, 0);
		public static readonly Vector3 up = new Vector3(0, 1, 0);
		
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		
		public static Vector3 Cross(Vector3 a, Vector3 b) {
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
		
		// Too short a vector normalizes to zero
		public static Vector3 Normalize(Vector3 value) {
			float mag = value.magnitude;
			return mag > 1e-5f ? value * (1 / mag) : zero;
		}
		
		public void Normalize() { this = Normalize(this); }
		public override string ToString() { return String.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}
	
	public struct Quaternion {
		N.Quaternion q;
		
		Quaternion(N.Quaternion q) { this.q = q; }
		
		public static readonly Quaternion identity = new Quaternion(N.Quaternion.Identity);
		
		// Turns angle degrees about axis
		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			N.Vector3 unitAxis = N.Vector3.Normalize(new N.Vector3(axis.x, axis.y, axis.z));
			return new Quaternion(N.Quaternion.CreateFromAxisAngle(unitAxis, angle * Mathf.Deg2Rad));
		}
		
		// Turns +z onto forward with +y kept towards Vector3.up
		public static Quaternion LookRotation(Vector3 forward) {
			Vector3 f = Vector3.Normalize(forward);
			Vector3 r = Vector3.Normalize(Vector3.Cross(Vector3.up, f));
			Vector3 u = Vector3.Cross(f, r);
			N.Matrix4x4 basis = new N.Matrix4x4(r.x, r.y, r.z, 0, u.x, u.y, u.z, 0, f.x, f.y, f.z, 0, 0, 0, 0, 1);
			return new Quaternion(N.Quaternion.CreateFromRotationMatrix(basis));
		}
		
		// a * b turns by b first, then by a
		public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(a.q * b.q); }
		
		public static Vector3 operator *(Quaternion rotation, Vector3 point) {
			N.Vector3 turned = N.Vector3.Transform(new N.Vector3(point.x, point.y, point.z), rotation.q);
			return new Vector3(turned.X, turned.Y, turned.Z);
		}
	}
	
	public static class Mathf {
		public const float Deg2Rad = (float)Math.PI / 180;
		
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static float Clamp01(float value) { return Math.Clamp(value, 0, 1); }
	}
	
	public static class Random {
		static System.Random generator = new System.Random();
		
		/// <summary>
		/// Never returns 1 in this stub, unlike Unity's Random.value, whose range includes 1.
		/// </summary>
		public static float value { get { return (float)generator.NextDouble(); } }
		
		// max is left out
		public static int Range(int min, int max) { return generator.Next(min, max); }
		
		// Uniform over the unit disc
		public static Vector2 insideUnitCircle {
			get {
				double radius = Math.Sqrt(generator.NextDouble());
				double angle = 2 * Math.PI * generator.NextDouble();
				return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
			}
		}
	}
	
	public class UnityException : Exception {
		public UnityException(string message) : base(message) { }
	}
	
	public static class Debug {
		// No renderer runs here, so each ray is written out as a line
		public static void DrawRay(Vector3 start, Vector3 dir) { Console.WriteLine("Ray " + start + " " + dir); }
	}
	
	// The host sets these for each frame
	public static class Time {
		public static float deltaTime;
	}
	
	public static class Input {
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		
		public static float GetAxis(string axisName) {
			float value;
			// An axis never set gives 0 here, unlike Unity, which throws for an axis name it
			// doesn't know.
			axes.TryGetValue(axisName, out value);
			return value;
		}
	}
	
	public class Object {
		public string name;
		
		/// <summary>
		/// Only a null check, while Unity also gives false for a destroyed object.
		/// </summary>
		public static implicit operator bool(Object exists) { return exists != null; }
		
		public static Object FindObjectOfType(Type type) {
			foreach (GameObject gameObject in GameObject.live) {
				foreach (Component component in gameObject.components) {
					if (type.IsInstanceOfType(component))
						return component;
				}
			}
			return null;
		}
		
		public static Object Instantiate(Object original) {
			Transform source = original as Transform;
			return Instantiate(original, source.position, source.rotation);
		}
		
		// Clones the original's GameObject with copies of its components, then wakes the clone
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			Transform source = original as Transform;
			GameObject clone = new GameObject(source.gameObject.name + "(Clone)");
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			clone.transform.localScale = source.localScale;
			// Copies only the original's own components, field by field with MemberwiseClone, so
			// lists they refer to stay shared with the original; Unity also clones child objects.
			foreach (Component component in source.gameObject.components) {
				if (component is Transform)
					continue;
				Component copy = component.MemberwiseClone() as Component;
				copy.gameObject = clone;
				clone.components.Add(copy);
			}
			clone.SendMessage("Awake");
			return clone.transform;
		}
	}
	
	public class GameObject : Object {
		internal static List<GameObject> live = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public Transform transform;
		
		public GameObject(string name) {
			this.name = name;
			transform = AddComponent(typeof(Transform)) as Transform;
			live.Add(this);
		}
		
		// Wakes nothing: the host sets the fields first, then sends Awake
		public Component AddComponent(Type componentType) {
			// Unity calls Awake inside AddComponent, but here it runs only when Awake is sent.
			Component component = Activator.CreateInstance(componentType) as Component;
			component.gameObject = this;
			components.Add(component);
			return component;
		}
		
		public T GetComponent<T>() where T : Component {
			foreach (Component component in components) {
				if (component is T)
					return component as T;
			}
			return null;
		}
		
		// Calls the method, public or not, on each component that has it
		public void SendMessage(string methodName) {
			// The snapshot leaves out components that the called methods add, and a message no
			// component takes is dropped silently, where Unity logs an error.
			foreach (Component component in components.ToArray()) {
				MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method != null)
					method.Invoke(component, null);
			}
		}
	}
	
	public class Component : Object {
		public GameObject gameObject;
		
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}
	
	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		/// <summary>
		/// Only a stored reference: position here is absolute and doesn't follow parent, whereas
		/// Unity moves children with their parent.
		/// </summary>
		public Transform parent;
	}
	
	public class Renderer : Component {
		public bool enabled = true;
	}
	
	public class MonoBehaviour : Component { }
}

// A plain stand-in of the Unity engine, not the engine: what the game's scripts call, a scene of
// live objects and a frame loop (Engine) that the host drives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Audio;

namespace UnityEngine {
	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header){}
	}

	public enum KeyCode { None, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, F5 }

	public record struct Rect(float x, float y, float width, float height);

	public record struct Color(string name) {
		public static Color black = new("black"), yellow = new("yellow");
	}

	public record struct Vector3(float x, float y, float z) {
		public static Vector3 up = new(0, 1, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public override string ToString() => $"({x}, {y}, {z})";
	}

	// A rotation kept plainly as the axis that it points forward.
	public record struct Quaternion(Vector3 forward) {
		public static Quaternion identity = new(new(0, 0, 1));
		public static Quaternion LookRotation(Vector3 forward) => new(forward);
	}

	public static class Time {
		public static float deltaTime;
	}

	public static class Input {
		public static KeyCode pressed;
		public static bool GetKeyDown(KeyCode key) => key == pressed;
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class GUI {
		public static Color color;
		public static void Label(Rect position, string text) => Console.WriteLine(text);
	}

	public static class Gizmos {
		public static Color color;
		public static void DrawCube(Vector3 center, Vector3 size) => Console.WriteLine($"Gizmo: {color.name} cube {size} at {center}");
	}

	public static class Engine {
		public static List<GameObject> objects = new();

		public static void Frame(float seconds, KeyCode key = KeyCode.None){
			Time.deltaTime = seconds;
			Input.pressed = key;
			Send("Update");
			Send("OnGUI");
		}

		public static void Send(string message){
			foreach (GameObject o in objects.ToArray()){
				foreach (MonoBehaviour script in o.components.OfType<MonoBehaviour>().ToArray()){
					if (!o.activeSelf || !objects.Contains(o)){
						break;
					}
					if (!script.started && message != "OnDrawGizmos"){
						script.started = true;
						Call(script, "Start");
					}
					Call(script, message);
				}
			}
		}

		static void Call(MonoBehaviour script, string message){
			script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, null);
		}
	}

	public class Object {
		public string name;

		/// <summary>
		/// Copies only name, tag and pose into a new empty object; Unity clones every component and
		/// appends (Clone) to the name.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation){
			GameObject copy = new GameObject(original.name) { tag = original.tag };
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Removes the object at once; Unity delays destruction until after the current frame's
		/// update loop.
		/// </summary>
		public static void Destroy(GameObject obj) => Engine.objects.Remove(obj);

		public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
	}

	public class Transform {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform = new();
		public List<Component> components = new();
		public bool activeSelf = true;
		public bool kept;

		public GameObject(string name){
			this.name = name;
			Engine.objects.Add(this);
		}

		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// A tag that is not defined gives an empty array here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.activeSelf && o.tag == tag).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component {
		public bool started;
	}

	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Component {
		public bool playOnAwake, loop, isPlaying;
		public AudioClip clip;
		public AudioMixerGroup outputAudioMixerGroup;

		public void Play() => isPlaying = true;
	}

	public class Collider : Component {}

	public class Rigidbody : Component {
		public Vector3 velocity;

		// Away from the blast, less with distance; the upwards modifier lowers the blast to lift.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier){
			Vector3 away = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
			float distance = (transform.position - explosionPosition).magnitude;
			if (distance <= explosionRadius){
				velocity += away * (explosionForce * (1 - distance / explosionRadius) / away.magnitude);
			}
		}
	}

	public static class Physics {
		public static Collider[] OverlapSphere(Vector3 position, float radius) => Engine.objects.Where(o => (o.transform.position - position).magnitude <= radius).SelectMany(o => o.components.OfType<Collider>()).ToArray();
	}
}

namespace UnityEngine.Audio {
	public class AudioMixerGroup : Object {}

	public class AudioMixerSnapshot : Object {
		public static AudioMixerSnapshot current;

		/// <summary>
		/// Switches at once and ignores timeToReach; Unity blends to the snapshot over that many
		/// seconds.
		/// </summary>
		public void TransitionTo(float timeToReach) => current = this;
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static string scene;
		// The host fills each scene as it loads: scenes are not written.
		public static Action<string> sceneLoaded;

		/// <summary>
		/// Clears and refills the scene at once; Unity completes the load in the next frame.
		/// </summary>
		public static void LoadScene(string sceneName){
			Engine.objects.RemoveAll(o => !o.kept);
			scene = sceneName;
			sceneLoaded?.Invoke(sceneName);
		}
	}
}

// Stand-in for the Unity engine's scene objects (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): GameObjects with components in one registry of the live scene.
// Not Unity's code; only what the game calls and what a host needs to run it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;

		/// <summary>The GameObjects of the scene that is up, in the order they were made.</summary>
		internal static readonly List<GameObject> scene = new List<GameObject>();

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			GameObject clone = new GameObject(original.name + "(Clone)");
			clone.activeSelf = original.activeSelf;
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			clone.transform.localScale = original.transform.localScale;
			foreach (Component c in original.components.Skip(1)) {
				clone.Attach(c.Clone());
			}
			return clone;
		}

		/// <summary>Removes the object when t seconds of game time have passed.</summary>
		public static void Destroy(GameObject obj, float t = 0f) {
			Host.destroyAt.Add((obj, Time.time + t));
		}

		/// <summary>The components of type T on the GameObjects active in the scene.</summary>
		public static T[] FindObjectsOfType<T>() where T : Component {
			return scene.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
		}

		public static T FindObjectOfType<T>() where T : Component {
			return FindObjectsOfType<T>().FirstOrDefault();
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed;
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get; }

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			Attach(transform);
			scene.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			Attach(c);
			return c;
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		internal void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
			(c as MonoBehaviour)?.Call("Awake");
		}

		internal void Remove() {
			destroyed = true;
			scene.Remove(this);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		internal Component Clone() {
			Component c = (Component)MemberwiseClone();
			if (c is Behaviour b) {
				b.started = false;
			}
			return c;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
		internal bool started;
		public bool isActiveAndEnabled => enabled && !gameObject.destroyed && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour {
		/// <summary>Runs the routine up to its first yield now, and the rest as its waits pass.</summary>
		public void StartCoroutine(IEnumerator routine) {
			Host.Resume(this, routine);
		}

		/// <summary>Nothing here schedules an Invoke, so there is nothing to cancel.</summary>
		public void CancelInvoke(string methodName) {
		}

		/// <summary>Calls a message method (Awake, Start, Update) as Unity does, whatever its access.</summary>
		internal void Call(string message) {
			GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new System.Type[0], null)?.Invoke(this, null);
		}
	}

	public enum Space { World, Self }

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Transform parent;

		public Vector3 forward => rotation * new Vector3(0f, 0f, 1f);
		public Vector3 right => rotation * new Vector3(1f, 0f, 0f);

		/// <summary>Turns by Euler angles in degrees, about the world's axes or the object's own.</summary>
		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) {
			Quaternion turn = Quaternion.Euler(xAngle, yAngle, zAngle);
			rotation = relativeTo == Space.World ? turn * rotation : rotation * turn;
		}
	}
}

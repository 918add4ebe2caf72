// Stand-in for the Unity engine's Camera, Rigidbody, audio, Canvas and Debug. No physics is
// simulated and no sound is made: a Rigidbody adds up the pushes it gets, and an AudioSource logs
// what it plays by the clip's name.
using System;

namespace UnityEngine {

	public class Camera : Behaviour {
		/// <summary>The first camera active in the scene.</summary>
		public static Camera main => FindObjectOfType<Camera>();
	}

	public class Rigidbody : Component {
		public bool isKinematic;
		public bool useGravity = true;
		public bool detectCollisions = true;
		public float mass = 1f;
		public Vector3 force { get; private set; }
		public Vector3 torque { get; private set; }

		public void AddForce(Vector3 f) {
			force += f;
		}

		public void AddTorque(Vector3 t) {
			torque += t;
		}
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;

		public void Play() {
			Debug.Log("sound: " + clip.name + (loop ? " (loop)" : ""));
		}

		public void Stop() {
			Debug.Log("sound: stop " + clip.name);
		}

		public void PlayOneShot(AudioClip oneShot) {
			Debug.Log("sound: " + oneShot.name);
		}
	}

	public static class Canvas {
		/// <summary>Nothing is drawn here, so there is nothing to bring up to date.</summary>
		public static void ForceUpdateCanvases() {
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}
}

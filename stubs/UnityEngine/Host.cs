// Stand-in for the Unity engine's player loop: Time, coroutines with WaitForSeconds, and timed
// Destroy. The host runs the scene one frame at a time with Host.Frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public static class Host {
		private class Routine {
			public MonoBehaviour owner;
			public IEnumerator steps;
			public float resumeAt;
		}

		private static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<(GameObject obj, float at)> destroyAt = new List<(GameObject obj, float at)>();

		// Frame lengths add up in floats, so a wait ends on the frame that reaches it within this.
		private const float slack = 0.0005f;

		internal static void Resume(MonoBehaviour owner, IEnumerator steps) {
			if (steps.MoveNext()) {
				float wait = steps.Current is WaitForSeconds w ? w.seconds : 0f;
				routines.Add(new Routine { owner = owner, steps = steps, resumeAt = Time.time + wait });
			}
		}

		/// <summary>
		/// Runs one frame of the given length: Start for behaviours new to the game, Update for
		/// every active one, then the coroutines and destroys that are due.
		/// </summary>
		public static void Frame(float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			List<MonoBehaviour> behaviours = Object.scene.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour b in behaviours.Where(b => b.isActiveAndEnabled && !b.started)) {
				b.started = true;
				b.Call("Start");
			}
			foreach (MonoBehaviour b in behaviours.Where(b => b.isActiveAndEnabled)) {
				b.Call("Update");
			}
			foreach (Routine r in routines.Where(r => Time.time + slack >= r.resumeAt).ToArray()) {
				routines.Remove(r);
				// A destroyed behaviour's routine is dropped here instead of resumed.
				if (!r.owner.gameObject.destroyed) {
					Resume(r.owner, r.steps);
				}
			}
			foreach (var d in destroyAt.Where(d => Time.time + slack >= d.at).ToArray()) {
				destroyAt.Remove(d);
				d.obj.Remove();
			}
			Input.EndFrame();
		}

		/// <summary>Removes every object of the scene that is up, for a scene load.</summary>
		internal static void Clear() {
			foreach (GameObject go in Object.scene.ToArray()) {
				go.Remove();
			}
			destroyAt.Clear();
		}
	}
}

// Stand-in for the Unity engine's Input and Application: the host sets the axes, the keys that go
// down, the touches and the platform; the system language comes from LANG.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public enum KeyCode { Escape }

	public enum TouchPhase { Began, Moved, Ended }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 deltaPosition;
	}

	public static class Input {
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		/// <summary>The touches of this frame; the host sets them, and they end with the frame.</summary>
		public static Touch[] touches = new Touch[0];

		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;

		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

		/// <summary>Holds an axis at a value until it is set again.</summary>
		public static void SetAxis(string axisName, float value) {
			axes[axisName] = value;
		}

		/// <summary>The key goes down in the next frame.</summary>
		public static void PressKey(KeyCode key) {
			keysDown.Add(key);
		}

		internal static void EndFrame() {
			keysDown.Clear();
			touches = new Touch[0];
		}
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public enum SystemLanguage { English, Italian, Unknown }

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		public static SystemLanguage systemLanguage {
			get {
				string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				return lang.StartsWith("it") ? SystemLanguage.Italian : lang.StartsWith("en") ? SystemLanguage.English : SystemLanguage.Unknown;
			}
		}
	}
}

// Stand-ins for the services that the Unity engine fronts: scene loading (the scenes themselves
// are not here), ads (always ready, each one logged and counted, none shown) and the leaderboard's
// sign-in and scores (kept by board and logged, never sent anywhere).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SceneManagement {

	public struct Scene {
		public string name;
	}

	public static class SceneManager {
		private static Scene active;

		/// <summary>Ends the scene that is up, destroying its objects, and makes the named one active.</summary>
		public static void LoadScene(string sceneName) {
			Host.Clear();
			active = new Scene { name = sceneName };
			Debug.Log("scene: " + sceneName);
		}

		public static Scene GetActiveScene() => active;
	}
}

namespace UnityEngine.Advertisements {

	public static class Advertisement {
		/// <summary>How many ads have been shown.</summary>
		public static int shown { get; private set; }

		public static bool IsReady() => true;

		public static void Show() {
			shown++;
			Debug.Log("ad: shown (" + shown + ")");
		}
	}
}

namespace UnityEngine.SocialPlatforms {

	public class LocalUser {
		/// <summary>Signed out until the host signs the player in.</summary>
		public bool authenticated;
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter {

	/// <summary>Named by the game's usings only; nothing here uses it.</summary>
	public class GameCenterPlatform {
	}
}

namespace UnityEngine {

	public static class Social {
		public static readonly LocalUser localUser = new LocalUser();

		/// <summary>Every score reported, by leaderboard id.</summary>
		public static readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

		public static void ReportScore(long score, string board, Action<bool> callback) {
			if (!scores.ContainsKey(board)) {
				scores[board] = new List<long>();
			}
			scores[board].Add(score);
			Debug.Log("leaderboard " + board + ": " + score);
			callback(true);
		}
	}
}

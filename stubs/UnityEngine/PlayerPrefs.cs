// Stand-in for the Unity engine's PlayerPrefs: integers by key, kept in PlayerPrefs.txt in the
// working directory ("key=value" a line), so that they survive a restart.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {

	public static class PlayerPrefs {
		private const string file = "PlayerPrefs.txt";

		private static Dictionary<string, int> Load() {
			return File.Exists(file)
				? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
				: new Dictionary<string, int>();
		}

		public static int GetInt(string key, int defaultValue = 0) {
			return Load().TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) {
			Dictionary<string, int> prefs = Load();
			prefs[key] = value;
			File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
		}

		public static void DeleteAll() {
			File.Delete(file);
		}
	}
}

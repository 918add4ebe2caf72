// The start: does the engine's part for the level scene, which Unity would load and run. It lays
// the scene out in code, with blank placeholders for the art, and plays it from commands typed one
// a line (see README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Esempio {

	private const float frame = 0.1f;

	private const string uso = "commands: wait S | axis H V | touch DX DY | escape | score N | miss";

	/// <summary>
	/// Loads the level scene and lays it out as the Unity scene holds it; its LevelController
	/// starts with the first frame.
	/// </summary>
	public static LevelController creaScena() {
		SceneManager.LoadScene ("level");
		GameObject camera = new GameObject ("Main Camera");
		camera.AddComponent<Camera> ();
		camera.AddComponent<AudioSource> ();
		camera.transform.position = new Vector3 (0f, 0f, -10f);
		new GameObject ("Circle").AddComponent<Circle> ();
		new GameObject ("CircleSecondary").AddComponent<CircleSecondary> ();

		LevelController lc = new GameObject ("LevelController").AddComponent<LevelController> ();
		lc.players = new GameObject[10];
		for (int i = 0; i < lc.players.Length; i++) {
			lc.players [i] = new GameObject ("figura" + (i + 1));
		}
		// Prefabs are not part of the scene: an inactive holder keeps them out of it.
		GameObject prefabs = new GameObject ("prefabs");
		prefabs.SetActive (false);
		string[] colori = { "rossa", "blu", "verde", "gialla", "viola", "arancione" };
		lc.palline = colori.Select (colore => {
			GameObject pallina = new GameObject ("pallina_" + colore);
			pallina.AddComponent<Rigidbody> ();
			pallina.transform.parent = prefabs.transform;
			return pallina;
		}).ToArray ();
		// Five cannons on a circle round the figure, each facing it.
		Transform[] cannoni = new Transform[5];
		for (int i = 0; i < cannoni.Length; i++) {
			cannoni [i] = new GameObject ("cannone" + (i + 1)).transform;
			cannoni [i].rotation = Quaternion.Euler (0f, i * 72f + 180f, 0f);
			cannoni [i].position = cannoni [i].forward * -10f;
		}
		lc.cannone1 = cannoni [0];
		lc.cannone2 = cannoni [1];
		lc.cannone3 = cannoni [2];
		lc.cannone4 = cannoni [3];
		lc.cannone5 = cannoni [4];

		// Every Text and AudioClip field gets its own, named after the field.
		foreach (FieldInfo campo in typeof(LevelController).GetFields ()) {
			if (campo.FieldType == typeof(Text)) {
				campo.SetValue (lc, new GameObject (campo.Name).AddComponent<Text> ());
			} else if (campo.FieldType == typeof(AudioClip)) {
				campo.SetValue (lc, new AudioClip { name = campo.Name });
			}
		}
		lc.interfaccia_endgame = pannello ("interfaccia_endgame", lc.endText);
		lc.interfaccia_wingame = pannello ("interfaccia_wingame", lc.winText);
		lc.interfaccia_completed = pannello ("interfaccia_completed", lc.completedText);
		lc.interfaccia_tutorial = pannello ("interfaccia_tutorial", lc.tutorialText);
		lc.menubutton = new GameObject ("menubutton");
		lc.menubutton.AddComponent<Button> ();
		return lc;
	}

	private static GameObject pannello(string nome, Text testo) {
		GameObject pannello = new GameObject (nome);
		testo.transform.parent = pannello.transform;
		return pannello;
	}

	/// <summary>
	/// Plays the level scene: an optional level number is handed over as the previous level's
	/// end would, then each command read runs and what the player would see is printed.
	/// </summary>
	public static void Main(string[] args) {
		if (args.Length > 0) {
			GlobalData.livello = int.Parse (args [0]);
		}
		// The game's menu signs the player in to the leaderboard.
		Social.localUser.authenticated = true;
		LevelController lc = creaScena ();
		Host.Frame (0f);
		mostra (lc);
		string riga;
		// The run ends with the level scene, when another one loads.
		while (SceneManager.GetActiveScene ().name == "level" && (riga = Console.ReadLine ()) != null) {
			string[] parole = riga.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			float[] n = parole.Skip (1).Select (p => float.TryParse (p, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : float.NaN).ToArray ();
			if (parole.Length == 0 || n.Any (float.IsNaN)) {
				Console.WriteLine (uso);
				continue;
			}
			switch ((parole [0], n.Length)) {
			case ("wait", 1):
				aspetta (n [0]);
				break;
			case ("axis", 2):
				Input.SetAxis ("Horizontal", n [0]);
				Input.SetAxis ("Vertical", n [1]);
				break;
			case ("touch", 2):
				tocca (n [0], n [1]);
				break;
			case ("escape", 0):
				escape ();
				break;
			case ("score", 1) when n [0] == (int)n [0]:
				lc.addScore ((int)n [0]);
				break;
			case ("miss", 0):
				lc.endgame ();
				break;
			default:
				Console.WriteLine (uso);
				continue;
			}
			mostra (lc);
		}
	}

	/// <summary>Runs the given seconds of game time, a frame each 0.1 s.</summary>
	public static void aspetta(float secondi) {
		for (int i = 0; i < Math.Round (secondi / frame); i++) {
			Host.Frame (frame);
		}
	}

	/// <summary>From now on the game is on Android; one frame with a touch moved by (dx, dy).</summary>
	public static void tocca(float dx, float dy) {
		Application.platform = RuntimePlatform.Android;
		Input.touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2 (dx, dy) } };
		Host.Frame (frame);
	}

	/// <summary>One frame with Escape pressed.</summary>
	public static void escape() {
		Input.PressKey (KeyCode.Escape);
		Host.Frame (frame);
	}

	/// <summary>Prints what the player sees, and the saved progress.</summary>
	private static void mostra(LevelController lc) {
		string scena = SceneManager.GetActiveScene ().name;
		string salvato = "saved level " + PlayerPrefs.GetInt (GlobalData.LIVELLO) + " | GlobalData.livello " + GlobalData.livello + " | scene " + scena;
		if (scena != "level") {
			Console.WriteLine (FormattableString.Invariant ($"[{Time.time:0.0} s] {salvato}"));
			return;
		}
		GameObject[] pannelli = { lc.interfaccia_wingame, lc.interfaccia_endgame, lc.interfaccia_completed };
		Text[] testi = { lc.winText, lc.endText, lc.completedText };
		int finale = Array.FindIndex (pannelli, p => p.activeSelf);
		Console.WriteLine (FormattableString.Invariant ($"[{Time.time:0.0} s] {lc.livelloText.text} | {(lc.percentualeText.gameObject.activeSelf ? lc.percentualeText.text : "(no percentage)")}")
			+ (lc.interfaccia_tutorial.activeSelf ? " | tutorial: " + lc.tutorialText.text : "")
			+ (finale >= 0 ? " | panel " + pannelli [finale].name + ": " + testi [finale].text : "")
			+ " | menu button " + (lc.menubutton.GetComponent<Button> ().interactable ? "on" : "off")
			+ " | balls " + UnityEngine.Object.FindObjectsOfType<Rigidbody> ().Length);
		Console.WriteLine ("figure " + lc.players.First (p => p.activeSelf).transform.rotation
			+ " | circle " + UnityEngine.Object.FindObjectOfType<Circle> ().transform.rotation
			+ " | circle secondary " + UnityEngine.Object.FindObjectOfType<CircleSecondary> ().transform.rotation);
		Console.WriteLine (salvato);
	}
}

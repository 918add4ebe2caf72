// Each test lays out the level scene with the example's Esempio.creaScena and runs frames through
// the engine stand-in. Its state is shared, so the tests run one at a time, each on a fresh scene.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance for each test, so the constructor runs before every test.
/// </summary>
public class LevelTests {

	/// <summary>
	/// Debug.Log writes to Console, so this log gets every sound, ad and scene line for counting.
	/// </summary>
	private readonly StringWriter log = new StringWriter ();

	public LevelTests() {
		// Resets the static state that tests share. Advertisement.shown and Social.scores are
		// never reset, so tests take a count before they act and compare against it.
		Console.SetOut (log);
		Environment.SetEnvironmentVariable ("LANG", "en_US.UTF-8");
		PlayerPrefs.DeleteAll ();
		GlobalData.livello = 0;
		Input.SetAxis ("Horizontal", 0f);
		Input.SetAxis ("Vertical", 0f);
		Application.platform = RuntimePlatform.LinuxPlayer;
		Social.localUser.authenticated = true;
	}

	/// <summary>
	/// A positive salvato is written as saved progress first. The level is then set as if the
	/// previous level had handed it over. The zero-length frame runs Start without moving Time.time
	/// forward.
	/// </summary>
	private static LevelController gioca(int livello, int salvato = 0) {
		if (salvato > 0) {
			PlayerPrefs.SetInt (GlobalData.LIVELLO, salvato);
		}
		GlobalData.livello = livello;
		LevelController lc = Esempio.creaScena ();
		Host.Frame (0f);
		return lc;
	}

	private static int[] figure(LevelController lc) => Enumerable.Range (0, lc.players.Length).Where (i => lc.players [i].activeSelf).ToArray ();

	/// <summary>
	/// Only objects active in the hierarchy are found. The prefabs sit under an inactive holder, so
	/// only balls the cannons have fired are counted.
	/// </summary>
	private static Rigidbody[] palline() => UnityEngine.Object.FindObjectsOfType<Rigidbody> ();

	private static Transform anello<T>() where T : Anello => UnityEngine.Object.FindObjectOfType<T> ().transform;

	private static bool menu(LevelController lc) => lc.menubutton.GetComponent<Button> ().interactable;

	private static string scena => SceneManager.GetActiveScene ().name;

	/// <summary>
	/// Only whole lines are counted after trimming, so "sound: snd_point" does not also count a
	/// longer line that starts the same way.
	/// </summary>
	private int volte(string riga) => log.ToString ().Split ('\n').Count (l => l.Trim () == riga);

	private static int punteggi() => Social.scores.Values.Sum (l => l.Count);

	[Fact]
	public void StartsTheSavedLevelWithItsFigureAndMusic() {
		// Handed-over level 0 yields to the saved level 4. The figure index is (4 − 1) % 27 / 3 =
		// 1.
		LevelController lc = gioca (0, 4);
		Assert.Equal (new[] { 1 }, figure (lc));
		Assert.Equal ("LEVEL 4", lc.livelloText.text);
		Assert.Equal ("0 %", lc.percentualeText.text);
		Assert.All (new[] { lc.interfaccia_wingame, lc.interfaccia_endgame, lc.interfaccia_completed, lc.interfaccia_tutorial }, p => Assert.False (p.activeSelf));
		Assert.Equal (1, new[] { "musica1", "musica2", "musica3" }.Sum (m => volte ("sound: " + m + " (loop)")));
	}

	[Fact]
	public void TutorialShowsItsTextsOnLevelsOneAndTwoOnly() {
		// Level 2 shows the tutorial. Texts a to g each take 5 s, and after the seventh the panel
		// hides. Level 3 has no tutorial.
		LevelController lc = gioca (2);
		Assert.Equal ("Tutorial", lc.tutorialText.text);
		foreach (char c in "abcdefg") {
			Esempio.aspetta (5f);
			Assert.True (lc.interfaccia_tutorial.activeSelf);
			Assert.Equal (Translate.Instance.getString ("tutorial_" + c), lc.tutorialText.text);
		}
		Esempio.aspetta (5f);
		Assert.False (lc.interfaccia_tutorial.activeSelf);
		Assert.False (gioca (3).interfaccia_tutorial.activeSelf);
	}

	[Fact]
	public void CannonsFireTheLevelsBallsUntilTheLevelEnds() {
		LevelController lc = gioca (1);
		// No ball is fired by 0.9 s. By 5.0 s there are two, drawn from the first three prefabs
		// and fired from cannon 1 or 2.
		Esempio.aspetta (0.9f);
		Assert.Empty (palline ());
		Esempio.aspetta (4.1f);
		Assert.Equal (2, palline ().Length);
		foreach (Rigidbody rb in palline ()) {
			Assert.Contains (rb.gameObject.name, lc.palline.Take (3).Select (p => p.name + "(Clone)"));
			Transform cannone = new[] { lc.cannone1, lc.cannone2 }.Single (c => c.position.Equals (rb.transform.position));
			Assert.InRange (rb.force.magnitude, 129.99f, 189.01f);
			// Comparing at two decimals through ToString ignores float noise in the normalised
			// force.
			Assert.Equal (cannone.forward.ToString (), (rb.force * (1f / rb.force.magnitude)).ToString ());
			Assert.NotEqual (0f, rb.torque.magnitude);
		}
		// Level 1's target is 15, so this ends the level and no more balls come in the next 10 s.
		lc.addScore (15);
		Esempio.aspetta (10f);
		Assert.Equal (2, palline ().Length);
	}

	[Fact]
	public void ArrowKeysTurnTheFigureAndTheRings() {
		Transform figura = gioca (3).players [0].transform;
		Input.SetAxis ("Horizontal", -1f);
		Esempio.aspetta (1f);
		// Ten 0.1 s frames at full axis give a forward.x of 0.5, which is sin 30°.
		Assert.Equal (0.5f, figura.forward.x, 3);
		Assert.True (anello<Circle> ().rotation.y < 0f);
		Input.SetAxis ("Horizontal", 0f);
		Input.SetAxis ("Vertical", 1f);
		Esempio.aspetta (2f);
		Assert.True (figura.forward.y < 0f);
		Assert.True (anello<CircleSecondary> ().rotation.x < 0f);
	}

	[Fact]
	public void TouchDragsTurnTheFigureAndTheRingsOnAndroid() {
		Transform figura = gioca (3).players [0].transform;
		Input.SetAxis ("Horizontal", 1f);
		// Switches the platform to Android for the rest of the test. The drag turns the figure at
		// once. The held axis then leaves it unchanged over the next second, and a reversed drag
		// reverses both rings.
		Esempio.tocca (-10f, 5f);
		Quaternion girata = figura.rotation;
		Assert.True (figura.forward.x > 0f && figura.forward.y < 0f);
		Esempio.aspetta (1f);
		Assert.Equal (girata, figura.rotation);
		Assert.True (anello<Circle> ().rotation.y < 0f);
		Assert.True (anello<CircleSecondary> ().rotation.x < 0f);
		Esempio.tocca (10f, -5f);
		Esempio.aspetta (2f);
		Assert.True (anello<Circle> ().rotation.y > 0f);
		Assert.True (anello<CircleSecondary> ().rotation.x > 0f);
	}

	[Fact]
	public void EscapeLoadsTheMenu() {
		gioca (3);
		Esempio.escape ();
		Assert.Equal ("menu", scena);
	}

	[Fact]
	public void ScoreShowsThePercentageAndEndsTheLevelAtTheTarget() {
		LevelController lc = gioca (3);
		// Level 3's target is 15, so 3 points give 3 / 15 = 20 %. A total of 14 does not win and
		// 15 does.
		lc.addScore (3);
		Assert.Equal ("20 %", lc.percentualeText.text);
		Assert.Equal (1, volte ("sound: snd_point"));
		lc.addScore (11);
		Assert.Equal (0, volte ("sound: snd_wingame"));
		lc.addScore (1);
		Assert.Equal ("100 %", lc.percentualeText.text);
		Assert.Equal (1, volte ("sound: snd_wingame"));
	}

	[Fact]
	public void WinningReportsSavesAndHandsOverTheNextLevel() {
		LevelController lc = gioca (3);
		int annunci = Advertisement.shown;
		lc.addScore (15);
		Assert.Single (log.ToString ().Split ('\n'), l => l.StartsWith ("sound: stop musica"));
		// The leaderboard gets the won level's number. Progress and the handed-over level both
		// move on to the next level.
		Assert.Equal (3, Social.scores [LeaderBoardManager.leaderboard_magnetic_brain].Last ());
		Assert.Equal (4, PlayerPrefs.GetInt (GlobalData.LIVELLO));
		Assert.Equal (4, GlobalData.livello);
		Assert.Equal (1, volte ("sound: snd_wingame"));
		Assert.False (menu (lc));
		// Level 3 is a multiple of winads, so an ad shows within 4 s. Only after that does the
		// panel show and the menu button turn on.
		Esempio.aspetta (4f);
		Assert.Equal (annunci + 1, Advertisement.shown);
		Assert.True (lc.interfaccia_wingame.activeSelf);
		Assert.True (menu (lc));
	}

	[Fact]
	public void LosingDropsTheBallsAndHandsOverTheSameLevel() {
		LevelController lc = gioca (4);
		Esempio.aspetta (6f);
		Rigidbody[] sparate = palline ();
		Assert.NotEmpty (sparate);
		int annunci = Advertisement.shown;
		lc.endgame ();
		// On a loss, fired balls fall with gravity and no collisions, at a mass from 6 up to 40.
		Assert.All (sparate, rb => Assert.True (rb.useGravity && !rb.detectCollisions && rb.mass >= 6f && rb.mass < 40f));
		Assert.False (lc.percentualeText.gameObject.activeSelf);
		Assert.Equal (4, GlobalData.livello);
		Assert.Equal (1, volte ("sound: snd_endgame"));
		Assert.False (menu (lc));
		Esempio.aspetta (1.9f);
		Assert.Equal (sparate.Length, palline ().Length);
		// At 6 + 1.9 = 7.9 s the balls are still there. The frame that reaches 8.0 s removes them,
		// 2 s after the loss.
		Esempio.aspetta (0.1f);
		Assert.Empty (palline ());
		Assert.Equal (annunci + 1, Advertisement.shown);
		Esempio.aspetta (2f);
		Assert.True (lc.interfaccia_endgame.activeSelf);
		Assert.True (menu (lc));
	}

	[Fact]
	public void WinningLevelOneHundredCompletesTheGameAndLoadsTheCredits() {
		LevelController lc = gioca (100);
		// Level 100's target is 70. Winning it shows the completed panel instead of the win panel,
		// and loads credits at 7.0 s, not 6.9 s.
		lc.addScore (70);
		Assert.Equal (3, new[] { "snd_completed", "snd_completed1", "music_completed" }.Sum (c => volte ("sound: " + c)));
		Assert.True (lc.interfaccia_completed.activeSelf);
		Assert.False (lc.interfaccia_wingame.activeSelf);
		Esempio.aspetta (6.9f);
		Assert.Equal ("level", scena);
		Esempio.aspetta (0.1f);
		Assert.Equal ("credits", scena);
	}

	[Fact]
	public void EachLevelShowsItsFigureOverTheCycle() {
		for (int livello = 1; livello <= 100; livello++) {
			// Figures cycle every 27 levels, three levels each. For example, level 31 gives 30 %
			// 27 / 3 = 1. Level 100 uses the tenth figure.
			Assert.Equal (new[] { livello == 100 ? 9 : (livello - 1) % 27 / 3 }, figure (gioca (livello)));
		}
	}

	[Fact]
	public void EachBandFromItsFirstToItsLastLevelHasItsTarget() {
		// The band start levels end with 101 as the end marker. Each band's first and last level
		// must fall just short with target − 1 and reach 100 % with the target. For example,
		// levels 4 and 8 both need 20.
		int[] inizio = { 1, 4, 9, 14, 19, 26, 31, 35, 39, 43, 49, 53, 57, 63, 67, 71, 75, 80, 85, 89, 95, 100, 101 };
		int[] target = { 15, 20, 25, 30, 35, 38, 40, 40, 45, 48, 48, 50, 50, 55, 55, 60, 60, 65, 65, 68, 70, 70 };
		for (int b = 0; b < target.Length; b++) {
			foreach (int livello in new[] { inizio [b], inizio [b + 1] - 1 }) {
				LevelController lc = gioca (livello);
				lc.addScore (target [b] - 1);
				Assert.NotEqual ("100 %", lc.percentualeText.text);
				lc.addScore (1);
				Assert.Equal ("100 %", lc.percentualeText.text);
			}
		}
	}

	[Fact]
	public void SavedProgressIsClampedOverriddenAndNeverLowered() {
		// A saved 150 is clamped to 100 and written back.
		LevelController lc = gioca (0, 150);
		Assert.Equal ("LEVEL 100", lc.livelloText.text);
		Assert.Equal (100, PlayerPrefs.GetInt (GlobalData.LIVELLO));
		PlayerPrefs.DeleteAll ();
		gioca (100);
		Assert.Equal (100, PlayerPrefs.GetInt (GlobalData.LIVELLO));
		// A handed-over 5 wins over a saved 7. Winning level 3 with a saved 10 keeps the 10 but
		// hands over 4.
		Assert.Equal ("LEVEL 5", gioca (5, 7).livelloText.text);
		gioca (3, 10).addScore (15);
		Assert.Equal (10, PlayerPrefs.GetInt (GlobalData.LIVELLO));
		Assert.Equal (4, GlobalData.livello);
	}

	[Fact]
	public void AnAdFollowsTheWinsOfEveryThirdLevelAndEveryLoss() {
		// Each entry is a level, whether it is won, and the expected ads. Wins on levels 3 and 6
		// show one ad, a win on level 4 shows none, and a loss shows one. A score of 100 is above
		// every target.
		foreach ((int livello, bool vinto, int annunci) in new[] { (3, true, 1), (4, true, 0), (6, true, 1), (5, false, 1) }) {
			LevelController lc = gioca (livello);
			int prima = Advertisement.shown;
			if (vinto) {
				lc.addScore (100);
			} else {
				lc.endgame ();
			}
			Esempio.aspetta (4f);
			Assert.Equal (prima + annunci, Advertisement.shown);
		}
	}

	[Fact]
	public void EscapeIsIgnoredWhileAnAdIsPending() {
		gioca (3).addScore (15);
		// At 3.5 s the ad is still pending and Escape is ignored. By 4 s the ad has shown and
		// Escape loads the menu. A level 4 win has no ad, so Escape works at once.
		Esempio.aspetta (3.5f);
		Esempio.escape ();
		Assert.Equal ("level", scena);
		Esempio.aspetta (0.5f);
		Esempio.escape ();
		Assert.Equal ("menu", scena);
		gioca (5).endgame ();
		Esempio.aspetta (3.5f);
		Esempio.escape ();
		Assert.Equal ("level", scena);
		gioca (4).addScore (20);
		Esempio.escape ();
		Assert.Equal ("menu", scena);
	}

	[Fact]
	public void NoScoreIsReportedWhenSignedOut() {
		// When signed out, no score is reported, but progress is still saved.
		Social.localUser.authenticated = false;
		int prima = punteggi ();
		gioca (3).addScore (15);
		Assert.Equal (prima, punteggi ());
		Assert.Equal (4, PlayerPrefs.GetInt (GlobalData.LIVELLO));
	}

	[Fact]
	public void BallsAreScaledFromLevelElevenOnly() {
		// Up to level 10, balls keep full scale. On level 95, scales stay between 0.6 and 1, and
		// at least one is smaller.
		gioca (10);
		Esempio.aspetta (60f);
		Assert.All (palline (), rb => Assert.Equal (1f, rb.transform.localScale.x));
		gioca (95);
		Esempio.aspetta (100f);
		float[] scale = palline ().Select (rb => rb.transform.localScale.x).ToArray ();
		Assert.All (scale, s => Assert.InRange (s, 0.599f, 1.001f));
		Assert.Contains (scale, s => s < 1f);
	}

	[Fact]
	public void ThePercentageStopsAtOneHundredAndTheLevelEndsOnce() {
		LevelController lc = gioca (3);
		int annunci = Advertisement.shown;
		// Scoring beyond the target and a later endgame are ignored. There is one win sound, no
		// end sound, one ad, and level 4 handed over.
		lc.addScore (20);
		lc.addScore (5);
		lc.endgame ();
		Esempio.aspetta (4f);
		Assert.Equal ("100 %", lc.percentualeText.text);
		Assert.Equal (1, volte ("sound: snd_wingame"));
		Assert.Equal (0, volte ("sound: snd_endgame"));
		Assert.Equal (annunci + 1, Advertisement.shown);
		Assert.Equal (4, GlobalData.livello);
	}

	[Fact]
	public void TextsAreItalianOnAnItalianSystemAndEnglishOnAnyOther() {
		Environment.SetEnvironmentVariable ("LANG", "it_IT.UTF-8");
		LevelController lc = gioca (1);
		Assert.Equal ("LIVELLO 1", lc.livelloText.text);
		Assert.Equal ("PROSSIMO LIVELLO", lc.winText.text);
		// German maps to Unknown, which uses the English table.
		Environment.SetEnvironmentVariable ("LANG", "de_DE.UTF-8");
		lc = gioca (1);
		Assert.Equal ("LEVEL 1", lc.livelloText.text);
		Assert.Equal ("RETRY", lc.endText.text);
	}
}

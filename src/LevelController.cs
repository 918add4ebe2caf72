/*
 * Runs one level of a ball game. Start takes the level from GlobalData or saved PlayerPrefs,
 * activates one player object and copies a difficulty band into the logica_* fields. A Shoot
 * coroutine that restarts itself spawns balls from the cannons, while Update rotates the active
 * player from touch drags or axis input and steers the Circle and CircleSecondary objects.
 * addScore counts points and calls endgame at the target; endgame either advances and saves
 * progress or drops every spawned ball, then coroutines show an ad and a result panel. The
 * isEndgame flag, set once per scene, stops input, shooting and a second endgame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class LevelController : MonoBehaviour {

	/// <summary>
	/// Start activates one entry per level and uses indexes 0 to 9, so all levels need ten entries.
	/// </summary>
	public GameObject[] players;
	/// <summary>
	/// Shoot picks a prefab from the first logica_colori_palline entries (3 to 6), so the top bands
	/// need at least six.
	/// </summary>
	public GameObject[] palline;

	public GameObject interfaccia_endgame;
	public GameObject interfaccia_wingame;
	public GameObject interfaccia_completed;
	public GameObject interfaccia_tutorial;

	/// <summary>
	/// Shoot uses only the first logica_cannone of these; each transform's position and rotation
	/// place the spawned ball, and its forward axis is the push direction.
	/// </summary>
	public Transform cannone1;
	public Transform cannone2;
	public Transform cannone3;
	public Transform cannone4;
	public Transform cannone5;

	public Text livelloText;
	public Text percentualeText;
	public Text winText;
	public Text endText;
	public Text completedText;
	public Text tutorialText;

	public AudioClip snd_point;
	public AudioClip snd_endgame;
	public AudioClip snd_wingame;
	public AudioClip snd_completed;
	public AudioClip snd_completed1;
	public AudioClip music_completed;
	public AudioClip musica1;
	public AudioClip musica2;
	public AudioClip musica3;
	public GameObject menubutton;


	/// <summary>
	/// The touch rate scales pixel deltas, and the input rate scales axis values in the range -1 to
	/// 1, which is why it is ten times larger.
	/// </summary>
	private float rotationRate = 0.3f;
	private float rotationRateUserInput = 3f;
	/// <summary>
	/// These hold the sign of the last drag, so the touch code calls setDirection only when a drag
	/// reverses rather than every frame.
	/// </summary>
	private int circledirection = 1;
	private int circlesecondarydirection = -1;

	private GameObject player;
	private bool isEndgame;
	private int score;
	private int livellodagiocare;
	private string text_livello = "LEVEL";
	private int target;
	private float h;
	private float v;
	private int rand;
	private int rand_perc_cannoni;
	private AudioSource audiosource;
	private Circle circle;
	private CircleSecondary circlesecondary;
	/// <summary>
	/// Every spawned ball is added through addPallina, and endgame walks this list on failure.
	/// </summary>
	private ArrayList pallineInGioco;
	/// <summary>
	/// True while an ad coroutine waits; it keeps Escape from leaving the scene.
	/// </summary>
	private bool blockBack;

	// Gameplay
	private int logica_cannone;
	/// <summary>
	/// The logica_* values are set only in Start from the level band and are read by Shoot and
	/// shootWithCannon.
	/// </summary>
	private int logica_colori_palline;
	private int logica_velocita_palline;
	private float logica_wait_shoot;

	/// <summary>
	/// These fixed presets are assigned in Start, then copied into logica_wait_shoot and
	/// logica_velocita_palline by band.
	/// </summary>
	private float logica_wait_shoot_1;
	private float logica_wait_shoot_2;
	private float logica_wait_shoot_3;
	private float logica_wait_shoot_4;
	private float logica_wait_shoot_5;
	private int logica_velocita_palline1;
	private int logica_velocita_palline2;
	private int logica_velocita_palline3;
	private int logica_velocita_palline4;
	/// <summary>
	/// The count of cannons that fire together in a volley, and the volley chance that Shoot
	/// compares with a roll from 0 to 100.
	/// </summary>
	private int logica_cannoni_contemporanei;
	private int logica_percentuale_cannoni_contemporanei;

	private static System.Action<bool> fe;


	/// <summary>
	/// Registers a spawned ball so that endgame can release it. The list is created in Start, so
	/// this works only after Start has run.
	/// </summary>
	public void addPallina(GameObject go){
		pallineInGioco.Add (go);
	}

	private void Awake() {
	}


	// Use this for initialization
	void Start () {
		// These translations are read before anything else, so text_livello is ready for the level
		// label set below.
		text_livello = Translate.Instance.getString("game_level");

		winText.text = Translate.Instance.getString ("game_next_level");
		endText.text = Translate.Instance.getString ("game_retry");
		completedText.text = Translate.Instance.getString ("game_completed");
		tutorialText.text = "Tutorial";



		logica_velocita_palline1 = 160;
		logica_velocita_palline2 = 165;
		logica_velocita_palline3 = 170;
		logica_velocita_palline4 = 175;
		logica_wait_shoot_1 = 4f;
		logica_wait_shoot_2 = 4f;
		logica_wait_shoot_3 = 4f;
		logica_wait_shoot_4 = 4f;
		logica_wait_shoot_5 = 3.5f;



		// Every band below overwrites this default.
		logica_cannone = 1;
		// A non-zero GlobalData.livello was written by endgame in an earlier scene and wins.
		// Otherwise the saved level is used, or 1 if none is saved.
		if (GlobalData.livello != 0) {
			livellodagiocare = GlobalData.livello;
		} else {
			livellodagiocare = PlayerPrefs.GetInt(GlobalData.LIVELLO, 1);
		}

		// Clamps only at the top and also corrects the saved value. Values below 1 pass through
		// unchanged.
		if (livellodagiocare >= GlobalData.LIVELLI_MAX) {
			livellodagiocare = GlobalData.LIVELLI_MAX;
			PlayerPrefs.SetInt(GlobalData.LIVELLO, GlobalData.LIVELLI_MAX);
		}




		// Deactivates all players so that only the one chosen below is active.
		if (players != null && players.Length > 0) {
			for (int i = 0; i< players.Length; i++) {
				players[i].SetActive(false);
			}

		}

		// Levels go in groups of three through players 0 to 8, repeating every 27 levels. For
		// example 28 uses players[0] and 31 uses players[1]; 97–99 use players[5] and 100 uses
		// players[9]. A level outside 1–100 matches no case and leaves player unset.
		switch (livellodagiocare) {
		case 1: case 2: case 3: case 28: case 29: case 30: case 55: case 56: case 57: case 82: case 83: case 84:
			player = players [0];
			player.SetActive (true);
			break;
		case 4: case 5: case 6: case 31: case 32: case 33: case 58: case 59: case 60: case 85: case 86: case 87:
			player = players [1];
			player.SetActive (true);
			break;
		case 7: case 8: case 9: case 34: case 35: case 36: case 61: case 62: case 63: case 88: case 89: case 90:
			player = players [2];
			player.SetActive (true);
			break;
		case 10: case 11: case 12: case 37: case 38: case 39: case 64: case 65: case 66: case 91: case 92: case 93:
			player = players [3];
			player.SetActive (true);
			break;
		case 13: case 14: case 15: case 40: case 41: case 42: case 67: case 68: case 69: case 94: case 95: case 96:
			player = players [4];
			player.SetActive (true);
			break;
		case 16: case 17: case 18: case 43: case 44: case 45: case 70: case 71: case 72: case 97: case 98: case 99:
			player = players [5];
			player.SetActive (true);
			break;
		case 19: case 20: case 21: case 46: case 47: case 48: case 73: case 74: case 75:
			player = players [6];
			player.SetActive (true);
			break;
		case 22: case 23: case 24: case 49: case 50: case 51: case 76: case 77: case 78:
			player = players [7];
			player.SetActive (true);
			break;
		case 25: case 26: case 27: case 52: case 53: case 54: case 79: case 80: case 81:
			player = players [8];
			player.SetActive (true);
			break;
		case 100:
			player = players [9];
			player.SetActive (true);
			break;
		}

		// Impostiamo i vari livelli di difficoltà
		if (livellodagiocare >= 1 && livellodagiocare <= 3) {
			logica_cannone = 2;
			logica_velocita_palline = logica_velocita_palline1;
			logica_colori_palline = 3;
			logica_wait_shoot = logica_wait_shoot_1;
			target = 15;
			logica_cannoni_contemporanei = 1;
			logica_percentuale_cannoni_contemporanei = 100;
		} else if (livellodagiocare >= 4 && livellodagiocare <= 8) {
			logica_cannone = 2;
			logica_velocita_palline = logica_velocita_palline2;
			logica_colori_palline = 3;
			logica_wait_shoot = logica_wait_shoot_2;
			target = 20;
			logica_cannoni_contemporanei = 2;
			logica_percentuale_cannoni_contemporanei = 3;
		} else if (livellodagiocare >= 9 && livellodagiocare <= 13) {
			logica_cannone = 3;
			logica_velocita_palline = logica_velocita_palline1;
			logica_colori_palline = 4;
			logica_wait_shoot = logica_wait_shoot_1;
			target = 25;
			logica_cannoni_contemporanei = 2;
			logica_percentuale_cannoni_contemporanei = 4;
		} else if (livellodagiocare >= 14 && livellodagiocare <= 18) {
			logica_cannone = 3;
			logica_velocita_palline = logica_velocita_palline2;
			logica_colori_palline = 4;
			logica_wait_shoot = logica_wait_shoot_2;
			target = 30;
			logica_cannoni_contemporanei = 2;
			logica_percentuale_cannoni_contemporanei = 5;
		} else if (livellodagiocare >= 19 && livellodagiocare <= 25) {
			logica_cannone = 4;
			logica_velocita_palline = logica_velocita_palline1;
			logica_colori_palline = 4;
			logica_wait_shoot = logica_wait_shoot_2;
			target = 35;
			logica_cannoni_contemporanei = 2;
			logica_percentuale_cannoni_contemporanei = 6;
		} else if (livellodagiocare >= 26 && livellodagiocare <= 30) {
			logica_cannone = 4;
			logica_velocita_palline = logica_velocita_palline2;
			logica_colori_palline = 4;
			logica_wait_shoot = logica_wait_shoot_3;
			target = 38;
			logica_cannoni_contemporanei = 2;
			logica_percentuale_cannoni_contemporanei = 7;
		} else if (livellodagiocare >= 31 && livellodagiocare <= 34) {
			logica_cannone = 5;
			logica_velocita_palline = logica_velocita_palline2;
			logica_colori_palline = 4;
			logica_wait_shoot = logica_wait_shoot_3;
			target = 40;
			logica_cannoni_contemporanei = 2;
			logica_percentuale_cannoni_contemporanei = 8;
		} else if (livellodagiocare >= 35 && livellodagiocare <= 38) {
			logica_cannone = 5;
			logica_velocita_palline = logica_velocita_palline2;
			logica_colori_palline = 4;
			logica_wait_shoot = logica_wait_shoot_3;
			target = 40;
			logica_cannoni_contemporanei = 2;
			logica_percentuale_cannoni_contemporanei = 9;
		} else if (livellodagiocare >= 39 && livellodagiocare <= 42) {
			logica_cannone = 2;
			logica_velocita_palline = logica_velocita_palline3;
			logica_colori_palline = 4;
			logica_wait_shoot = logica_wait_shoot_3;
			target = 45;
			logica_cannoni_contemporanei = 2;
			logica_percentuale_cannoni_contemporanei = 10;
		} else if (livellodagiocare >= 43 && livellodagiocare <= 48) {
			logica_cannone = 2;
			logica_velocita_palline = logica_velocita_palline3;
			logica_colori_palline = 5;
			logica_wait_shoot = logica_wait_shoot_3;
			target = 48;
			logica_cannoni_contemporanei = 3;
			logica_percentuale_cannoni_contemporanei = 1;
		} else if (livellodagiocare >= 49 && livellodagiocare <= 52) {
			logica_cannone = 3;
			logica_velocita_palline = logica_velocita_palline3;
			logica_colori_palline = 5;
			logica_wait_shoot = logica_wait_shoot_3;
			target = 48;
			logica_cannoni_contemporanei = 3;
			logica_percentuale_cannoni_contemporanei = 2;
		} else if (livellodagiocare >= 53 && livellodagiocare <= 56) {
			logica_cannone = 4;
			logica_velocita_palline = logica_velocita_palline3;
			logica_colori_palline = 5;
			logica_wait_shoot = logica_wait_shoot_4;
			target = 50;
			logica_cannoni_contemporanei = 3;
			logica_percentuale_cannoni_contemporanei = 2;
		} else if (livellodagiocare >= 57 && livellodagiocare <= 62) {
			logica_cannone = 5;
			logica_velocita_palline = logica_velocita_palline3;
			logica_colori_palline = 5;
			logica_wait_shoot = logica_wait_shoot_4;
			target = 50;
			logica_cannoni_contemporanei = 3;
			logica_percentuale_cannoni_contemporanei = 2;
		} else if (livellodagiocare >= 63 && livellodagiocare <= 66) {
			logica_cannone = 2;
			logica_velocita_palline = logica_velocita_palline3;
			logica_colori_palline = 5;
			logica_wait_shoot = logica_wait_shoot_4;
			target = 55;
			logica_cannoni_contemporanei = 3;
			logica_percentuale_cannoni_contemporanei = 3;
		} else if (livellodagiocare >= 67 && livellodagiocare <= 70) {
			logica_cannone = 2;
			logica_velocita_palline = logica_velocita_palline3;
			logica_colori_palline = 5;
			logica_wait_shoot = logica_wait_shoot_4;
			target = 55;
			logica_cannoni_contemporanei = 3;
			logica_percentuale_cannoni_contemporanei = 4;
		} else if (livellodagiocare >= 71 && livellodagiocare <= 74) {
			logica_cannone = 3;
			logica_velocita_palline = logica_velocita_palline3;
			logica_colori_palline = 5;
			logica_wait_shoot = logica_wait_shoot_4;
			target = 60;
			logica_cannoni_contemporanei = 3;
			logica_percentuale_cannoni_contemporanei = 5;
		} else if (livellodagiocare >= 75 && livellodagiocare <= 79) {
			logica_cannone = 4;
			logica_velocita_palline = logica_velocita_palline3;
			logica_colori_palline = 6;
			logica_wait_shoot = logica_wait_shoot_5;
			target = 60;
			logica_cannoni_contemporanei = 3;
			logica_percentuale_cannoni_contemporanei = 6;
		} else if (livellodagiocare >= 80 && livellodagiocare <= 84) {
			logica_cannone = 5;
			logica_velocita_palline = logica_velocita_palline3;
			logica_colori_palline = 6;
			logica_wait_shoot = logica_wait_shoot_5;
			target = 65;
			logica_cannoni_contemporanei = 3;
			logica_percentuale_cannoni_contemporanei = 7;
		} else if (livellodagiocare >= 85 && livellodagiocare <= 88) {
			logica_cannone = 5;
			logica_velocita_palline = logica_velocita_palline4;
			logica_colori_palline = 6;
			logica_wait_shoot = logica_wait_shoot_5;
			target = 65;
			logica_cannoni_contemporanei = 3;
			logica_percentuale_cannoni_contemporanei = 8;
		} else if (livellodagiocare >= 89 && livellodagiocare <= 94) {
			logica_cannone = 5;
			logica_velocita_palline = logica_velocita_palline4;
			logica_colori_palline = 6;
			logica_wait_shoot = logica_wait_shoot_5;
			target = 68;
			logica_cannoni_contemporanei = 3;
			logica_percentuale_cannoni_contemporanei = 9;
		} else if (livellodagiocare >= 95 && livellodagiocare <= 99) {
			logica_cannone = 5;
			logica_velocita_palline = logica_velocita_palline4;
			logica_colori_palline = 6;
			logica_wait_shoot = logica_wait_shoot_5;
			target = 70;
			logica_cannoni_contemporanei = 3;
			logica_percentuale_cannoni_contemporanei = 10;
		} else  {
			logica_cannone = 5;
			logica_velocita_palline = logica_velocita_palline4;
			logica_colori_palline = 6;
			logica_wait_shoot = logica_wait_shoot_5;
			target = 70;
			logica_cannoni_contemporanei = 3;
			logica_percentuale_cannoni_contemporanei = 10;
		}

		// With a target of 1, the first point completes the level.
		if (GlobalData.GODMODE) {
			target = 1;
		}


		// Resets per-scene state before the first Shoot round can read it.
		blockBack = false;
		isEndgame = false;
		// The music and effects play through the AudioSource on the main camera, so that component
		// must exist.
		audiosource = Camera.main.transform.GetComponent<AudioSource>();
		// FindObjectOfType returns the first active instance, which Update then steers.
		circle = FindObjectOfType<Circle>();
		circlesecondary = FindObjectOfType<CircleSecondary>();
		score = 0;
		livelloText.text = text_livello +" "+livellodagiocare;
		percentualeText.text = "0 %";
		pallineInGioco = new ArrayList();


		interfaccia_wingame.SetActive(false);
		interfaccia_endgame.SetActive(false);
		interfaccia_completed.SetActive (false);
		// The tutorial panel appears only for levels up to 2.
		if (livellodagiocare <= 2) {
			interfaccia_tutorial.SetActive (true);
			StartCoroutine (showTutorial (5f));
		} else {
			interfaccia_tutorial.SetActive (false);
		}


		// The int overload of Random.Range excludes the upper bound, so each of the three tracks
		// has an equal chance. This local hides the rand field.
		int rand = UnityEngine.Random.Range(0,3);
		if(rand == 0) {
			audiosource.loop = true;
			audiosource.clip = musica1;
			audiosource.Play ();
		} else if (rand == 1)
		{
			audiosource.loop = true;
			audiosource.clip = musica2;
			audiosource.Play ();
		} else if (rand == 2)
		{
			audiosource.loop = true;
			audiosource.clip = musica3;
			audiosource.Play ();
		}

		// The first round fires after 1 s, and Shoot reschedules itself after that.
		StartCoroutine (Shoot(1f));
	}

	/// <summary>
	/// Shows "Tutorial" and then seven translated steps, one per waitTime. With the 5 s from Start,
	/// eight waits mean the panel hides after 40 s.
	/// </summary>
	private IEnumerator showTutorial(float waitTime){
		tutorialText.text = "Tutorial";
		yield return new WaitForSeconds(waitTime);
		tutorialText.text = Translate.Instance.getString("tutorial_a");
		yield return new WaitForSeconds(waitTime);
		tutorialText.text = Translate.Instance.getString("tutorial_b");
		yield return new WaitForSeconds(waitTime);
		tutorialText.text = Translate.Instance.getString("tutorial_c");
		yield return new WaitForSeconds(waitTime);
		tutorialText.text = Translate.Instance.getString("tutorial_d");
		yield return new WaitForSeconds(waitTime);
		tutorialText.text = Translate.Instance.getString("tutorial_e");
		yield return new WaitForSeconds(waitTime);
		tutorialText.text = Translate.Instance.getString("tutorial_f");
		yield return new WaitForSeconds(waitTime);
		tutorialText.text = Translate.Instance.getString("tutorial_g");
		yield return new WaitForSeconds(waitTime);
		interfaccia_tutorial.SetActive (false);

	}

	// Update is called once per frame
	void Update () {

		// On Android, Escape is the back key.
		if (!blockBack && Input.GetKeyDown (KeyCode.Escape)) {
			SceneManager.LoadScene ("menu");
		}

		if (!isEndgame) {
			// Android reads touches; every other platform reads the Horizontal and Vertical axes.
			if (Application.platform == RuntimePlatform.Android){
				//Control per dispositivo mobile

				foreach (Touch touch in Input.touches) {
					if (touch.phase == TouchPhase.Began)
					{

					}
					else if (touch.phase == TouchPhase.Moved)
					{
						// A vertical drag turns the player about world X and a horizontal drag
						// about world Y. Every moving finger adds its own turn.
						player.transform.Rotate(touch.deltaPosition.y * rotationRate, -touch.deltaPosition.x * rotationRate, 0, Space.World);

						// Only a change of horizontal drag sign reaches circle, which keeps calls
						// to one per reversal.
						if (touch.deltaPosition.x > 0 && circledirection < 0){
							circle.setDirection (1f);
							circledirection = 1;
						}


						if (touch.deltaPosition.x < 0 && circledirection > 0){
							circle.setDirection (-1f);
							circledirection = -1;
						}

						// Dragging up sends -1 to circlesecondary but stores 1, so the field
						// tracks the drag sign and not the value sent.
						if (touch.deltaPosition.y > 0 && circlesecondarydirection < 0){
							circlesecondary.setDirection (-1f);
							circlesecondarydirection = 1;
						}


						if (touch.deltaPosition.y < 0 && circlesecondarydirection > 0){
							circlesecondary.setDirection (1f);
							circlesecondarydirection = -1;
						}



					}

					else if (touch.phase == TouchPhase.Ended)
					{

					}
				}
			}
			else{
				//Control per computer desktop

				h = Input.GetAxis ("Horizontal");
				v = Input.GetAxis ("Vertical");


				// Direction is set on every frame that has input. When only v is non-zero, h is 0
				// and the else branch sends -1 to circle; v at 0 sends 1 to circlesecondary the
				// same way.
				if (h != 0 || v != 0) {
					player.transform.Rotate (v * rotationRateUserInput, -h * rotationRateUserInput, 0, Space.World);
					if (h > 0) {
						circle.setDirection (1f);
					} else {
						circle.setDirection (-1f);
					}

					if (v > 0) {
						circlesecondary.setDirection (-1f);
					} else {
						circlesecondary.setDirection (1f);
					}

				}
			}


		}

	}



	/// <summary>
	/// Waits, fires one round, then starts a new copy of itself with logica_wait_shoot. The chain
	/// ends when a wait finishes while isEndgame is set or the component is disabled. rand picks a
	/// cannon from 0 to logica_cannone-1, and every prefab choice comes from the first
	/// logica_colori_palline entries.
	/// </summary>
	public IEnumerator Shoot(float waittime) {

		yield return new WaitForSeconds (waittime);
		if (isActiveAndEnabled && !isEndgame) {
			rand = UnityEngine.Random.Range (0, logica_cannone);
			rand_perc_cannoni = UnityEngine.Random.Range (0, 101);
			GameObject pallinaRandom;

			pallinaRandom = palline [Random.Range (0, logica_colori_palline)];
			// The roll covers 0–100. A value of 3 lets 0–3 pass, which is 4 of 101 outcomes, about
			// 4%.
			if (rand_perc_cannoni <= logica_percentuale_cannoni_contemporanei) {
				switch (logica_cannoni_contemporanei) {
				case 1:
					switch (rand) {
					case 0:
						// Integer Random.Range excludes its maximum. With speed 170 the force lies
						// between 140 and 199.
						shootWithCannon (pallinaRandom, cannone1, Random.Range (logica_velocita_palline - 30, logica_velocita_palline + 30));
						break;
					case 1:
						shootWithCannon (pallinaRandom, cannone2, Random.Range (logica_velocita_palline - 30, logica_velocita_palline + 30));
						break;
					case 2:
						shootWithCannon (pallinaRandom, cannone3, Random.Range (logica_velocita_palline - 30, logica_velocita_palline + 30));
						break;
					case 3:
						shootWithCannon (pallinaRandom, cannone4, Random.Range (logica_velocita_palline - 30, logica_velocita_palline + 30));
						break;
					case 4:
						shootWithCannon (pallinaRandom, cannone5, Random.Range (logica_velocita_palline - 30, logica_velocita_palline + 30));
						break;
					}
					break;
				case 2:
					// Two-cannon and three-cannon volleys always use the first cannons whatever
					// rand is, draw a new prefab for each, and narrow the upper speed bound to +20
					// and +10.
					shootWithCannon (pallinaRandom, cannone1, Random.Range (logica_velocita_palline - 30, logica_velocita_palline + 20));
					pallinaRandom = palline [Random.Range (0, logica_colori_palline)];
					shootWithCannon(pallinaRandom, cannone2, Random.Range (logica_velocita_palline - 30, logica_velocita_palline + 20));
					break;

				case 3:

					shootWithCannon (pallinaRandom, cannone1, Random.Range (logica_velocita_palline - 30, logica_velocita_palline + 10));
					pallinaRandom = palline [Random.Range (0, logica_colori_palline)];
					shootWithCannon(pallinaRandom, cannone2, Random.Range (logica_velocita_palline - 30, logica_velocita_palline + 10));
					pallinaRandom = palline [Random.Range (0, logica_colori_palline)];
					shootWithCannon(pallinaRandom, cannone3, Random.Range (logica_velocita_palline - 30, logica_velocita_palline + 10));
					break;
				}
			} else {
				// A single shot from cannon1 caps at +20, while the others cap at +30.
				switch (rand) {
				case 0:
					shootWithCannon (pallinaRandom, cannone1, Random.Range (logica_velocita_palline - 30, logica_velocita_palline + 20));
					break;
				case 1:
					shootWithCannon (pallinaRandom, cannone2, Random.Range (logica_velocita_palline - 30, logica_velocita_palline + 30));
					break;
				case 2:
					shootWithCannon (pallinaRandom, cannone3, Random.Range (logica_velocita_palline - 30, logica_velocita_palline + 30));
					break;
				case 3:
					shootWithCannon (pallinaRandom, cannone4, Random.Range (logica_velocita_palline - 30, logica_velocita_palline + 30));
					break;
				case 4:
					shootWithCannon (pallinaRandom, cannone5, Random.Range (logica_velocita_palline - 30, logica_velocita_palline + 30));
					break;
				}
			}

			// Each round starts the next coroutine, so only one chain runs at a time.
			StartCoroutine (Shoot(logica_wait_shoot));
		}
	}


	/// <summary>
	/// Spawns a copy of the prefab at the cannon's pose. Sometimes it rescales the copy, then
	/// pushes and spins it and registers it. The scaling chance falls as the level rises.
	/// </summary>
	private void shootWithCannon(GameObject sparo, Transform posizione, int velocita){
		GameObject ball = Instantiate (sparo, posizione.transform.position, posizione.transform.rotation);
		int chanceOfScaling = 0;
		if (livellodagiocare <= 10) {
			chanceOfScaling = 20;
		} else if (livellodagiocare > 10 && livellodagiocare <= 20){
			chanceOfScaling = 19;
		} else if (livellodagiocare > 20 && livellodagiocare <= 30){
			chanceOfScaling = 18;
		} else if (livellodagiocare > 30 && livellodagiocare <= 40){
			chanceOfScaling = 17;
		} else if (livellodagiocare > 40 && livellodagiocare <= 50){
			chanceOfScaling = 16;
		} else if (livellodagiocare > 50 && livellodagiocare <= 60){
			chanceOfScaling = 15;
		} else if (livellodagiocare > 60 && livellodagiocare <= 70){
			chanceOfScaling = 14;
		} else if (livellodagiocare > 70 && livellodagiocare <= 80){
			chanceOfScaling = 13;
		} else if (livellodagiocare > 80 && livellodagiocare <= 90){
			chanceOfScaling = 12;
		} else if (livellodagiocare > 90 && livellodagiocare <= 100){
			chanceOfScaling = 10;
		}

		// The roll runs from 1 to 20, and scaling happens when it beats chanceOfScaling. Levels
		// 1–10 (20) never scale; levels 91–100 (10) scale on rolls 11–20, which is 50%. Above 100
		// the value stays 0, so every ball scales.
		if (Random.Range (1, 21) > chanceOfScaling) {
			// Both arguments are ints, so the roll is 1–5 and the scale is 0.6 to 1.0.
			float number = Random.Range (1, 6);
			number = number / 10 + 0.5f;
			Debug.Log ("scala = " + number);
			ball.transform.localScale = new Vector3 (number, number, number);
		}

		// The prefab needs a Rigidbody. Force follows the cannon's forward axis, and torque uses
		// this controller's right axis, not the cannon's.
		Rigidbody brb = ball.GetComponent<Rigidbody> ();
		brb.AddForce (posizione.transform.forward * velocita);
		brb.AddTorque (transform.right * velocita);
		addPallina (ball);
	}



	//Metodi relativi agli eventi di gioco
	public void endgame() {
		// Runs at most once per scene, because isEndgame is set at the end of either branch.
		// Reaching target counts as a win, and anything less counts as a loss.
		if (!isEndgame) {
			CancelInvoke ("Shoot");

			// A win reports the cleared level, then moves to the next one. The menu button stays
			// off until wingame turns it back on.
			if (score >= target) {
				audiosource.Stop ();
				sendScore (livellodagiocare);
				livellodagiocare = livellodagiocare + 1;
				menubutton.GetComponent<Button>().interactable = false;

				// Past the last level, the three clips overlap through PlayOneShot and credits
				// load after 7 s.
				if (livellodagiocare > GlobalData.LIVELLI_MAX) {
					audiosource.PlayOneShot (snd_completed);
					audiosource.PlayOneShot (snd_completed1);
					audiosource.PlayOneShot (music_completed);
					livellodagiocare = GlobalData.LIVELLI_MAX;
					interfaccia_completed.SetActive (true);
					interfaccia_endgame.SetActive (false);
					interfaccia_wingame.SetActive (false);
					interfaccia_tutorial.SetActive (false);
					StartCoroutine (loadcredits());
				} else {
					audiosource.PlayOneShot (snd_wingame);


					// Saves only progress beyond the stored level, so replaying an earlier level
					// never lowers it. GetInt with no default gives 0 when nothing is saved.
					if (livellodagiocare > PlayerPrefs.GetInt(GlobalData.LIVELLO))
					{
						PlayerPrefs.SetInt(GlobalData.LIVELLO, livellodagiocare);
					}

					// The next scene's Start reads this value, so Next plays the new level.
					GlobalData.livello = livellodagiocare;
					Canvas.ForceUpdateCanvases ();

					StartCoroutine (wingame());
				}
			} else {
				// A loss detaches each ball and makes it fall with gravity. Collisions are off and
				// mass is a random 6 to 39, and each ball is destroyed after 2 s.
				menubutton.GetComponent<Button>().interactable = false;

				foreach (GameObject pallina in pallineInGioco){
					pallina.transform.parent = null;
					Rigidbody brb = pallina.GetComponent<Rigidbody> ();
					brb.isKinematic = false;
					brb.useGravity = true;
					brb.detectCollisions = false;
					brb.mass = Random.Range (6, 40);
					Destroy (pallina, 2f);
				}
				audiosource.Stop ();
				audiosource.PlayOneShot (snd_endgame);
				percentualeText.gameObject.SetActive (false);

				// Keeps the failed level, so a retry replays it.
				GlobalData.livello = livellodagiocare;
				Canvas.ForceUpdateCanvases ();
				StartCoroutine (gameover());
			}
			isEndgame = true;
		}
	}

	IEnumerator wingame(){
		// GlobalData.livello is already the next level, so livello-1 is the one just cleared. An
		// ad is tried when that is a multiple of GlobalData.winads, and the panel then appears
		// after 4 s instead of 2 s.
		if ((GlobalData.livello - 1) % GlobalData.winads == 0) {
			blockBack = true;
			yield return new WaitForSeconds(2f);
			ShowAd ();

		}
		yield return new WaitForSeconds(2f);
		blockBack = false;
		interfaccia_wingame.SetActive (true);
		interfaccia_tutorial.SetActive (false);
		menubutton.GetComponent<Button>().interactable = true;
	}

	/// <summary>
	/// After a loss an ad is always tried after 2 s, and the retry panel appears 2 s later. Escape
	/// stays blocked for the whole wait.
	/// </summary>
	IEnumerator gameover(){
		blockBack = true;
		yield return new WaitForSeconds(2f);
		ShowAd ();
		yield return new WaitForSeconds(2f);
		blockBack = false;
		interfaccia_endgame.SetActive (true);
		interfaccia_tutorial.SetActive (false);
		menubutton.GetComponent<Button>().interactable = true;
	}

	IEnumerator loadcredits(){
		// Gives the completion clips time to play before the credits scene replaces this one.
		yield return new WaitForSeconds(7f);
		SceneManager.LoadScene ("credits");
	}

	/// <summary>
	/// Clamps to target so that an overshoot still matches exactly and triggers endgame. The
	/// percentage uses integer division: with target 35 and score 12, 1200/35 shows 34 %.
	/// </summary>
	public void addScore(int punteggio) {
		score = score + punteggio;
		if (score > target) {
			score = target;
		}
		percentualeText.text = (100 * score / target) + " %";
		audiosource.PlayOneShot (snd_point);
		if (score == target && !isEndgame) {
			endgame ();
		}
	}

	public void ShowAd(){
		// When no ad is ready, nothing is shown and the calling coroutine simply continues.
		if (Advertisement.IsReady ()) {
			Advertisement.Show ();
		}
	}

	/// <summary>
	/// Reports the level number, not points, to the leaderboard. It does so only when the local
	/// user is signed in, and the callback only logs the result.
	/// </summary>
	public void sendScore(int localscore){
		if (Social.localUser.authenticated) {
			Social.ReportScore (localscore, LeaderBoardManager.leaderboard_magnetic_brain, (bool success) => {
				// handle success or failure
				if(success){
					Debug.Log("Update Score Success");
				}
				else{
					Debug.Log("Update Score Fail");
				}
			});
		}
	}



}

/*
 * Looks up the game's display texts by key. The two tables are static, and the lazily made single
 * instance only gives access to them. Each getString call chooses a table from the system
 * language: Italian gets the Italian table and every other language gets English. A key missing
 * from the chosen table comes back unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by key, in Italian on an Italian system and in English on any other.
/// </summary>
public class Translate {

	private static Translate instance;

	/// <summary>
	/// Has the same eleven keys as the Italian table. A key added to only one table shows as the
	/// raw key in the other language.
	/// </summary>
	private static readonly Dictionary<string, string> inglese = new Dictionary<string, string> {
		{ "game_level", "LEVEL" },
		{ "game_next_level", "NEXT LEVEL" },
		{ "game_retry", "RETRY" },
		{ "game_completed", "GAME COMPLETED!" },
		{ "tutorial_a", "The cannons fire coloured balls at the figure." },
		{ "tutorial_b", "Turn the figure so that each ball lands on a face of its own colour." },
		{ "tutorial_c", "On a computer, turn it with the arrow keys." },
		{ "tutorial_d", "On a phone, drag your finger across the screen." },
		{ "tutorial_e", "Each ball on its own colour scores a point." },
		{ "tutorial_f", "A ball on another colour ends the level." },
		{ "tutorial_g", "Reach 100 % to win the level. Good luck!" },
	};

	private static readonly Dictionary<string, string> italiano = new Dictionary<string, string> {
		{ "game_level", "LIVELLO" },
		{ "game_next_level", "PROSSIMO LIVELLO" },
		{ "game_retry", "RIPROVA" },
		{ "game_completed", "GIOCO COMPLETATO!" },
		{ "tutorial_a", "I cannoni sparano palline colorate contro la figura." },
		{ "tutorial_b", "Ruota la figura perché ogni pallina cada su una faccia del suo colore." },
		{ "tutorial_c", "Sul computer ruotala con i tasti freccia." },
		{ "tutorial_d", "Sul telefono trascina il dito sullo schermo." },
		{ "tutorial_e", "Ogni pallina sul suo colore vale un punto." },
		{ "tutorial_f", "Una pallina su un altro colore termina il livello." },
		{ "tutorial_g", "Arriva al 100 % per vincere il livello. Buona fortuna!" },
	};

	public static Translate Instance {
		get {
			if (instance == null) {
				instance = new Translate ();
			}
			return instance;
		}
	}

	/// <summary>
	/// The text for the key in the system's language; an unknown key comes back as it is.
	/// </summary>
	public string getString(string key) {
		// The language is read on every call, so a language change shows from the next lookup on.
		// English, Unknown and any other value all use the English table.
		Dictionary<string, string> testi = Application.systemLanguage == SystemLanguage.Italian ? italiano : inglese;
		string testo;
		// An unknown key such as "foo" returns "foo", so callers always get a string.
		return testi.TryGetValue (key, out testo) ? testo : key;
	}
}

/// <summary>
/// Values shared across the game's scenes.
/// </summary>
public static class GlobalData {

	// The level the next level scene opens on; 0 until a level's end sets it, and then it wins
	// over the saved progress.
	public static int livello = 0;

	// PlayerPrefs key of the saved progress.
	public const string LIVELLO = "LIVELLO";

	public const int LIVELLI_MAX = 100;

	// When on, every level's target is 1.
	public static bool GODMODE = false;

	// An ad follows every winads-th level won.
	public static int winads = 3;
}

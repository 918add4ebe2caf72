using UnityEngine;

/// <summary>
/// A ring round the figure that turns at a steady speed about one world axis, one way or the
/// other as LevelController sets it; it starts in direction 1.
/// </summary>
public abstract class Anello : MonoBehaviour {

	public float velocita = 30f;

	private float direzione = 1f;

	protected abstract Vector3 asse { get; }

	public void setDirection(float direction) {
		direzione = direction;
	}

	// Update is called once per frame
	protected void Update () {
		Vector3 giro = asse * (direzione * velocita * Time.deltaTime);
		transform.Rotate (giro.x, giro.y, giro.z, Space.World);
	}
}

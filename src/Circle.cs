using UnityEngine;

/// <summary>
/// The ring that turns about the world's vertical axis.
/// </summary>
public class Circle : Anello {

	protected override Vector3 asse => new Vector3 (0f, 1f, 0f);
}

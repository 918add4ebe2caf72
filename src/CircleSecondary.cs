using UnityEngine;

/// <summary>
/// The ring that turns about the world's horizontal axis.
/// </summary>
public class CircleSecondary : Anello {

	protected override Vector3 asse => new Vector3 (1f, 0f, 0f);
}

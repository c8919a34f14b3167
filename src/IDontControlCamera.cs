using UnityEngine;

/// <summary>
/// A GUI element that takes the pointer from the camera while the pointer hovers over it.
/// </summary>
public interface IDontControlCamera {
	bool Hovering { get; }
	string name { get; }
	GameObject gameObject { get; }
}

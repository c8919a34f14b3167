using UnityEngine;

/// <summary>
/// An NGUI element that GUIColorManager colours by its ColorType; a null component is left alone.
/// </summary>
public interface IMaterial {
	MaterialTheme.ColorType colorType();
	UISprite Sprite();
	UILabel Label();
	UIButton Button();
	TweenColor TweenColor();
	UIInput UIInput();
	GameObject go();
	/// <summary>
	/// True keeps the sprite's own alpha when it is coloured.
	/// </summary>
	bool dontSetAlpha { get; }
}

/*
 * Hands its GameObject's NGUI components to GUIColorManager through IMaterial. It registers in
 * Start and unregisters in OnDestroy, in each case only if the manager instance exists at that
 * moment.
 */
using UnityEngine;

public class SimpleIMaterial : MonoBehaviour, IMaterial {

	public MaterialTheme.ColorType _colorType;
	UISprite sprite;
	UILabel label;
	UIButton button;
	TweenColor tweenColor;
	bool spriteSet = false;
	bool labelSet = false;
	bool buttonSet = false;
	bool tweenColorSet = false;
	UIInput uiInput;
	bool uiInputSet = false;
	public bool _dontSetAlpha = false;
	public MaterialTheme.ColorType colorType()
	{
		return _colorType;
	}

	public UISprite Sprite()
	{
		// The flag limits the lookup to one try; a missing component then returns null without
		// another GetComponent, and the getters below work the same way.
		if (sprite == null && !spriteSet)
		{
			sprite = GetComponent<UISprite>();
			spriteSet = true;
		}
		return sprite;
	}


	public UILabel Label()
	{
		if (label == null && !labelSet)
		{
			label = GetComponent<UILabel>();
			labelSet = true;
		}
		return label;
	}


	public UIButton Button()
	{
		if (button == null && !buttonSet)
		{
			button = GetComponent<UIButton>();
			buttonSet = true;
		}
		return button;
	}


	public TweenColor TweenColor()
	{
		if (tweenColor == null && !tweenColorSet)
		{
			tweenColor = GetComponent<TweenColor>();
			tweenColorSet = true;
		}
		return tweenColor;
	}


	public UIInput UIInput()
	{
		if (uiInput == null && !uiInputSet)
		{
			uiInput = GetComponent<UIInput>();
			uiInputSet = true;
		}
		return uiInput;
	}


	public GameObject go()
	{
		return gameObject;
	}


	public bool dontSetAlpha
	{
		get { return _dontSetAlpha; }
	}

	public void Start()
	{
		// Registration is not retried, so a component that starts before the manager exists is
		// never added.
		if (GUIColorManager.Instance != null)
		{
			GUIColorManager.Instance.AddItem(this);
		}
	}

	public void OnDestroy()
	{
		if (GUIColorManager.Instance != null)
		{
			GUIColorManager.Instance.RemoveItem(this);

		}
	}
}

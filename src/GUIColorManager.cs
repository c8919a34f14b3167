/*
 * Applies a material-style color theme to every UI element implementing IMaterial and draws grid
 * and ruler textures in the theme colors. Awake collects IMaterial components under each UIRoot in
 * the scene, resolves the main and accent colors from the MaterialTheme through a MaterialColors
 * palette, then colors each item by the ColorType it reports. Each ColorType maps to a setter that
 * picks a color by theme type (Colored, Light or Dark) and writes it to the item's sprite, label,
 * button states or input field. Items created later join through AddItem, and the RGB values are
 * finally passed to the JavaScript function ColorGUI in the hosting page via
 * Application.ExternalCall.
 */
using UnityEngine;


[System.Serializable]
public class MaterialTheme {
	public enum ThemeType
	{
		Colored,
		Light,
		Dark
	}

	/// <summary>
	/// Read per item through IMaterial.colorType(); both TransformAnimation values share one
	/// setter, which tells them apart.
	/// </summary>
	public enum ColorType
	{
		BackgroundMain,
		BackgroundAccent,
		BackgroundWhite,
		BackgroundLight,
		BackgroundLightAccent,
		TextOnWhiteOrLight,
		TextOnAccentBackground,
		TextOnMainBackground,
		TransformAnimationOnWhite,
		TransformAnimationOnMain,
		TextMainColor
	}

	public ThemeType themeType;
	public MaterialColors.MainColors MainColor;
	public MaterialColors.MainColors AccentColor;
	public MaterialColors.SubColors MainSubColor = MaterialColors.SubColors._500;
	public MaterialColors.SubColors AccentSubColor = MaterialColors.SubColors._500;

	/// <summary>
	/// When set, text on that background turns Black instead of white.
	/// </summary>
	public bool MainColorIsLightColor;
	public bool AccentColorIsLightColor;
}

public class GUIColorManager : MonoBehaviour
{
	public static GUIColorManager Instance;
	MaterialColors mColors;

	public MaterialTheme Theme;
	private MaterialTheme _mainTheme;


	[SerializeField]
	System.Collections.Generic.List<IMaterial> materialItems;

	public GameObject Grid;
	public Color main;
	public Color accent;
	public bool doubleGrid;
	public bool AccentAsDoubleGridColor;
	public int GridTextureSize = 256;
	public float GridLineThicknessPercentage = 0.05f;
	public float GridSize = 1f;
	public UITexture Ruler;
	public int NumberOfLinesForRuler = 6;
	public string log;
	public Material Test;
	/// <summary>
	/// LightBlack replaces white and grid backgrounds in the Dark theme; Black serves as dark text
	/// and as the Dark-theme light background.
	/// </summary>
	Color LightBlack = new Color (26f / 255f, 26f / 255f, 26f / 255f);
	Color Black = new Color (21f / 255f, 21f / 255f, 21f / 255f);

	// Use this for initialization
	void Start ()
	{


	}

	void Awake ()
	{
		Instance = this;
		_mainTheme = Theme;
		// Done in Awake so items are colored before any Start runs on objects present at load.
		LoadColors ();
		SetupTheme ();
	}

	void LoadColors ()
	{
		mColors = new MaterialColors ();
		// Rebuilt from scratch, so an item added through AddItem stays only if it is found again
		// under an active UIRoot.
		materialItems = new System.Collections.Generic.List<IMaterial> ();
		UIRoot[] uiRoots = FindObjectsOfType (typeof(UIRoot)) as UIRoot[];

		Debug.Log(" Found "+uiRoots.Length + " uiroots");
		foreach (UIRoot uiroot in uiRoots) {
			materialItems.AddRange (GetAllGUIElements (uiroot.transform));

		}
	}
	
	
	
	/// <summary>
	/// Depth-first, children before the parent, so a parent is styled after its descendants; only
	/// one IMaterial component per transform is taken.
	/// </summary>
	System.Collections.Generic.List<IMaterial> GetAllGUIElements (Transform parent)
	{
		var list = new System.Collections.Generic.List<IMaterial> ();
		foreach (Transform t in parent) {
			list.AddRange (GetAllGUIElements (t));
		}
		var o = parent.GetComponent (typeof(IMaterial)) as IMaterial;
		if (o != null)
		{
			list.Add(o);
		}
		
		return list;
	}
	
	[ContextMenu("SetupTheme")]
	public void ReloadTheme ()
	{
		// Clearing mColors makes SetupTheme rescan the scene and rebuild the palette, e.g. after
		// editing Theme in the inspector.
		mColors = null;
		SetupTheme ();
		
	}

	private void SetupTheme ()
	{
		if (mColors == null) {
			LoadColors ();
		}
		main = mColors.GetColor (Theme.MainColor, Theme.MainSubColor);
		accent = mColors.GetColor (Theme.AccentColor, Theme.AccentSubColor);
		
		foreach (IMaterial i in materialItems) {
			SetupItem (i);
		}



		CreateGrid ();

		CreateRuler ();

		// Each channel is scaled to 0..255 and rounded, e.g. 0.129 becomes 33; the three values
		// are joined with ", ".
		string mainString = (Mathf.Round(main.r*255f).ToString()+ ", " + Mathf.Round(main.g*255.0f).ToString()+ ", " +Mathf.Round(main.b*255.0f).ToString());
		string accString = Mathf.Round(accent.r * 255.0f).ToString() + ", " + Mathf.Round(accent.g * 255.0f).ToString() + ", " + Mathf.Round(accent.b * 255.0f).ToString();

		Debug.Log ("Setup theme to mainColor " + Theme.MainColor + ", corresponds with rgb " + mainString + ", sending to webpage to set it");

		Application.ExternalCall ("ColorGUI", mainString, accString );

	}

	void CreateGrid ()
	{
		if(!Grid) return;

		#region GridTexture

		// The texture is one grid cell with lines on its bottom and left edges; Repeat wrapping
		// tiles it into a continuous grid.
		Texture2D GridImageTexture = new Texture2D (GridTextureSize, GridTextureSize, TextureFormat.RGB24, true, true);
		GridImageTexture.mipMapBias = 0.5f;
		GridImageTexture.anisoLevel = 9;
		GridImageTexture.filterMode = FilterMode.Trilinear;
		GridImageTexture.wrapMode = TextureWrapMode.Repeat;

		Color lineColor = main;
		Color doubleLineColor = accent;
		
		Color BackgroundColor = mColors.GetColor (MaterialColors.MainColors.Blue_grey, MaterialColors.SubColors._50);

		if (Theme.themeType == MaterialTheme.ThemeType.Dark) {
			BackgroundColor = LightBlack;
		}

		
		// With the defaults 256 and 0.05, lines are RoundToInt(12.8) = 13 pixels thick.
		int GridLineThickness = Mathf.RoundToInt (GridTextureSize * GridLineThicknessPercentage);
		int midlinePosition = 0;
		if (doubleGrid) {
			// A midline at 128 that is 0.75 of the thickness wide, covering pixels 128 to 137
			// since the bound is 137.75.
			midlinePosition = Mathf.RoundToInt ((GridTextureSize) / 2);
		}

		for (int y = 0; y < GridTextureSize; y++) {
			{
				for (int x = 0; x < GridTextureSize; x++) {
					
					bool ContainsLine = false;
					
					bool IsDoubleLine = false;
				
					ContainsLine = y < GridLineThickness || x < GridLineThickness;
					
					if (doubleGrid) {
						var wasEdgeLine = ContainsLine;
						ContainsLine = ContainsLine || (y >= midlinePosition && y < midlinePosition + GridLineThickness * 0.75f);
						ContainsLine = ContainsLine || (x >= midlinePosition && x < midlinePosition + GridLineThickness * 0.75f);

						// Only pixels switched on by the midline, not by an edge line, get the
						// accent color, so crossings with edge lines stay main.
						if (wasEdgeLine != ContainsLine) {
							IsDoubleLine = true;
						}
					}

					Color pixelColor = ContainsLine ? lineColor  : BackgroundColor;
					
					if (IsDoubleLine) {
						pixelColor = doubleLineColor;
					}

					GridImageTexture.SetPixel (x, y, pixelColor);
				}
			}
		}

		GridImageTexture.Apply ();
		// Written to the shared material, so every renderer using it shows this texture; tiling is
		// x scale over GridSize, e.g. scale 10 and GridSize 1 repeats the cell 10 times per side.
		Grid.renderer.sharedMaterial.mainTexture = GridImageTexture;
		//apply textures scale
		float scale = Grid.transform.localScale.x / GridSize;
		Grid.renderer.sharedMaterial.mainTextureScale = new Vector2 (scale, scale);

		
		#endregion
	}

	void CreateRuler ()
	{
		if(!Ruler) return;
		Texture2D RulerImageTexture = new Texture2D (GridTextureSize, GridTextureSize, TextureFormat.RGB24, true, true);
		RulerImageTexture.mipMapBias = 0.5f;
		RulerImageTexture.anisoLevel = 9;
		RulerImageTexture.filterMode = FilterMode.Trilinear;
		RulerImageTexture.wrapMode = TextureWrapMode.Repeat;
		
		Color lineColor = main;
		Color doubleLineColor = accent;
		
		Color BackgroundColor = mColors.GetColor (MaterialColors.MainColors.Blue_grey, MaterialColors.SubColors._50);

		if (Theme.themeType == MaterialTheme.ThemeType.Dark) {
			BackgroundColor = LightBlack;
		}
		
		
		int GridLineThickness = Mathf.RoundToInt (GridTextureSize * GridLineThicknessPercentage);
		
		// NumberOfLinesForRuler must be between 1 and GridTextureSize, or delta is zero and the
		// modulo fails; 256/6 gives columns 42 wide, and the leftover column at x 252 to 255 has
		// LineNumber 6 and draws nothing.
		int delta = GridTextureSize / (NumberOfLinesForRuler);
		
		log = "TEXTURE LOG\n\n";
		
		for (int y = 0; y < GridTextureSize; y++) {
			{
				for (int x = 0; x < GridTextureSize; x++) {

					int deltaX = x % (delta);
					int LineNumber = Mathf.FloorToInt (x / (delta));
					//LineNumber marks the concrete line that we're dealing with
					
					bool isDoubleLine = LineNumber % 2 == 0;
				
					bool ContainsLine = deltaX < GridLineThickness && LineNumber < NumberOfLinesForRuler;
					
					// Even ticks (0, 2, 4) use accent and are 256/8 = 32 pixels tall; odd ticks
					// use main and are 64 tall.
					int Ymax = isDoubleLine ? GridTextureSize / 8 : GridTextureSize / 4;

					Color pixelColor = y < Ymax && ContainsLine ? (isDoubleLine ? doubleLineColor : lineColor) : BackgroundColor;

					RulerImageTexture.SetPixel(x, y, pixelColor);
				}
			}
			
			
		}
		RulerImageTexture.Apply ();
			
		Ruler.mainTexture = RulerImageTexture;
		if (Test)
			Test.mainTexture = RulerImageTexture;
	}

	/// <summary>
	/// A duplicate is not added again but is still restyled; main and accent must already be set.
	/// </summary>
	public void AddItem (IMaterial item)
	{
		if (!materialItems.Contains (item)) {
			materialItems.Add (item);

		}
		SetupItem (item);
	}

	public void RemoveItem (IMaterial item)
	{
		if (materialItems.Contains (item)) {
			materialItems.Remove (item);
		}
	}

	public void SetupItem (IMaterial item)
	{
		MaterialTheme.ColorType ct = item.colorType ();
		switch (ct) {
		case MaterialTheme.ColorType.BackgroundMain:
			SetBackgroundMain (item);
			break;
		case MaterialTheme.ColorType.BackgroundAccent:
			SetBackgroundAccent (item);
			break;
		case MaterialTheme.ColorType.TextOnWhiteOrLight:
			SetTextOnWhite (item);
			break;
		case MaterialTheme.ColorType.TextOnMainBackground:
			SetTextOnMain (item);
			break;
		case MaterialTheme.ColorType.TextOnAccentBackground:
			SetTextOnAccent (item);
			break;
		case MaterialTheme.ColorType.BackgroundWhite:
			SetBackgroundWhite (item);
			break;
		case MaterialTheme.ColorType.TransformAnimationOnWhite:
		case MaterialTheme.ColorType.TransformAnimationOnMain:
			SetTransformAnimation (item);
			break;
		case MaterialTheme.ColorType.BackgroundLight:
			SetBackgroundLight (item);
			break;
		case MaterialTheme.ColorType.BackgroundLightAccent:
			SetBackgroundLightAccent (item);
			break;
		case MaterialTheme.ColorType.TextMainColor:
			SetTextMainColor (item);
			break;
		}
	}


	void SetBackgroundAccent (IMaterial item)
	{
		ColorSprite (item, accent);
		if (item.Button () != null)
			ColorButton (accent, item);
	}

	/// <summary>
	/// Colors the sprite of the specified item, optionally keeping its original alpha.
	/// </summary>
	/// <param name="item">Item.</param>
	/// <param name="c">C.</param>
	void ColorSprite (IMaterial item, Color c)
	{
		if (item.Sprite () != null) {
			if (item.dontSetAlpha) {
				c.a = item.Sprite ().alpha; //set a to original a -> doesn't affect anything
			}
			item.Sprite ().color = c;
		}
	}

	/// <summary>
	/// The Light theme swaps the main-color background for white; Colored and Dark use main.
	/// </summary>
	private void SetBackgroundMain (IMaterial item)
	{
		Color c = main;

		if (Theme.themeType == MaterialTheme.ThemeType.Light) {
			c = Color.white;
		}

		ColorSprite (item, c);
		ColorButton (c, item);
	}

	private void SetBackgroundWhite (IMaterial item)
	{
		Color c = Color.white;
		
		if (Theme.themeType == MaterialTheme.ThemeType.Dark) {
			c = LightBlack;
		}
		
		ColorSprite (item, c);
		ColorButton (c, item);
	}

	private void SetBackgroundLight (IMaterial item)
	{
		Color c = mColors.GetColor (MaterialColors.MainColors.Grey, MaterialColors.SubColors._200);
		if (Theme.themeType == MaterialTheme.ThemeType.Dark) {
			c = Black;
		}
		
		ColorSprite (item, c);
	}

	private void SetBackgroundLightAccent (IMaterial item)
	{
		Color c = mColors.GetColor (Theme.AccentColor, MaterialColors.SubColors._50);
		if (Theme.themeType == MaterialTheme.ThemeType.Dark) {
			c = Black;
		}
		
		ColorSprite (item, c);
	}



	private void SetTransformAnimation (IMaterial item)
	{
		Color c = Color.white;
		// Main on white surfaces or in the Light theme, otherwise white; the sprite keeps its
		// existing alpha.
		if (item.colorType () == MaterialTheme.ColorType.TransformAnimationOnWhite || Theme.themeType == MaterialTheme.ThemeType.Light) {
			c = main;
		}

		UISprite sprite = item.Sprite ();
		if (sprite != null) {
			c.a = sprite.color.a;
			sprite.color = c;
		}
	}

	private void SetTextOnWhite (IMaterial item)
	{

		Color c = Black;
		
		if (Theme.themeType == MaterialTheme.ThemeType.Dark) {
			c = Color.white;
		}
		
		c.a = alphaMain;
		if (item.Label () != null) {
			item.Label ().color = c;
		}
		
		ColorButton (c, item);
		ColorLabelInput (c, item.UIInput ());

	}

	private void SetTextOnMain (IMaterial item)
	{
		Color c = Color.white;

		if (Theme.themeType == MaterialTheme.ThemeType.Light || Theme.MainColorIsLightColor) {
			c = Black;
		}
		
		c.a = alphaMain;
		if (item.Label () != null) {
			item.Label ().color = c;
		}


		// In the Light theme the label stays Black while the button and input get main.
		if (Theme.themeType == MaterialTheme.ThemeType.Light) {
			c = main;
		}
		
		ColorButton (c, item);
		ColorLabelInput (c, item.UIInput ());

	}

	private void SetTextOnAccent (IMaterial item)
	{
		Color c = Color.white;

		if (Theme.themeType == MaterialTheme.ThemeType.Light || Theme.AccentColorIsLightColor) {
			c = Black;
		}
		
		c.a = alphaMain;
		if (item.Label () != null) {
			item.Label ().color = c;
		}
		
		ColorButton (c, item);
		ColorLabelInput (c, item.UIInput ());

	}
	

	private void SetTextMainColor (IMaterial item)
	{

		Color c = main;
		
		c.a = alphaMain;
		if (item.Label () != null) {
			item.Label ().color = c;
		}
		
		ColorButton (c, item);
		ColorLabelInput (c, item.UIInput ());
		
	}
	
	public static readonly float alphaMain = 0.87f;
	public static readonly float alphaInactive = 0.23f;
	


	/// <summary>
	/// Replaces c's alpha: 0.87 when the tween target has a UILabel, else opaque, and 0.23 for the
	/// disabled state. Hover and pressed use main's 100 shade when the target has a sprite, but
	/// TextOnWhiteOrLight items always get main, since that check runs last.
	/// </summary>
	void ColorButton (Color c, IMaterial item)
	{
		UIButton b = item.Button ();
		if (b != null) {
			if (item.Button ().tweenTarget.GetComponent<UILabel>()) {
				c.a = alphaMain;
			} else {
				c.a = 1;
			}
			b.defaultColor = c;

			//propagate into tweenTarget Label
			if (b.tweenTarget.GetComponent<UILabel> () != null) {
				b.tweenTarget.GetComponent<UILabel> ().color = c;
			}

			c.a = alphaInactive;
			b.disabledColor = c;

			c.a = 1;
			if (b.tweenTarget.GetComponent<UISprite>() != null) {
				c = mColors.GetColor(Theme.MainColor, MaterialColors.SubColors._100);
				c.a = 1;
			}
			if (item.colorType () == MaterialTheme.ColorType.TextOnWhiteOrLight) {
				
				c = main;
				
			}
			
			b.hover = c;
			b.pressed = c;
		}
	}

	/// <summary>
	/// Input colors come from the theme's main color rather than c: shade 900 at 0.87 for text,
	/// shade 100 at 0.4 for selection, and grey 700 as the final caret color.
	/// </summary>
	void ColorLabelInput (Color c, UIInput i)
	{
		if (i != null) {
			c = mColors.GetColor (Theme.MainColor, MaterialColors.SubColors._900);
			c.a = alphaMain;
			i.label.color = c;
			i.activeTextColor = c;
			i.caretColor = c;
			c.a = alphaInactive;
			Color d = mColors.GetColor (Theme.MainColor, MaterialColors.SubColors._100);
			d.a = 0.4f;
			i.selectionColor = d;
			
			Color caret = mColors.GetColor (MaterialColors.MainColors.Grey, MaterialColors.SubColors._700);
			i.caretColor = caret;
		}
	}

}

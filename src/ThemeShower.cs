/*
 * Ctrl+T toggles a mode that applies a random main and accent theme through GUIColorManager every
 * SecondsPerTheme seconds. Turning the mode off restores the theme that was saved when it started.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class ThemeShower : MonoBehaviour {
	public bool ShowingThemes;
	private float time;
	public float SecondsPerTheme = 1f;
	MaterialTheme oldTheme;
	System.Random random = new System.Random();
	void Update()
	{

		if (Input.GetKeyDown(KeyCode.T) && Input.GetKey(KeyCode.LeftControl))
		{
			ShowingThemes = !ShowingThemes;
			if (!ShowingThemes)
			{
				StopThemeShowing();
			}
			else
			{
				StartThemeShowing();

			}
		}
		if (time > SecondsPerTheme && ShowingThemes)
		{
			time = 0;
			SetRandomTheme();
		}
		time += Time.deltaTime;
	}

	void SetRandomTheme()
	{

		List<string> lightcolors = new List<string> {
			MaterialColors.MainColors.Lime.ToString(),
			MaterialColors.MainColors.Yellow.ToString(),
			MaterialColors.MainColors.Amber.ToString(),
			MaterialColors.MainColors.Orange.ToString(),	
			MaterialColors.MainColors.Grey.ToString(), };
		
		System.Array enumValues = System.Enum.GetValues (typeof(MaterialColors.MainColors));

		int count = enumValues.Length;
		// Main and accent are drawn independently and can match; casting the index works because
		// MainColors uses the default values 0 to count-1.
		int randMain = random.Next(count);
		int randAccent  = random.Next(count);
		MaterialColors.MainColors mainEnum = (MaterialColors.MainColors) randMain;
		MaterialColors.MainColors accentEnum = (MaterialColors.MainColors) randAccent ;
		
		MaterialTheme theme = new MaterialTheme();
		theme.MainColor = mainEnum;
		theme.AccentColor = accentEnum;
		// Light colours are matched by their enum names.
		theme.MainColorIsLightColor = lightcolors.Contains(theme.MainColor.ToString());
		theme.AccentColorIsLightColor= lightcolors.Contains(theme.AccentColor.ToString());
		
		GUIColorManager.Instance.Theme = theme;
		GUIColorManager.Instance.ReloadTheme();
	}

	void StartThemeShowing()
	{
		// With SecondsPerTheme below 99, the first random theme appears on the next frame.
		time = 99;
		oldTheme = GUIColorManager.Instance.Theme;

	}

	void StopThemeShowing()
	{
		GUIColorManager.Instance.Theme = oldTheme;
		GUIColorManager.Instance.ReloadTheme();	
	}

	
}

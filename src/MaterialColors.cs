/*
 * Builds a lookup of palette colours from the XML text asset MaterialColors in Resources when
 * constructed. Each child of the root Colors element is a main colour whose children are shades
 * with name, r, g and b attributes; the names are parsed into MainColors and SubColors. GetColor
 * looks up the main colour, then the shade, and falls back to shade 500.
 */
using System.Xml;
using System.Collections.Generic;
using System;
using System.Globalization;
using UnityEngine;
public class MaterialColors
{

	public MaterialColors()
	{
		CreateDictionary();
	}
	private Dictionary<MainColors, MColor> materialColors = new Dictionary<MainColors, MColor>();
	private void CreateDictionary()
	{
		var textAsset = Resources.Load("MaterialColors", typeof(TextAsset)) as TextAsset;

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(textAsset.text);
		foreach (XmlElement mcolor in xmlDoc["Colors"])
		{
			// 'Deep orange' becomes Deep_orange; Enum.Parse throws ArgumentException for a name
			// not in MainColors.
			string mColorName = mcolor.GetAttribute("name").Replace(" ", "_");
			MainColors mainColorEnumValue = (MainColors)Enum.Parse(typeof(MainColors), mColorName);
			MColor color = new MColor(mainColorEnumValue);
			foreach (XmlElement subColor in mcolor)
			{
				string subcolorName = subColor.GetAttribute("name");
				// Numeric shades get a leading underscore, so '500' becomes '_500' while 'A100'
				// stays as it is.
				if (!subcolorName.Contains("A"))
				{
					subcolorName = "_"+subcolorName;
				}
				if(subcolorName.Contains("1000")||subcolorName.Contains("1001"))
					continue;
				SubColors subColorEnumValue = (SubColors)Enum.Parse(typeof(SubColors), subcolorName);
				// The file writes dot decimals whatever the user's culture.
				float r = Single.Parse(subColor.GetAttribute("r"), CultureInfo.InvariantCulture);
				float g = Single.Parse(subColor.GetAttribute("g"), CultureInfo.InvariantCulture);
				float b = Single.Parse(subColor.GetAttribute("b"), CultureInfo.InvariantCulture);
				Color actualColor = new Color(r, g, b);
				color.Add(subColorEnumValue, actualColor);

			}
			// Dictionary.Add throws ArgumentException if a main colour appears twice.
			materialColors.Add(mainColorEnumValue, color);
		}
	}

	public Color GetColor(MainColors mainColor, SubColors subColor)
	{
		return materialColors[mainColor].Get(subColor);
	}


	public enum MainColors
	{
		Amber, Blue, Blue_grey, Brown,
		Cyan, Deep_orange, Deep_purple,
		Green, Grey, Indigo, Light_blue,
		Light_green, Lime, Orange, Pink,
		Purple, Red, Teal, Yellow
	}
	public enum SubColors
	{
		_50, _100, _200, _300, _400,
		_500,
		_600, _700, _800, _900,
		A100, A200, A400, A700
	}

	private class MColor
	{

		private MainColors mainColor;
		public MColor(MainColors mainColor)
		{
			this.mainColor = mainColor;
		}


		Dictionary<SubColors, Color> colors = new Dictionary<SubColors, Color>();
		public void Add(SubColors subColor, Color color)
		{
			// A repeated shade keeps its first value.
			if (!colors.ContainsKey(subColor))
			{
				colors.Add(subColor, color);
			}
		}

		public Color Get(SubColors color)
		{
			if (colors.ContainsKey(color))
			{
				return colors[color];
			}
			Debug.LogWarning("MaterialColor " + mainColor + " doesn't have subcolor " + color + ", returning the main 500 color");
			// Without a _500 entry this throws KeyNotFoundException.
			return colors[SubColors._500];
		}
	}
}

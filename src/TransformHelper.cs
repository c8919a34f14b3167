using UnityEngine;
using System.Globalization;

/// <summary>
/// Formatting and rect helpers shared by scripts inside and outside Lanneza.
/// </summary>
public static class TransformHelper {

	/// <summary>
	/// Writes the vector with two decimals, whatever the culture: "(1.00, 2.50, -3.00)".
	/// </summary>
	public static string ToString2(Vector3 v) {
		return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", v.x, v.y, v.z);
	}

	/// <summary>
	/// Returns the rect inset by the margins in pixels: x left, y bottom, z right, w top (screen
	/// rect, y up). For example, (0, 0, 100, 50) with margins of 10 gives (10, 10, 80, 30).
	/// </summary>
	public static Rect AddMargin(Rect rect, Vector4 margin) {
		return new Rect(rect.x + margin.x, rect.y + margin.y, rect.width - margin.x - margin.z, rect.height - margin.y - margin.w);
	}
}

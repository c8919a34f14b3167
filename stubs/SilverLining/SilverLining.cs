// Stand-in for SilverLining (sky renderer): the sky component's date, time and wind settings.
// Own code written from the project's caller (SilverLiningControl). No sky is drawn.
using System;
using UnityEngine;

public class SilverLining : MonoBehaviour
{
	public int year = 2015;
	public int month = 6;
	public int day = 21;
	public int hour = 12;
	public int minutes = 0;
	public double seconds = 0;

	/// <summary>
	/// When set, the clock runs at continuousTimeAdvanceRate simulated seconds per real second.
	/// </summary>
	public bool continuousTimeAdvance = false;
	public float continuousTimeAdvanceRate = 1f;

	public Vector3 windVelocity = Vector3.zero;

	void Update ()
	{
		if (!continuousTimeAdvance) return;
		int whole = (int)Math.Floor(seconds);
		DateTime t = new DateTime(year, month, day, hour, minutes, whole)
			.AddSeconds(seconds - whole + (double)Time.deltaTime * continuousTimeAdvanceRate);
		year = t.Year;
		month = t.Month;
		day = t.Day;
		hour = t.Hour;
		minutes = t.Minute;
		seconds = t.Second + (t.Ticks % TimeSpan.TicksPerSecond) / (double)TimeSpan.TicksPerSecond;
	}
}

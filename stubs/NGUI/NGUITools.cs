// Stand-in for NGUI (asset-store UI library): NGUITools, reduced to what the project calls.
// Own code written from the project's callers.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// A random integer from min to max, both included.
	/// </summary>
	public static int RandomRange (int min, int max)
	{
		if (min == max) return min;
		return Random.Range(min, max + 1);
	}
}

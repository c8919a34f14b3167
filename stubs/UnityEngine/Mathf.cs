// Stand-in for the Unity engine: Mathf, float math in degrees/radians as Unity names it.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = 3.14159274f;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Epsilon = float.Epsilon;

		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Tan (float f) { return (float)Math.Tan (f); }
		public static float Atan (float f) { return (float)Math.Atan (f); }
		public static float Pow (float f, float p) { return (float)Math.Pow (f, p); }
		public static float Abs (float f) { return Math.Abs (f); }
		public static float Max (float a, float b) { return a > b ? a : b; }
		public static int Min (int a, int b) { return a < b ? a : b; }

		public static float Clamp (float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static int Clamp (int value, int min, int max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static float Clamp01 (float value)
		{
			return Clamp (value, 0f, 1f);
		}

		// t is clamped to 0..1.
		public static float Lerp (float a, float b, float t)
		{
			return a + (b - a) * Clamp01 (t);
		}

		// Halves round to the even neighbour, as in Unity.
		public static float Round (float f) { return (float)Math.Round (f); }
		public static int RoundToInt (float f) { return (int)Math.Round (f); }
		public static int FloorToInt (float f) { return (int)Math.Floor (f); }

		// Equal within a millionth of the larger magnitude (or a few of the smallest floats near 0).
		public static bool Approximately (float a, float b)
		{
			return Math.Abs (b - a) < Math.Max (1E-06f * Math.Max (Math.Abs (a), Math.Abs (b)), Epsilon * 8f);
		}
	}
}

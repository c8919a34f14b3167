// Stand-in for the Unity engine: Random.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random ();

		// max is exclusive; min when max <= min.
		public static int Range (int min, int max)
		{
			return max > min ? rng.Next (min, max) : min;
		}
	}
}

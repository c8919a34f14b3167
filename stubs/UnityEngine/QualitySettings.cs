// Stand-in for the Unity engine: QualitySettings with Unity's six default levels; the level changes nothing drawn.
namespace UnityEngine
{
	public static class QualitySettings
	{
		const int DefaultLevel = 3;
		static readonly string[] levels = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = DefaultLevel;

		public static string[] names { get { return (string[])levels.Clone (); } }

		public static int GetQualityLevel ()
		{
			return level;
		}

		/// <summary>
		/// The index is kept within the levels.
		/// </summary>
		public static void SetQualityLevel (int index, bool applyExpensiveChanges = true)
		{
			level = Mathf.Clamp (index, 0, levels.Length - 1);
		}

		public static void IncreaseLevel (bool applyExpensiveChanges = false)
		{
			SetQualityLevel (level + 1, applyExpensiveChanges);
		}

		public static void DecreaseLevel (bool applyExpensiveChanges = false)
		{
			SetQualityLevel (level - 1, applyExpensiveChanges);
		}

		/// <summary>
		/// Back to the default level ("Good"), for Player.Clear.
		/// </summary>
		internal static void Reset ()
		{
			level = DefaultLevel;
		}
	}
}

// Stand-in for Unity's Random: one System.Random behind Range and value.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random random = new System.Random();

		// 0 to 1, both included.
		public static float value
		{
			get { return (float)(random.Next() / (double)(int.MaxValue - 1)); }
		}

		// max excluded; min when they are equal; with min above max, a value in (max, min].
		public static int Range(int min, int max)
		{
			return min <= max ? random.Next(min, max) : min - random.Next(min - max);
		}

		// Both ends included.
		public static float Range(float min, float max)
		{
			return min + value * (max - min);
		}

		// Not Unity's: starts the sequence again from the given seed.
		public static void ResetForHost(int seed = 0)
		{
			random = new System.Random(seed);
		}
	}
}

// Stand-in for the engine: Random, a seedable xorshift128 generator shared by the whole game.
// It starts from seed 0, so runs repeat unless the game seeds it from the clock.
namespace UnityEngine
{
	public static class Random
	{
		static int sSeed;
		static uint sX, sY, sZ, sW;

		static Random() { InitState(0); }

		public static void InitState(int seed)
		{
			sSeed = seed;
			sX = (uint)seed;
			sY = sX * 1812433253u + 1u;
			sZ = sY * 1812433253u + 1u;
			sW = sZ * 1812433253u + 1u;
		}

		public static int seed { get { return sSeed; } set { InitState(value); } }

		static uint next()
		{
			uint t = sX ^ (sX << 11);
			sX = sY;
			sY = sZ;
			sZ = sW;
			sW = sW ^ (sW >> 19) ^ t ^ (t >> 8);
			return sW;
		}

		// From 0 to 1, both included.
		public static float value { get { return (next() & 0x007FFFFFu) * (1f / 8388607f); } }

		// From min to max, both included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// From min included to max excluded (min when they are equal).
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return (int)((uint)min + next() % (uint)(max - min));
			}
			if (min > max)
			{
				return (int)((uint)min - next() % (uint)(min - max));
			}
			return min;
		}
	}
}

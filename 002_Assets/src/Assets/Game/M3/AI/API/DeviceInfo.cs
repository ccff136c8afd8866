/*
 * Measures a rough speed figure for the device by timing six tight integer loops with a Stopwatch.
 * The constructor takes one measurement and keeps it in Mips, which TaskSolver's worker threads
 * pass along with each result.
 */
using System.Diagnostics;

namespace M3.AI.API {
	public sealed class DeviceInfo {
		private const int ITERATIONS = 4000000;

		public readonly long Mips;

		public DeviceInfo() {
			Mips = calcMips();
		}

		public static long calcMips() {
			Stopwatch watch = Stopwatch.StartNew();
			MakeAdd(ITERATIONS);
			MakeSub(ITERATIONS);
			MakeOr(ITERATIONS);
			MakeAnd(ITERATIONS);
			MakeXor(ITERATIONS);
			MakeMul(ITERATIONS);
			long elapsedTicks = watch.ElapsedTicks;
			if (elapsedTicks == 0L)
				return -1L;
			long frequency = Stopwatch.Frequency;
			if (frequency == 0L)
				return -2L;
			// The result falls as elapsed time grows. If the loops take exactly one second
			// (elapsedTicks equal to Frequency) the value is 96, and two seconds gives 48.
			// Negative values flag a zero reading.
			long mips = checked(96L*frequency)/elapsedTicks;
			return mips;
		}

		static int MakeAdd(int count) {
			int sum = 0;
			// Runs count - 1 iterations, so each loop makes 3,999,999 passes here; calcMips
			// discards the returned value.
			while ((count = count - 1) > 0)
				sum += count;
			return sum;
		}

		static int MakeSub(int count) {
			int sum = 0;
			while ((count = count - 1) > 0)
				sum += count;
			return sum;
		}

		static int MakeOr(int count) {
			int sum = 0;
			while ((count = count - 1) > 0)
				sum |= count;
			return sum;
		}

		static int MakeAnd(int count) {
			int sum = 0;
			while ((count = count - 1) > 0)
				sum &= count;
			return sum;
		}

		static int MakeXor(int count) {
			int sum = 0;
			while ((count = count - 1) > 0)
				sum ^= count;
			return sum;
		}

		static int MakeMul(int count) {
			int num = 0;
			while ((count = count - 1) > 0)
				num *= count;
			return num;
		}
	}
}

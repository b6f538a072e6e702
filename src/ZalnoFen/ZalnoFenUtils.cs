using System;
using System.IO;

namespace ZalnoFen {
	public static class ZalnoFenUtils {
		public static string PathCombine(params string[] parts) {
			return Path.Combine(parts);
		}

		/// <summary>
		/// Mixer decibels to a 0..1 level: 0 dB is 1, -20 dB is 0.1, and -80 dB (the mixer's floor)
		/// is practically 0.
		/// </summary>
		public static float DecibelToLinear(float dB) {
			return MathF.Pow(10f, dB / 20f);
		}

		/// <summary>
		/// A 0..1 level to mixer decibels; silence and anything below it gives the floor of -80 dB.
		/// </summary>
		public static float LinearToDecibel(float linear) {
			if (linear <= 0.0001f) {
				return -80f;
			}
			return 20f * MathF.Log10(linear);
		}
	}
}

using System;

namespace ZalnoFen {
	/// <summary>
	/// An optional float: value counts only when useValue is set.
	/// </summary>
	[Serializable]
	public struct MaybeFloat {
		public bool useValue;
		public float value;

		public MaybeFloat(float value) {
			this.value = value;
			useValue = true;
		}
	}
}

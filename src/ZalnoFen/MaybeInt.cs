using System;

namespace ZalnoFen {
	/// <summary>
	/// An optional int: value counts only when useValue is set.
	/// </summary>
	[Serializable]
	public struct MaybeInt {
		public bool useValue;
		public int value;
	}
}

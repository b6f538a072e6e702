// Stand-in for UnityEngine.Serialization.FormerlySerializedAsAttribute (the Unity engine is not available here).
using System;

namespace UnityEngine.Serialization {
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
	public sealed class FormerlySerializedAsAttribute : Attribute {
		public FormerlySerializedAsAttribute(string oldName) { }
	}
}

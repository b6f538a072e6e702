// Stand-in for UnityEngine's VerticalWrapMode (the Unity engine is not available here).
namespace UnityEngine;

public enum VerticalWrapMode { Truncate, Overflow }

// Stand-in for UI Extensions' Gradient2 mesh effect (the UnityEngine.UI.Extensions library is not available here).
using System;

namespace UnityEngine.UI.Extensions;

// Keeps the gradient and its offset (-1..1); the mesh it would tint is not drawn here.
public class Gradient2 : MonoBehaviour {
	float _offset;

	public UnityEngine.Gradient EffectGradient { get; set; }

	public float Offset {
		get { return _offset; }
		set { _offset = Math.Clamp(value, -1f, 1f); }
	}
}

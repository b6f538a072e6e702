// Stand-in for UnityEngine.UI's Slider (the Unity engine is not available here).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class Slider : Selectable {
	[Serializable]
	public class SliderEvent : UnityEvent<float> { }

	public SliderEvent onValueChanged = new SliderEvent();

	float m_MinValue = 0f;
	float m_MaxValue = 1f;
	float m_Value;

	public float minValue {
		get { return m_MinValue; }
		set { m_MinValue = value; Set(m_Value); }
	}

	public float maxValue {
		get { return m_MaxValue; }
		set { m_MaxValue = value; Set(m_Value); }
	}

	public virtual float value {
		get { return m_Value; }
		set { Set(value); }
	}

	void Set(float input) {
		float v = Math.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
		if (m_Value == v) return;
		m_Value = v;
		onValueChanged.Invoke(v);
	}

	// Left/Right step the value by a tenth of the range; Up/Down navigate.
	public override void OnMove(AxisEventData eventData) {
		if (!IsActive() || !IsInteractable() || (eventData.moveDir != MoveDirection.Left && eventData.moveDir != MoveDirection.Right)) {
			base.OnMove(eventData);
			return;
		}
		// There are no wholeNumbers or direction settings here: Unity steps whole-number sliders
		// by 1 and maps keys by the slider's direction.
		float step = (m_MaxValue - m_MinValue) * 0.1f;
		value += eventData.moveDir == MoveDirection.Right ? step : -step;
	}
}

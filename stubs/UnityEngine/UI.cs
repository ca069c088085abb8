/*
 * Stand-in for the engine's UI (UnityEngine.UI) and events (UnityEngine.Events): Text, Image and
 * Slider as records of what the code sets, with the slider clamping its value and raising
 * onValueChanged as a scene's slider event calls its target.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	public class RectTransform
	{
		public Vector2 anchoredPosition;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent<T0>
	{
		[NonSerialized] private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			listeners.Add(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> listener in listeners.ToArray())
				listener(arg0);
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		[NonSerialized] private RectTransform rect;

		public RectTransform rectTransform
		{
			get { return rect ?? (rect = new RectTransform()); }
		}
	}

	public class Text : Graphic
	{
		public string text = "";
		public Font font;
	}

	public class Image : Graphic
	{
	}

	public class Slider : MonoBehaviour
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		public float minValue;
		public float maxValue = 1f;
		[NonSerialized] public SliderEvent onValueChanged = new SliderEvent();
		private float m_Value;

		// Clamped to minValue..maxValue; a change raises onValueChanged.
		public float value
		{
			get { return m_Value; }
			set
			{
				float clamped = Mathf.Clamp(value, minValue, maxValue);
				if (clamped == m_Value)
					return;
				m_Value = clamped;
				onValueChanged.Invoke(m_Value);
			}
		}
	}
}

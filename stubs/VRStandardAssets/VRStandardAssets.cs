/*
 * Stand-in for the VR asset pack's gaze input: VRInteractiveItem (Down() raises OnDown, as
 * gaze-and-tap does), VRInput (Swipe(direction) raises OnSwipe), UIFader and MenuItemAnimation.
 */
using System;
using System.Collections;
using UnityEngine;

namespace VRStandardAssets.Utils
{
	public class VRInteractiveItem : MonoBehaviour
	{
		[field: NonSerialized]
		public event Action OnDown;

		public void Down()
		{
			if (OnDown != null)
				OnDown();
		}
	}

	public class VRInput : MonoBehaviour
	{
		public enum SwipeDirection
		{
			NONE,
			UP,
			DOWN,
			LEFT,
			RIGHT
		};

		[field: NonSerialized]
		public event Action<SwipeDirection> OnSwipe;

		public void Swipe(SwipeDirection direction)
		{
			if (OnSwipe != null)
				OnSwipe(direction);
		}
	}

	// Raises alpha from 0 to 1 over fadeDuration seconds.
	public class UIFader : MonoBehaviour
	{
		public float fadeDuration = 0.5f;
		public float alpha = 1f;

		public IEnumerator InteruptAndFadeIn(bool interupt)
		{
			alpha = 0f;
			while (alpha < 1f)
			{
				yield return null;
				alpha = Mathf.Min(1f, alpha + Time.deltaTime / fadeDuration);
			}
		}
	}
}

namespace VRStandardAssets.Menu
{
	public class MenuItemAnimation : MonoBehaviour
	{
	}
}

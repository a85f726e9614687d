/*
 * DOTween helpers that fade a CanvasGroup's alpha to 1 or to 0 and return the tween so callers can
 * chain or await it.
 */
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.IdleMarket.Utils
{
	public static class UIAnimations
	{
		public static Tween ShowGroupFadeIn(CanvasGroup group, float duration)
		{
			return group.DOFade(1f, duration);
		}

		public static Tween HideGroupFadeOut(CanvasGroup group, float duration)
		{
			return group.DOFade(0f, duration);
		}
	}
}

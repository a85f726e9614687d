/*
 * Horizontal Strip that animates the body's width to a given size while keeping its original
 * height. Each method returns a DOTween sequence for the caller to chain or play. Expand eases
 * with OutBack and, when an end piece exists, moves it down by its height. Shrink moves the end
 * piece back to zero.
 */
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.IdleMarket.UI.Widgets
{
    public class HorizontalStrip : Strip
    {
        public override Sequence Expand(float size, float duration = 0.2f)
        {
            var sequence = DOTween.Sequence();
            var targetSize = new Vector2(size, _originalHeight);

            sequence.Append(_bodyRect.DOSizeDelta(targetSize, duration).SetEase(Ease.OutBack));

            if (HasEnd)
            {
                sequence.Join(_endRect.DOAnchorPos(new Vector2(0, -_endHeight), duration));
            }

            return sequence;
        }

        public override Sequence Shrink(float size, float duration = 0.2f)
        {
            var sequence = DOTween.Sequence();
            var targetSize = new Vector2(size, _originalHeight);

            sequence.Append(_bodyRect.DOSizeDelta(targetSize, duration));

            if (HasEnd)
            {
                sequence.Join(_endRect.DOAnchorPos(new Vector2(0, 0), duration));
            }

            return sequence;
        }
    }
}

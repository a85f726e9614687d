using DG.Tweening;
using UnityEngine;

namespace Zaltanix.IdleMarket.UI.Widgets
{
    public class HorizontalStrip : Strip
    {
        public override Sequence Expand(float size, float duration = 0.2f)
        {
            var sequnce = DOTween.Sequence();
            var targetSize = new Vector2(size, _originalHeight);

            sequnce.Append(_bodyRect.DOSizeDelta(targetSize, duration).SetEase(Ease.OutBack));

            if (HasEnd)
            {
                sequnce.Join(_endRect.DOAnchorPos(new Vector2(0, -_endHeight), duration));
            }

            return sequnce;
        }

        public override Sequence Shrink(float size, float duration = 0.2f)
        {
            var sequnce = DOTween.Sequence();
            var targetSize = new Vector2(size, _originalHeight);

            sequnce.Append(_bodyRect.DOSizeDelta(targetSize, duration));

            if (HasEnd)
            {
                sequnce.Join(_endRect.DOAnchorPos(new Vector2(0, 0), duration));
            }

            return sequnce;
        }
    }
}

/*
 * Base for strip widgets. It records the body height and the optional end height in Awake, for the
 * DOTween expand and shrink sequences that subclasses return.
 */
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.IdleMarket.UI.Widgets
{
    public abstract class Strip : MonoBehaviour
    {
        [SerializeField]
        protected RectTransform _bodyRect;
        [SerializeField]
        protected RectTransform _endRect;

        protected float _originalHeight;
        protected float _endHeight;

        protected bool HasEnd => _endRect != null;

        protected virtual void Awake()
        {
            _originalHeight = _bodyRect.sizeDelta.y;
            // The end rect is optional; without it, _endHeight stays 0.
            if (HasEnd)
            {
                _endHeight = _endRect.sizeDelta.y;
            }
        }

        public abstract Sequence Expand(float size, float duration = 0.2f);

        public abstract Sequence Shrink(float size, float duration = 0.2f);
    }
}

/*
 * Base MonoBehaviour for generator views. It keeps the GeneratorModel given to Init and shows only
 * the product object matching the model's ProductIndex. It caches the shown index so that a
 * refresh with no change does nothing, and Reset clears the cache so the next refresh redraws.
 */
using System;
using UnityEngine;

namespace Zaltanix.IdleMarket.Generators
{
    public abstract class GeneratorViewBase : MonoBehaviour
    {
        [SerializeField] protected GameObject[] _products;
        [SerializeField] protected GameObject _boostFx;

        protected GeneratorModel _model;
        private int _shownProductIndex = -1;

        public virtual void Init(GeneratorModel model)
        {
            _model = model;
            RefreshVisuals();
        }

        public virtual bool RefreshVisuals(bool changeVisuals = true, Action beforeRefreshVisuals = null)
        {
            // Returns false, without calling the callback, when visuals are off or the product has
            // not changed.
            if (!changeVisuals || _shownProductIndex == _model.ProductIndex) return false;

            beforeRefreshVisuals?.Invoke();
            _shownProductIndex = _model.ProductIndex;
            for (int i = 0; i < _products.Length; i++)
            {
                // A ProductIndex outside the array hides every product.
                _products[i].SetActive(i == _shownProductIndex);
            }
            return true;
        }

        public void SetPosition(Transform position, bool animate)
        {
            transform.position = position.position;
        }

        public virtual void Reset()
        {
            _shownProductIndex = -1;
        }

        public void StartBoost()
        {
            _boostFx.SetActive(true);
        }

        public void FinishBoost()
        {
            _boostFx.SetActive(false);
        }

        public abstract void StopAllAnimations();
    }
}

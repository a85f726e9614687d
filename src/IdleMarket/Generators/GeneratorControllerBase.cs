/*
 * Base MonoBehaviour shared by generators. It holds the model and the serialized view, applies
 * level bonuses on BuildOrLevelUp and saves after them, and refreshes visuals. Each tick it keeps
 * the boost time in step with BoostersSystem. Init must run before Tick or any other call, because
 * _model is null until then. Subclasses extend Tick, RefreshVisuals and Reset, and react to boosts
 * through the OnBoostStarted and OnBoostFinished hooks.
 */
using System;
using Sirenix.OdinInspector;
using Zaltanix.IdleMarket.Boosters;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zaltanix.Messaging;
using Zaltanix.IdleMarket.Saves;
using static Zaltanix.IdleMarket.Generators.GeneratorStaticModel;

namespace Zaltanix.IdleMarket.Generators
{
    public abstract class GeneratorControllerBase : MonoBehaviour
    {
        [SerializeField] protected GeneratorViewBase _view;
        protected GeneratorModel _model;

        [Inject] protected IMessageBus MessageBus { get; private set; }
        [Inject] protected BoostersSystem BoostersSystem { get; private set; }
        [Inject] private SaveSystem _saveSystem;

        public GeneratorViewBase View { get { return _view; } }

        public virtual void Init(GeneratorModel model)
        {
            _model = model;
            _view.Init(_model);
            RebuildLevelBonus();
        }

        public virtual void Tick(float deltaTime)
        {
            RefreshBoost(deltaTime);
        }

        public virtual bool BuildOrLevelUp(bool changeVisuals = true)
        {
            bool updatedAnyVFX = false;
            int bonusIndex = _model.GetBonusIndexForLevel(_model.level);
            // An index of -1 means the current level grants no bonus.
            if (bonusIndex != -1)
            {
                float param = _model.GetBonusParameter(bonusIndex);
                switch (_model.GetBonusType(bonusIndex))
                {
                    case eBonusType.BONUS_PRODUCTION:
                       // Bonuses multiply what is there, so each call applies the bonus again. For
                       // example, 2 times 1.5 gives 3.
                       _model.productionMultiplier *= param;
                        updatedAnyVFX = true;
                        break;
                    case eBonusType.BONUS_SPEED:
                        _model.speedMultiplier *= param;
                        updatedAnyVFX = true;
                        break;
                    case eBonusType.EMPLOYEE:
                        _model.employeesGifted++;
                        updatedAnyVFX = true;
                        break;
                    default: Debug.LogError("UNKNOWN BONUS TYPE FOR ZONE " + name + " at level " + _model.level); break;
                }
            }

            int indexProduct = _model.FindIndexForLevel(_model.level);
            _model.ProductIndex = indexProduct;

            if (updatedAnyVFX)
            {
                // Saves only when a bonus was applied on this call.
                _saveSystem.Save(false);
            }

            return RefreshVisuals(changeVisuals);
        }

        public virtual bool RefreshVisuals(bool changeVisuals = true, Action beforeRefreshVisuals = null)
        {
            // Syncs the boost state with no time passing before the view redraws.
            RefreshBoost(0);

            return _view.RefreshVisuals(changeVisuals,beforeRefreshVisuals);
        }

        public string GetId()
        {
            return _model.id;
        }

        public void SetPosition(Transform position)
        {
            _view.SetPosition(position, false);
        }

        public virtual void Reset()
        {
            _view.Reset();
        }

        public void StartBoost(float duration)
        {
            _model.boostRemainingTime = duration;
            _view.StartBoost();
            // The model and view are updated before the hook, so subclasses see the new boost
            // time.
            OnBoostStarted();
        }

        public void FinishBoost()
        {
            _model.boostRemainingTime = 0;
            _view.FinishBoost();
            OnBoostFinished();
        }

        protected virtual void OnBoostStarted()
        {
            // does nothing
        }

        protected virtual void OnBoostFinished()
        {
            // does nothing
        }

        protected void RefreshBoost(float deltaTime)
        {
            // Shops and checkouts copy the global booster's remaining time each tick, before the
            // local decrement.
            if (_model.isShop)
            {
                if (BoostersSystem.IsBoosterActive(BoosterType.Shops))
                    _model.boostRemainingTime = BoostersSystem.GetRemainingTime(BoosterType.Shops);
                
            }
            else if (_model.isCheckout && BoostersSystem.IsBoosterActive(BoosterType.Checkouts))
            {
                _model.boostRemainingTime = BoostersSystem.GetRemainingTime(BoosterType.Checkouts);
            }
            if (_model.IsBoosted)
            {
                _model.boostRemainingTime -= deltaTime;
                // Finishes the boost on the tick that moves the model from boosted to not boosted.
                if (!_model.IsBoosted)
                {
                    FinishBoost();
                }
            }
        }

        private void RebuildLevelBonus()
        {
            // Rebuilds the multiplier from the level alone, so the result does not depend on
            // earlier BuildOrLevelUp multiplications.
            _model.productionMultiplier = _model.GetBonusWithLevel(_model.level);
        }
    }
}

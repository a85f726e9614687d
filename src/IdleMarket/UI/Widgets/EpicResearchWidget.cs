/*
 * Research card that adds a figure icon, a grey or normal material for it, and a clickable button
 * to the shared base card. SetClickCallback stores the callback and binds the button, which passes
 * the research's static id when clicked. RefreshVisuals runs the base refresh first. For
 * researches linked to a shop, it then shows the card only once that shop has been built.
 */
using Zaltanix.Core.Game.AssetsProviders;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.IdleMarket.UI.Widgets
{
    public class EpicResearchWidget : EpicResearchWidgetBase
    {
        [SerializeField]
        private Image _figureIcon;
        [SerializeField]
        private ParticleSystem _sliderParticle;
        [SerializeField]
        private Material _grayMaterial;
        [SerializeField]
        private Material _uiMaterial;
        [SerializeField]
        private Button _openButton;

        private Action<string> _onPurchaseCompleted;

        public void SetClickCallback(Action<string> callback)
        {
            _onPurchaseCompleted = callback;

            SubscribeEvents();
        }

        private void SubscribeEvents()
        {
            // Listeners are cleared first so that repeated SetClickCallback calls leave a single
            // handler instead of stacking them.
            _openButton.onClick.RemoveAllListeners();
            _openButton.onClick.AddListener(OnWidgetButtonClicked);
        }

        private void OnWidgetButtonClicked()
        {
            // Reads _staticModel, so SetResearch must have run before the button can be clicked.
            _onPurchaseCompleted?.Invoke(_staticModel.id);
        }

        public override void RefreshVisuals()
        {
            base.RefreshVisuals();

            if (_staticModel == null)
            {
                return;
            }

            if (_staticModel.shop != "none")
            {
                gameObject.SetActive(_marketSystem.HasShopBeenBuilt(_staticModel.shop));
            }
        }

        protected override void RefreshData()
        {
            base.RefreshData();

            // With no dynamic model the research is not purchased, and its bonus text is previewed
            // at level 1.
            var level = _dynamicModel != null ? _dynamicModel.level : 1;

            _bonusLabel.text = _staticModel.GetBonusValue(level, true);

            _figureIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(_staticModel.icon);
        }

        protected override void SetColorsAsNotPurchased()
        {
            base.SetColorsAsNotPurchased();
            _figureIcon.material = _grayMaterial;
        }

        protected override void SetColorsAsPurchased()
        {
            base.SetColorsAsPurchased();
            _figureIcon.material = _uiMaterial;
        }
    }
}

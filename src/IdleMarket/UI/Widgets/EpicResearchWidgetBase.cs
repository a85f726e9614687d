/*
 * Base card for a premium research. It pairs the static template with the local player's dynamic
 * entry, if one exists, and draws the level, token progress, title and bonus icon. Callers choose
 * the research with SetResearch and then call RefreshVisuals. That method applies the purchased or
 * not-purchased colors and then calls RefreshData; subclasses extend these virtual steps.
 * RefreshModels rereads both models by the static id so that changes to player data show up.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.PremiumResearch;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.IdleMarket.UI.Widgets
{
    public class EpicResearchWidgetBase : MonoBehaviour
    {
        [Inject]
        protected IColorLibrary _colorLibrary;
        [Inject]
        protected IAssetProvider _assetProvider;
        [Inject]
        protected MarketGameStaticModel _marketGameStaticModel;
        [Inject(Id = "localplayer")]
        protected MarketGameDynamicModel _marketGameDynamicModel;
        [Inject]
        protected MarketSystem _marketSystem;

        [SerializeField]
        protected Image _levelCircle;
        [SerializeField]
        protected TextMeshProUGUI _levelValueLabel;
        [SerializeField]
        protected TextMeshProUGUI _progressLabel;
        [SerializeField]
        protected TextMeshProUGUI _titleLabel;
        [SerializeField]
        protected TextMeshProUGUI _bonusLabel;
        [SerializeField]
        protected Image _bonusIcon;
        [SerializeField]
        protected Slider _slider;

        protected PremiumResearchStaticModel _staticModel;
        protected PremiumResearchDynamicModel _dynamicModel;

        /// <summary>
        /// If the id is a key in the player's premiumResearches, that entry is used and the static
        /// model is loaded by its templateId. Otherwise the id itself is taken as a template id and
        /// the dynamic model is cleared, which the card treats as not purchased.
        /// </summary>
        public void SetResearch(string id)
        {
            if (_marketGameDynamicModel.premiumResearches.ContainsKey(id))
            {
                _dynamicModel = _marketGameDynamicModel.premiumResearches[id];
                SetStaticModel(_dynamicModel.templateId);
            }
            else
            {
                _dynamicModel = null;
                SetStaticModel(id);
            }
        }

        public void RefreshModels()
        {
            if (_staticModel == null)
            {
                return;
            }

            SetResearch(_staticModel.id);
        }

        public virtual void RefreshVisuals()
        {
            if (_staticModel == null)
            {
                return;
            }

            if (_dynamicModel == null)
            {
                SetColorsAsNotPurchased();
            }
            else
            {
                SetColorsAsPurchased();
            }

            RefreshData();
        }

        /// <summary>
        /// For an unknown id the static model becomes null and an error is logged. Every refresh
        /// method then returns early.
        /// </summary>
        private void SetStaticModel(string templateID)
        {
            _staticModel = _marketGameStaticModel.GetResearch(templateID);

            if (_staticModel == null)
            {
                Debug.LogError($"Static research doesn't exist: {templateID}");
                return;
            }
        }

        protected virtual void RefreshData()
        {
            if (_staticModel == null)
            {
                return;
            }

            // Not purchased: the slider is empty, the progress reads 0 over the first tier's cost,
            // and the circle uses the locked color.
            if (_dynamicModel == null)
            {
                _slider.value = 0;

                var tokensNeeded = _staticModel.TokensNeeded[0];
                
                _progressLabel.text = $"0/{tokensNeeded}";
                _levelValueLabel.text = "0";
                _levelCircle.color = _colorLibrary.GetAssociatedColor("LockedLevelCircleCollection");
            }
            else
            {
                var tokens = _dynamicModel.tokens;
                // The level is clamped to the last index of TokensNeeded so that a maxed research
                // keeps using the final cost. With 3 entries and level 5, index 2 is used, while
                // the label still shows 5.
                var level = Mathf.Clamp(_dynamicModel.level, 0, _staticModel.TokensNeeded.Length - 1);

                var tokensNeeded = _staticModel.TokensNeeded[level];

                // The float cast avoids integer division: 30 tokens out of 120 gives 0.25.
                _slider.value = tokens / (float)tokensNeeded;
                _progressLabel.text = $"{tokens}/{tokensNeeded}";
                _levelValueLabel.text = _dynamicModel.level.ToString();
                _levelCircle.color = _colorLibrary.GetAssociatedColor("UnlockedLevelCircleCollection");
            }

            var upperCaseModelID = _staticModel.id.ToUpper();
            
            _titleLabel.text = Language.Get(upperCaseModelID, "RESEARCHES");

            var bonusDescription = Language.Get($"{_staticModel.type}_DESC", "RESEARCHES");
            var shopName = "";

            if (_staticModel.shop != "none")
            {
                shopName = Language.Get(_staticModel.shop, "SHOPS").ToLower();
            }

            _bonusIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(_staticModel.bonus_icon);
        }

        protected virtual void SetColorsAsNotPurchased()
        {
            _bonusLabel.color = _colorLibrary.GetAssociatedColor("EpicResearchWidgetBonusColorNotPurchased");
        }

        protected virtual void SetColorsAsPurchased()
        {
            _bonusLabel.color = _colorLibrary.GetAssociatedColor("EpicResearchWidgetBonusColorPurchased");
        }
    }
}

/*
 * Fills a tier badge with an icon, a separator and title tinted with the tier's color, a localized
 * tier title and an "x"-prefixed amount such as "x3".
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.IdleMarket.UI.Widgets
{
    public class EpicResearchTypeWidget : MonoBehaviour
    {
        [Inject]
        private IAssetProvider _assetProvider;
        [Inject]
        private IColorLibrary _colorLibrary;

        [SerializeField]
        private TextMeshProUGUI _titleLabel;
        [SerializeField]
        private TextMeshProUGUI _amountLabel;
        [SerializeField]
        private Image _separator;
        [SerializeField]
        private Image _icon;

        public void SetValues(int tier, int amount)
        {
            Color colorAssociated = _colorLibrary.GetAssociatedColor($"premium_research_widget_tier_{tier}");

            // Icon names count from one while the color and text keys use the raw tier, so tier 2
            // loads "icon_figure_tier_3" but the color key "premium_research_widget_tier_2".
            _icon.sprite = _assetProvider.ProvideResourceByName<Sprite>($"icon_figure_tier_{tier+1}");
            _separator.color = colorAssociated;
            _titleLabel.color = colorAssociated;

            _titleLabel.text = Language.Get($"UI_PREMIUM_RESEARCH_TIER_{tier}", "UI");
            _amountLabel.text = $"x{amount}";
        }
    }
}

/*
 * Displays one premium research from its static model: a localized title, type and description,
 * plus an icon. The two-argument overload also writes the amount as "+amount". A null model leaves
 * every field untouched, but the amount overload still writes its label.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.IdleMarket.PremiumResearch;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.IdleMarket.UI.Widgets
{
    public class EpicResearchView : MonoBehaviour
    {
        [Inject]
        private IAssetProvider _assetProvider;

        [SerializeField]
        private TextMeshProUGUI _amountLabel;
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private TextMeshProUGUI _titleLabel;
        [SerializeField]
        private TextMeshProUGUI _typeLabel;
        [SerializeField]
        private TextMeshProUGUI _descLabel;

        public void RefreshData(PremiumResearchStaticModel staticModel, int amount)
        {
            RefreshData(staticModel);

            _amountLabel.text = $"+{amount}";
        }

        public void RefreshData(PremiumResearchStaticModel staticModel)
        {
            if (staticModel == null)
            {
                return;
            }

            // Title and type keys come from the upper-cased id in the "RESEARCHES" table, so id
            // "speed" reads keys "SPEED" and "SPEED_TYPE".
            var upperCaseModelID = staticModel.id.ToUpper();

            _titleLabel.text = Language.Get(upperCaseModelID, "RESEARCHES");
            _typeLabel.text = Language.Get($"{upperCaseModelID}_TYPE", "RESEARCHES");

            var bonusDescription = Language.Get($"{staticModel.type}_DESC", "RESEARCHES");
            // When the shop is "none" the name stays empty, so the description's second
            // placeholder renders as nothing.
            var shopName = "";

            if (staticModel.shop != "none")
            {
                shopName = Language.Get(staticModel.shop, "SHOPS").ToLower();
            }

            // bonus_per_level is scaled by 100 into placeholder {0}, so 0.25 is shown as 25; the
            // lower-cased shop name fills {1}.
            _descLabel.text = string.Format(bonusDescription, staticModel.bonus_per_level * 100f, shopName);

            _icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(staticModel.icon);
        }
    }
}

/*
 * Shows a titled container for one research group, with the title looked up from the group id in
 * the "SHOPS" text table. SetResearchGroup must run before RefreshVisuals. For groups tied to a
 * shop, RefreshVisuals shows the container only once the market system reports that shop built.
 * Other groups keep whatever active state they already have.
 */
using Zaltanix.IdleMarket.Market;
using TMPro;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.UI.Widgets
{
    public class EpicResearchGroupWidget : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _titleLabel;

        [SerializeField]
        private RectTransform _researchesWidgetParent;

        [Inject]
        private MarketSystem _marketSystem;

        private string _groupId;

        private bool _hasShopAssociated;

        /// <summary>
        /// Stored for the caller's use; nothing in this class reads it.
        /// </summary>
        public int CategoryIndex { get; private set; }

        public void SetResearchGroup(string id, bool hasShopAssociated, int categoryIndex)
        {
            _groupId = id;
            _hasShopAssociated = hasShopAssociated;

            CategoryIndex = categoryIndex;

            _titleLabel.text = Language.Get(id, "SHOPS");
        }

        public RectTransform GetContainerTransform()
        {
            return _researchesWidgetParent;
        }

        public void RefreshVisuals()
        {
            if (_hasShopAssociated)
            {
                gameObject.SetActive(_marketSystem.HasShopBeenBuilt(_groupId));
            }
        }
    }
}

/*
 * List row for one quest. It shows the title, a description with the formatted target, progress
 * text and slider, the reward amount and icons. Claim clicks are forwarded by quest id through
 * OnClaimCallback. Initialize must run before Show or Hide, because it records the LayoutElement's
 * preferred size, which those animations restore or collapse to zero height. SetData binds the
 * quest and the click listener. RefreshVisuals redraws from the quest, and the quest controller
 * decides whether the claim button is interactable. Only the first target and the first reward
 * (index 0) are displayed.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.IdleMarket.Quests;
using Zaltanix.IdleMarket.UI.Buttons;
using Zaltanix.IdleMarket.Utils;
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.IdleMarket.UI.Widgets
{
	public class QuestWidget : MonoBehaviour
	{
		[SerializeField]
		private CanvasGroup _mainGroup;
		[SerializeField]
		private MarketButton _claimButton;
		[SerializeField]
		private TextMeshProUGUI _questTitle;
		[SerializeField]
		private TextMeshProUGUI _questDesc;
		[SerializeField]
		private TextMeshProUGUI _questProgressLabel;
		[SerializeField]
		private TextMeshProUGUI _questRewardLabel;
		[SerializeField]
		private Image _questCompletedIcon;
		[SerializeField]
		private Image _questRewardIcon;
		[SerializeField]
		private Slider _progressSlider;
		[SerializeField]
		private MarketButton _marketButton;

		private Quest _questModel;
		private QuestGroup _questGroup;

		/// <summary>
		/// Returns an empty string while no quest is bound.
		/// </summary>
		public string Id
		{
			get
			{
				if (_questModel == null)
				{
					return String.Empty;
				}

				return _questModel.Id;
			}
		}

		[Inject]
		private IAssetProvider _assetProvider;
		[Inject]
		private QuestController _questController;

		private const string QUEST_GROUP = "DEFAULT_QUEST";

		private LayoutElement _layoutElement;
		private float _preferredHeight;
		private float _preferredWidth;

		public Action<string> OnClaimCallback;

		public void Initialize() {
			_layoutElement = GetComponent<LayoutElement>();
			_preferredHeight = _layoutElement.preferredHeight;
			_preferredWidth = _layoutElement.preferredWidth;
		}

		public void SetData(Quest quest) {
			_questModel = quest;
			SetListener();
		}

		public void RefreshVisuals() {
			if (_questModel == null)
			{
				return;
			}

			gameObject.SetActive(true);

			var questCompleted = _questController.IsQuestCompleted(_questModel);

			_claimButton.interactable = questCompleted;
			string questCompletedIconString = questCompleted ? "icon_quest_completed" : "icon_quest_incompleted";
			_questCompletedIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(questCompletedIconString);

			// A "gems" reward shows the premium icon; any other resource shows the money icon.
			var rewardIconString = _questModel.GetResourceRewardId(0) == "gems" ? "icon_premium" : "icon_money";
			_questRewardIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(rewardIconString);

			_questTitle.text = Language.Get(_questModel.Template.id, "QUEST");

			var requiredTargetValue = _questModel.GetTargetValueDouble(0);
			string symbolValue;
			// Targets below one million use the short form without decimals, and larger ones use
			// ToShortUnit. The number and unit symbol, joined by a space, fill the description's
			// placeholder.
			var suffix = requiredTargetValue < 1000000 ? requiredTargetValue.ToShortNoDecimalsUnit(out symbolValue) : requiredTargetValue.ToShortUnit(out symbolValue);

			_questDesc.text = string.Format(Language.Get(_questModel.Template.description, "QUEST"), suffix+" "+symbolValue);
			_questProgressLabel.text =_questModel.GetVisualProgress(0);
			_questRewardLabel.text = _questModel.GetResourceRewardAmount(0).ToDotSeparated("N0");

			_progressSlider.value = _questModel.GetProgress(0);
		}

		/// <summary>
		/// The row first grows back to its recorded size. The fade starts at 20% of the duration
		/// and runs for the remaining 80%, so both end together; with 0.2 s, the fade runs from
		/// 0.04 s to 0.2 s.
		/// </summary>
		public Sequence Show(float duration = 0.2f) {
			var sequence = DOTween.Sequence();
			sequence.Append(_layoutElement.DOPreferredSize(new Vector2(_preferredWidth, _preferredHeight), duration));
			sequence.Insert(duration * 0.2f, UIAnimations.ShowGroupFadeIn(_mainGroup, duration * 0.8f));
			return sequence;
		}

		public Sequence Hide(float duration = 0.2f) {
			var sequence = DOTween.Sequence();
			sequence.Append(UIAnimations.HideGroupFadeOut(_mainGroup, duration));
			// This mirrors Show: the fade uses the full duration, and the height collapse starts
			// at 20% and ends at the same moment.
			sequence.Insert(duration * 0.2f, _layoutElement.DOPreferredSize(new Vector2(_preferredWidth, 0), duration * 0.8f));
			return sequence;
		}

		#region Listeners
		/// <summary>
		/// Listeners are cleared first so that rebinding through SetData leaves exactly one
		/// handler.
		/// </summary>
		private void SetListener() {
			_marketButton.onClick.RemoveAllListeners();
			_marketButton.onClick.AddListener(OnClaimButtonClicked);
		}

		#endregion
        #region Handlers

        private void OnClaimButtonClicked() {
			// The click is ignored when no callback is set or no quest is bound.
			if (OnClaimCallback != null && _questModel != null) {
				OnClaimCallback(_questModel.Id);
			}
		}
		#endregion
	}
}

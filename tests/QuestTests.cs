/*
 * Tests the quest flow: QuestController tracks active quest slots against market statistics and
 * handles claims, QuestWidget renders one quest and forwards its claim click, and QuestInfoWidget
 * shows a timed popup. Statistics are raised through the market's AddToStatistic and quest
 * progress is read straight afterwards with no frame stepped, so progress follows statistic
 * changes within the same call. The widget tests set private fields with Set, inject where needed,
 * and run the engine so show and hide animations can finish.
 */
using IdleMarket.Example;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.Quests;
using Zaltanix.IdleMarket.UI.Buttons;
using Zaltanix.IdleMarket.UI.Widgets;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.quests;

namespace IdleMarket.Tests
{
    public class QuestTests
    {
        /// <summary>
        /// Checks progress and completion of the first slot, that a claim with the server
        /// unreachable keeps the quest, and that successful claims replace the slot with the next
        /// quest or leave it empty.
        /// </summary>
        [Fact]
        public void QuestsFollowTheStatisticsAndAClaimFreesTheSlot()
        {
            var scene = MarketScene.Build();
            Engine.Step(0.1f);
            var quests = scene.Container.Resolve<QuestController>();
            var player = scene.Container.Resolve<MarketGameDynamicModel>("localplayer");
            Assert.Equal(new[] { "q_1", "q_2", "q_3" }, System.Array.ConvertAll(quests.ActiveQuests, q => q.currentQuestId));
            Assert.Equal(0, quests.GetCompletedQuestsAmount());
            int completions = 0;
            quests.SetListener(() => completions++);

            scene.Market.AddToStatistic("ATTENDEDCUSTOMERS_CAROUSEL", 2);
            // Two of five customers gives 0.4 progress; the visual text has a space after each
            // number.
            Assert.Equal(0.4, quests.ActiveQuests[0].progress, 5);
            Assert.Equal("2 /5 ", quests.FindQuest("q_1").GetVisualProgress(0));
            // Adding 3 reaches the objective of 5 and adding 1 more passes it, yet the listener
            // counts one completion and the visual progress stays at "5 /5 ".
            scene.Market.AddToStatistic("ATTENDEDCUSTOMERS_CAROUSEL", 3);
            scene.Market.AddToStatistic("ATTENDEDCUSTOMERS_CAROUSEL", 1);
            Assert.Equal(1, completions);
            Assert.Equal("5 /5 ", quests.ActiveQuests[0].visualProgress);
            Assert.True(quests.HasQuestToClaim);
            Assert.Equal(4, quests.GetTotalQuestsAmount());

            // The gallery statistic is raised before the claim, and the quest that takes slot 0
            // afterwards starts with a counter of 4 and an objective of 14.
            scene.Market.AddToStatistic("ATTENDEDCUSTOMERS_SHOOTING_GALLERY", 4);
            // While ServerCall.Unreachable is set the claim fails and q_1 stays in slot 0, still
            // claimable; the flag is cleared right after so the next claim reaches the server.
            ServerCall.Unreachable = true;
            quests.Claim("q_1");
            ServerCall.Unreachable = false;
            Assert.Equal(("q_1", true), (quests.ActiveQuests[0].currentQuestId, quests.HasQuestToClaim));
            CallQuestsClaim sent = null;
            // The callback receives the request that was sent, which exposes the group, quest id
            // and template id.
            quests.Claim("q_1", call => sent = call);
            Assert.Equal(("MARKET_QUESTS", "q_1", "Q_ATTEND_CAROUSEL"), (sent.QuestGroup, sent.QuestId, sent.QuestTemplateId));
            // A successful claim removes the quest from both the controller and the player's model
            // and counts it as completed.
            Assert.Null(quests.FindQuest("q_1"));
            Assert.Null(player.GetQuest("q_1"));
            Assert.Equal(1, quests.GetCompletedQuestsAmount());
            Assert.Equal(("q_4", 4.0, 14.0), (quests.ActiveQuests[0].currentQuestId, quests.ActiveQuests[0].startCounter, quests.ActiveQuests[0].objective));
            quests.Claim("q_2");
            Assert.Equal(2, quests.GetCompletedQuestsAmount());
            // Claiming q_2 leaves slot 1 empty, so a claimed slot is not always refilled.
            Assert.Null(quests.ActiveQuests[1]);
        }

        /// <summary>
        /// Renders q_1 before and after completion, checks the claim button's state and callback,
        /// switches to q_2, then checks that hide and show animate height and alpha while keeping
        /// the width.
        /// </summary>
        [Fact]
        public void QuestWidgetShowsTheQuestAndItsClaimButtonCallsBack()
        {
            var scene = MarketScene.Build();
            Engine.Step(0.1f);
            var quests = scene.Container.Resolve<QuestController>();
            var widgetObject = new GameObject("QuestWidget");
            var layout = widgetObject.AddComponent<LayoutElement>();
            layout.preferredWidth = 300;
            layout.preferredHeight = 120;
            var group = widgetObject.AddComponent<CanvasGroup>();
            var button = widgetObject.AddComponent<MarketButton>();
            var texts = new TextMeshProUGUI[4];
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i] = new GameObject("Text" + i).AddComponent<TextMeshProUGUI>();
            }
            var completedIcon = new GameObject("Completed").AddComponent<Image>();
            var rewardIcon = new GameObject("Reward").AddComponent<Image>();
            var slider = new GameObject("Progress").AddComponent<Slider>();
            // The same MarketButton is set as both _claimButton and _marketButton.
            var widget = widgetObject.AddComponent<QuestWidget>().Set("_mainGroup", group).Set("_claimButton", button)
                .Set("_questTitle", texts[0]).Set("_questDesc", texts[1]).Set("_questProgressLabel", texts[2]).Set("_questRewardLabel", texts[3])
                .Set("_questCompletedIcon", completedIcon).Set("_questRewardIcon", rewardIcon).Set("_progressSlider", slider).Set("_marketButton", button);
            scene.Container.Inject(widget);
            widget.Initialize();
            widget.SetData(quests.FindQuest("q_1"));

            widget.RefreshVisuals();
            // The progress label is empty while nothing has been counted for the quest.
            Assert.Equal(new[] { "Carousel fans", "Serve 5  customers in the carousel", "", "1.500" }, System.Array.ConvertAll(texts, t => t.text));
            Assert.Equal(("icon_quest_incompleted", "icon_money"), (completedIcon.sprite.name, rewardIcon.sprite.name));
            // The claim button stays non-interactable until the quest is complete.
            Assert.False(button.interactable);
            scene.Market.AddToStatistic("ATTENDEDCUSTOMERS_CAROUSEL", 5);
            widget.RefreshVisuals();
            Assert.Equal(("5 /5 ", 1f, "icon_quest_completed"), (texts[2].text, slider.value, completedIcon.sprite.name));
            Assert.True(button.interactable);
            string claimed = null;
            widget.OnClaimCallback = id => claimed = id;
            button.onClick.Invoke();
            Assert.Equal("q_1", claimed);
            widget.SetData(quests.FindQuest("q_2"));
            widget.RefreshVisuals();
            Assert.Equal(("Hungry crowd", "icon_premium"), (texts[0].text, rewardIcon.sprite.name));

            // After 0.3 seconds Hide has collapsed the preferred height and alpha to 0 while the
            // width stays 300; Show brings back the 120 height and full alpha.
            widget.Hide();
            Engine.Run(0.3f);
            Assert.Equal((300f, 0f, 0f), (layout.preferredWidth, layout.preferredHeight, group.alpha));
            widget.Show();
            Engine.Run(0.3f);
            Assert.Equal((300f, 120f, 1f), (layout.preferredWidth, layout.preferredHeight, group.alpha));
        }

        /// <summary>
        /// Checks that the popup stays up for four seconds after the latest ShowInfo, then
        /// deactivates, and that a later ShowInfo brings it back.
        /// </summary>
        [Fact]
        public void QuestInfoShowsAndHidesItselfFourSecondsAfterTheLastInfo()
        {
            Engine.Reset();
            var popup = new GameObject("QuestInfo", typeof(RectTransform));
            // The popup starts inactive, so activeSelf being true later shows that ShowInfo
            // activated it.
            popup.SetActive(false);
            var info = popup.AddComponent<QuestInfoWidget>();
            info.canvasGroup = popup.AddComponent<CanvasGroup>();
            info.label = new GameObject("Label").AddComponent<TextMeshProUGUI>();
            info.icon = new GameObject("Icon").AddComponent<Image>();
            info.rectTransform = (RectTransform)popup.transform;
            var sprite = Resources.Load<Sprite>("icon_quest_completed");

            info.ShowInfo("First", null);
            Engine.Run(2f, 0.1f);
            // The second info at 2 seconds restarts the countdown: 3.9 seconds later the popup is
            // still fully visible at y −220, and 0.6 seconds after that (4.5 s after the last
            // info) it is inactive.
            info.ShowInfo("Quest completed", sprite);
            Assert.Equal(("Quest completed", sprite), (info.label.text, info.icon.sprite));
            Engine.Run(3.9f, 0.1f);
            Assert.True(popup.activeSelf);
            Assert.Equal((1f, -220f), (info.canvasGroup.alpha, info.rectTransform.anchoredPosition.y));
            Engine.Run(0.6f, 0.1f);
            Assert.False(popup.activeSelf);

            // A ShowInfo 4.1 seconds after the previous one still has the popup active one second
            // later.
            info.ShowInfo("Again", sprite);
            Engine.Run(4.1f, 0.1f);
            info.ShowInfo("Next", sprite);
            Engine.Run(1f, 0.1f);
            Assert.True(popup.activeSelf);
        }
    }
}

/*
 * Tests premium research through a built scene's container: the controller that turns researches
 * into multipliers on the runtime model, the backup that snapshots research levels, and the UI
 * widgets that show researches, tiers and groups. Widgets are created as bare components with New
 * and wired to their serialized fields through chained Set calls. They are then injected from the
 * container, so each one reads the scene's static data and colour library. Assertions read labels,
 * colours, materials and activity straight after the refresh call under test.
 */
using System;
using System.IO;
using IdleMarket.Example;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zaltanix.Core.Game.Utils;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.PremiumResearch;
using Zaltanix.IdleMarket.UI.Widgets;

namespace IdleMarket.Tests
{
    public class PremiumResearchTests
    {
        /// <summary>
        /// Each call creates a new empty GameObject, so every widget part lives on its own object.
        /// </summary>
        private static T New<T>() where T : Component
        {
            return new GameObject().AddComponent<T>();
        }

        /// <summary>
        /// Checks the runtime model's starting values, then adds one research of every type for the
        /// food stand, refreshes, and compares each type's output field; it finishes with the
        /// backup and an unknown id.
        /// </summary>
        [Fact]
        public void ResearchesSetTheRuntimeModelAndTheBackupKeepsTheirSnapshot()
        {
            var c = MarketScene.Build().Container;
            Engine.Step(0.1f);
            var r = c.Resolve<PremiumResearchRuntimeModel>();
            // After one step the runtime model already reflects the scene's starting researches:
            // 1.1 for people speed and carousel speed, and 1.3 for carousel earnings.
            Assert.Equal((1.1f, 1.1f, 1.3f), (r.peopleSpeedMultiplier, (float)r.GetSpeedMultiplier("CAROUSEL"), (float)r.GetEarningsMultiplier("CAROUSEL")));

            // one of each type for the food stand, at level (its index + 1), so its bonus is index + 1
            var player = c.Resolve<MarketGameDynamicModel>("localplayer").premiumResearches;
            // The expected arrays below follow from the enum's values, since each added research
            // gets level (int)type + 1.
            foreach (var type in Enum.GetValues<PremiumResearchStaticModel.eResearchType>())
            {
                c.Resolve<MarketGameStaticModel>().researches.Add(new PremiumResearchStaticModel { id = "all_" + type, type = type, shop = "FOOD_STAND", bonus_per_level = 1 });
                player["all_" + type] = new PremiumResearchDynamicModel { templateId = "all_" + type, level = (int)type + 1 };
            }
            var controller = c.Resolve<PremiumResearchController>();
            controller.RefreshAll();
            // The values are compared as produced by RefreshAll, field by field, in the order of
            // the right-hand array.
            Assert.Equal(new float[] { 1, 3, 5, -5, -4, 8, -15, 12, 18, 19, 20, -14 }, new[] { r.probabilityTwoPeopleInside, r.peopleSpeedMultiplier, r.cashierSpeedMultiplier,
                r.cashierCostMultiplier, r.salaryReduction, r.evolutionMultiplier, r.evolutionCostMultiplier, r.rewardVipMultiplier, r.profitsMultiplier,
                r.moneyVanMultiplier, r.offlineMultiplier, r.employeeCostMultiplier });
            Assert.Equal((8, 9, true, true), (r.maxVideoPowerUp, r.videoPowerUp, r.qualitySeal, r.generalManagerAvailable));
            // Only FOOD_STAND picks up the added shop bonuses; CAROUSEL cost and SHOOTING_GALLERY
            // speed and earnings stay at 1.
            Assert.Equal(new double[] { -9, 4, 15, 1, 1, 1 }, new[] { r.GetCostMultiplier("FOOD_STAND"), r.GetSpeedMultiplier("FOOD_STAND"),
                r.GetEarningsMultiplier("FOOD_STAND"), r.GetCostMultiplier("CAROUSEL"), r.GetSpeedMultiplier("SHOOTING_GALLERY"), r.GetEarningsMultiplier("SHOOTING_GALLERY") });

            // The snapshot holds values from the moment of TakeSnapshot: after the live entry is
            // changed, the copy still reads level 3 with 4 tokens.
            var backup = c.Resolve<PremiumResearchesBackup>();
            backup.TakeSnapshot();
            player["r_carousel_earnings"].level = 4;
            player["r_carousel_earnings"].tokens = 0;
            var copy = backup.Get("r_carousel_earnings");
            Assert.Equal((3, 4), (copy.level, copy.tokens));

            // Console output goes to a StringWriter so the two error lines logged for an unknown
            // id can be checked; the original writer is put back before the text assertions.
            var (output, log) = (Console.Out, new StringWriter());
            Console.SetOut(log);
            controller.RefreshResearch("r_carousel_cost");
            Assert.Null(backup.Get("r_carousel_cost"));
            Console.SetOut(output);
            Assert.Contains("Error: Research with id r_carousel_cost not found", log.ToString());
            Assert.Contains("Error: #Researches# No research with id r_carousel_cost found", log.ToString());
        }

        /// <summary>
        /// Shows three researches in EpicResearchWidget: one not owned, one owned at level 3, and
        /// one that leaves the widget hidden.
        /// </summary>
        [Fact]
        public void ResearchWidgetShowsLockedAndOwnedResearches()
        {
            var c = MarketScene.Build().Container;
            // Expected colours come from the same colour library the widget uses, so the test does
            // not depend on the actual colour values.
            Func<string, Color> color = c.Resolve<IColorLibrary>().GetAssociatedColor;
            var (circle, level, progress, bonus, slider, figure, button) = (New<Image>(), New<TextMeshProUGUI>(), New<TextMeshProUGUI>(),
                New<TextMeshProUGUI>(), New<Slider>(), New<Image>(), New<Button>());
            var widget = New<EpicResearchWidget>().Set("_levelCircle", circle).Set("_levelValueLabel", level).Set("_progressLabel", progress)
                .Set("_titleLabel", New<TextMeshProUGUI>()).Set("_bonusLabel", bonus).Set("_bonusIcon", New<Image>()).Set("_slider", slider)
                .Set("_figureIcon", figure).Set("_grayMaterial", new Material { name = "Gray" }).Set("_uiMaterial", new Material { name = "UI" })
                .Set("_openButton", button);
            // Injection happens after the fields are set and before the first SetResearch.
            c.Inject(widget);
            string clicked = null;
            widget.SetClickCallback(id => clicked = id);

            widget.SetResearch("r_carousel_cost");
            widget.RefreshVisuals();
            // The click callback receives the research id even though this research is shown as
            // locked.
            button.onClick.Invoke();
            Assert.Equal((0f, "0/2", "+5%", "Gray", color("LockedLevelCircleCollection"), color("EpicResearchWidgetBonusColorNotPurchased"), true, "r_carousel_cost"),
                (slider.value, progress.text, bonus.text, figure.material.name, circle.color, bonus.color, widget.gameObject.activeSelf, clicked));

            widget.SetResearch("r_carousel_earnings");
            widget.RefreshVisuals();
            // Level 3 with 4 of 20 progress gives a slider value of 4 / 20 = 0.2, a +30% bonus and
            // the normal UI material.
            Assert.Equal((0.2f, "4/20", "3", "+30%", "UI", color("UnlockedLevelCircleCollection"), color("EpicResearchWidgetBonusColorPurchased")),
                (slider.value, progress.text, level.text, bonus.text, figure.material.name, circle.color, bonus.color));

            widget.SetResearch("r_gallery_earnings");
            widget.RefreshVisuals();
            Assert.False(widget.gameObject.activeSelf);
        }

        [Fact]
        public void ResearchViewTypeAndGroupWidgetsFillTheirTexts()
        {
            var c = MarketScene.Build().Container;
            var (amount, title, type, desc, icon) = (New<TextMeshProUGUI>(), New<TextMeshProUGUI>(), New<TextMeshProUGUI>(), New<TextMeshProUGUI>(), New<Image>());
            var view = New<EpicResearchView>().Set("_amountLabel", amount).Set("_icon", icon).Set("_titleLabel", title).Set("_typeLabel", type).Set("_descLabel", desc);
            c.Inject(view);
            view.RefreshData(c.Resolve<MarketGameStaticModel>().GetResearch("r_gallery_earnings"), 3);
            Assert.Equal(("Sharp Shooters", "Shop", "The shooting gallery earns 10% more", "+3"), (title.text, type.text, desc.text, amount.text));

            var separator = New<Image>();
            // The title, amount and icon components from the view are reused, so their values are
            // overwritten and the assertions see only the tier widget's output.
            var tier = New<EpicResearchTypeWidget>().Set("_titleLabel", title).Set("_amountLabel", amount).Set("_separator", separator).Set("_icon", icon);
            c.Inject(tier);
            // Tier 2 with amount 5 shows "Epic", "x5" and the sprite named for tier 3; the title
            // and the separator share the tier colour.
            tier.SetValues(2, 5);
            var epic = c.Resolve<IColorLibrary>().GetAssociatedColor("premium_research_widget_tier_2");
            Assert.Equal(("Epic", "x5", "icon_figure_tier_3", epic, epic), (title.text, amount.text, icon.sprite.name, title.color, separator.color));

            var group = New<EpicResearchGroupWidget>().Set("_titleLabel", title);
            c.Inject(group);
            // SHOOTING_GALLERY with category 1 leaves the group hidden after refresh, while
            // CAROUSEL with category 0 shows it.
            group.SetResearchGroup("SHOOTING_GALLERY", true, 1);
            group.RefreshVisuals();
            Assert.Equal(("Shooting Gallery", 1, false), (title.text, group.CategoryIndex, group.gameObject.activeSelf));
            group.SetResearchGroup("CAROUSEL", true, 0);
            group.RefreshVisuals();
            Assert.True(group.gameObject.activeSelf);
        }
    }
}

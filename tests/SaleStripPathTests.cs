/*
 * Covers three small pieces: a sale button that shows a coloured icon and a countdown to the
 * sale's end time, the path-finding system's grid version counter, and a horizontal strip that
 * tweens its body width. Each test creates its own objects and drives them directly or through
 * fixed engine steps.
 */
using System;
using IdleMarket.Example;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.IdleMarket.PathFinding;
using Zaltanix.IdleMarket.UI.Buttons;
using Zaltanix.IdleMarket.UI.Sales;
using Zaltanix.IdleMarket.UI.Widgets;

namespace IdleMarket.Tests
{
    public class SaleStripPathTests
    {
        [Fact]
        public void SaleButtonShowsTheColourIconAndTimeLeftThenHidesWhenTheSaleIsOver()
        {
            var scene = MarketScene.Build();
            var buttonObject = new GameObject("SaleButton");
            var icon = buttonObject.AddComponent<Image>();
            var label = buttonObject.AddComponent<TextMeshProUGUI>();
            var button = buttonObject.AddComponent<SaleButton>().Set("_icon", icon).Set("_timeLeftLabel", label);
            scene.Container.Inject(button);
            // end_time is in Unix seconds, so the remaining time is measured against the current
            // UTC clock; the ten-second ranges below allow for time passing during the test.
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var sale = new SaleDynamicModel { end_time = now + 3600 };

            button.SetSale(sale, new SaleInfoStaticModel { popup_color = 2 });

            // popup_color 2 selects the sprite named icon_sale_2.
            Assert.Equal("icon_sale_2", icon.sprite.name);
            Assert.InRange(TimeSpan.Parse(label.text).TotalSeconds, 3590, 3600);
            Assert.True(buttonObject.activeSelf);
            // 90000 seconds is 25 hours, so the label must parse as a TimeSpan that includes days.
            sale.end_time = now + 90000;
            button.RefreshTimer();
            Assert.InRange(TimeSpan.Parse(label.text).TotalSeconds, 89990, 90000);

            // An end time in the past makes RefreshTimer deactivate the button's object.
            sale.end_time = now - 5;
            button.RefreshTimer();

            Assert.False(buttonObject.activeSelf);
        }

        /// <summary>
        /// The grid version is 2 after the first step and rises by one with Manage; after Dispose,
        /// a scan through AstarPath.active no longer changes it.
        /// </summary>
        [Fact]
        public void PathFindingCountsEachFinishedScanUntilDisposed()
        {
            var scene = MarketScene.Build();
            var pathFinding = scene.Container.Resolve<PathFindingSystem>();

            Engine.Step(0.1f);
            Assert.Equal(2, pathFinding.gridVersion);
            pathFinding.Manage();
            Assert.Equal(3, pathFinding.gridVersion);

            pathFinding.Dispose();
            AstarPath.active.Scan();

            Assert.Equal(3, pathFinding.gridVersion);
        }

        /// <summary>
        /// Expand and Shrink tween the body width over about 0.3 seconds while the height stays 40;
        /// the end piece moves down by its own height of 20 when expanded and back to 0 when
        /// shrunk, and a strip without an end piece still tweens.
        /// </summary>
        [Fact]
        public void HorizontalStripTweensTheBodyWidthAndMovesTheEndPieceByItsHeight()
        {
            Engine.Reset();
            var strip = BuildStrip(true, out var body, out var end);

            strip.Expand(300);
            Engine.Step(0.1f);
            // After one 0.1-second frame the width has not reached 300, which shows that the width
            // is tweened rather than set at once.
            Assert.NotEqual(new Vector2(300, 40), body.sizeDelta);
            Assert.Equal(40f, body.sizeDelta.y);
            Engine.Run(0.2f, 0.1f);
            Assert.Equal(new Vector2(300, 40), body.sizeDelta);
            Assert.Equal(new Vector2(0, -20), end.anchoredPosition);

            strip.Shrink(100);
            Engine.Run(0.3f, 0.1f);
            Assert.Equal(new Vector2(100, 40), body.sizeDelta);
            Assert.Equal(Vector2.zero, end.anchoredPosition);

            var bare = BuildStrip(false, out var bareBody, out _);
            bare.Expand(250);
            Engine.Run(0.3f, 0.1f);
            Assert.Equal(new Vector2(250, 40), bareBody.sizeDelta);
        }

        /// <summary>
        /// The object stays inactive while the private fields are set and is activated afterwards,
        /// so Unity's activation callbacks find the body and end already assigned; end stays null
        /// when withEnd is false.
        /// </summary>
        private static HorizontalStrip BuildStrip(bool withEnd, out RectTransform body, out RectTransform end)
        {
            var stripObject = new GameObject("Strip");
            stripObject.SetActive(false);
            body = (RectTransform)new GameObject("Body", typeof(RectTransform)).transform;
            body.sizeDelta = new Vector2(100, 40);
            end = withEnd ? (RectTransform)new GameObject("End", typeof(RectTransform)).transform : null;
            if (withEnd)
            {
                end.sizeDelta = new Vector2(100, 20);
            }
            var strip = stripObject.AddComponent<HorizontalStrip>().Set("_bodyRect", body).Set("_endRect", end);
            stripObject.SetActive(true);
            return strip;
        }
    }
}

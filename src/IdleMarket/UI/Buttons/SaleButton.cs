/*
 * Button that shows one sale's icon and remaining time. SetSale stores the sale's dynamic and info
 * models and refreshes them. RefreshData picks the icon by the sale's popup colour, then
 * RefreshTimer counts down to the sale's end against server time and hides the button once no time
 * is left.
 */
using System;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.IdleMarket.I18N;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.Shop.Buildable;
using Zaltanix.IdleMarket.UI.Sales;
using zaltanix.coreserver.controllers;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;


namespace Zaltanix.IdleMarket.UI.Buttons
{
	public class SaleButton : MarketButton
	{
		[Inject] private  UISystem             _uiSystem;
		[Inject] private  IAssetProvider       _assetProvider;
		[Inject] private  ServerTimeController _serverTimeController;
		
		[SerializeField] private Image    _icon;
		[SerializeField] private TextMeshProUGUI    _timeLeftLabel;


		private SaleDynamicModel             _saleModel;
		private SaleInfoStaticModel          _saleInfoModel;

		public void SetSale(SaleDynamicModel sale, SaleInfoStaticModel infoSale)
		{
			_saleModel = sale;
			_saleInfoModel = infoSale;
			RefreshData();
		}

		private void RefreshData()
		{
			if (_saleModel == null || _saleInfoModel == null) return;

			// The sprite name is built from the colour number, e.g. popup_color 2 looks up
			// "icon_sale_2".
			_icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_sale_" + _saleInfoModel.popup_color, false); 
		
			RefreshTimer();
		}

		public void RefreshTimer()
		{
			if (_saleModel == null) return;

			// Seconds remaining, since the result is later read with TimeSpan.FromSeconds.
			var timeLeft = _saleModel.end_time - _serverTimeController.GetServerTimestamp();

			if (timeLeft <= 0)
			{
				gameObject.SetActive(false);
			}
			// TimeSpan formats as hours:minutes:seconds, e.g. 3725 seconds shows "01:02:05".
			_timeLeftLabel.text = TimeSpan.FromSeconds(timeLeft).ToString();
		}
	}
}

/*
 * Serializable definition of one sale: its id, in_app value, start and end dates, and description.
 */
using System;

namespace Zaltanix.IdleMarket.UI.Sales
{
	[System.Serializable]
	public class SaleStaticModel
	{
		public string        id = null;

		public string        in_app;
		
		public DateTime      date_start;
		
		public DateTime      date_end;
		
		public string        sale_description;
	}
}

/*
 * Serializable content and display data for a sale: colour, value text, license flag, card and
 * boost data.
 */
namespace Zaltanix.IdleMarket.UI.Sales
{
	[System.Serializable]
	public class SaleInfoStaticModel
	{
		
		public int     popup_color;
		
		public string     x_value;
		
		public bool    has_pro_license;
		
		public int[]   card_amounts;

		
		public string[]    card_ids;
		
		public string[]    boost_ids;
	}
}

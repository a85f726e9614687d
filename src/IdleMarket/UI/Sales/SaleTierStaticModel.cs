/*
 * Serializable tier grouping sale ids with a rotation period in hours.
 */
namespace Zaltanix.IdleMarket.UI.Sales
{
	[System.Serializable]
	public class SaleTierStaticModel
	{
		public string      id;
		
		public string[]    sales;
		
		public int         rotation_hours;
	}
}

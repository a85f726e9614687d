/*
 * Serializable per-player state of one premium research: template id, level and tokens.
 */
namespace Zaltanix.IdleMarket.PremiumResearch
{
	[System.Serializable]
	public class PremiumResearchDynamicModel
	{
		public string    templateId;
		public int       level;
		public int       tokens;
	}
}

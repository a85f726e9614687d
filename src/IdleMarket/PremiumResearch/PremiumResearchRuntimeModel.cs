/*
 * Holds the combined effects of premium researches as flags, counts and multipliers. Multipliers
 * start at 1, counts at 0 and flags at false, so an effect with no research behind it leaves
 * values unchanged.
 */
using System.Collections.Generic;


namespace Zaltanix.IdleMarket.PremiumResearch
{
	public class PremiumResearchRuntimeModel
	{
		public float probabilityTwoPeopleInside = 0;
        
		public float peopleSpeedMultiplier = 1;
		public float cashierSpeedMultiplier = 1;
		public float cashierCostMultiplier = 1;
		public float salaryReduction = 1;
		public float evolutionMultiplier = 1;
		public float evolutionCostMultiplier = 1;
		/// <summary>
		/// Per-shop multipliers keyed by shop id, internal so only this assembly fills them. A shop
		/// with no entry counts as unaffected.
		/// </summary>
		internal Dictionary<string, double> shopCostMultiplier = new Dictionary<string, double>();
		internal Dictionary<string, double> shopSpeedMultiplier = new Dictionary<string, double>();
		internal Dictionary<string, double> shopEarningsMultiplier = new Dictionary<string, double>();

		public int maxVideoPowerUp = 0;
		public int videoPowerUp = 0;
		public float employeeCostMultiplier = 1;
		public float rewardVipMultiplier = 1;
        
		public bool generalManagerAvailable = false;
		
		public bool qualitySeal = false;
		
		public float profitsMultiplier = 1;

		public float moneyVanMultiplier = 1;

		public float offlineMultiplier = 1;
        
		public double GetCostMultiplier(string shop)
		{
			double mult;
			if (shopCostMultiplier.TryGetValue(shop, out mult))
			{
				return mult;
			}

			// The float literal 1f widens to the double 1.0. For example, GetCostMultiplier on a
			// shop id that has no entry returns 1, and the same fallback holds in the speed and
			// earnings getters.
			return 1f;
		}
		
		public double GetSpeedMultiplier(string shop)
		{
			double mult;
			if (shopSpeedMultiplier.TryGetValue(shop, out mult))
			{
				return mult;
			}

			return 1f;
		}
		
		public double GetEarningsMultiplier(string shop)
		{
			double mult;
			if (shopEarningsMultiplier.TryGetValue(shop, out mult))
			{
				return mult;
			}

			return 1f;
		}
	}
}

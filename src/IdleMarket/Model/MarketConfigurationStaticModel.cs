/*
 * Market configuration: the instance fields come from data, and the static timing values are code
 * defaults shared everywhere.
 */
namespace Zaltanix.IdleMarket.Model
{
	[System.Serializable]
	public class MarketConfigurationStaticModel
	{
		public static float maxTimeInWaitingZone = 30f;
		public static float maxTimeInWaitingWCZone = 20f;
		public static float searchEvery = 1f;

		public float clientSpeed;
		public float clientSpawnInterval;
	}
}

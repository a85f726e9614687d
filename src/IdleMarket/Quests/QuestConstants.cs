/*
 * Defines the quest group id, the resource id for money prizes, and the names of quest statistics.
 * Per-zone statistic keys are built by appending the zone id to a prefix, so
 * GetBuildStatistic("A") returns "BUILD_A" and GetAttendedCustomerStatistic("A") returns
 * "ATTENDEDCUSTOMERS_A".
 */
using Zaltanix.Core.Game.Base.Common;
using Zaltanix.Core.Game.Base.Model;
using Code.Library.Core.Game;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.IdleMarket.Model;
using UnityEngine;

namespace Zaltanix.IdleMarket.Quests
{
	public class QuestConstants
	{
		public const string GAME_QUEST_GROUP = "MARKET_QUESTS";
		public const string MONEY_RESOURCE = "gold";
		
		public const string BUILD_PREFIX = "BUILD_";
		public const string REACHLEVEL_PREFIX = "REACHLEVEL_";
		public const string REACHPARKING_LEVEL = "REACHPARKING_LEVEL";
		public const string ATTENDED_CUSTOMERS_PREFIX = "ATTENDEDCUSTOMERS_";
		public const string TRUCKS_COLLECTED = "TRUCKS_COLLECTED";
		public const string REACH_EVOLUTION = "REACH_EVOLUTION";
		public const string REACH_MONEY = "REACH_MONEY";
		/// <summary>
		/// BUILD_CABIN_ begins with BUILD_, so a cabin key such as BUILD_CABIN_A also starts with
		/// the plain build prefix.
		/// </summary>
		public const string BUILD_CABIN_PREFIX = "BUILD_CABIN_";

		public static string GetBuildStatistic(string zone)
		{
			return BUILD_PREFIX + zone;
		}
		public static string GetReachLevelStatistic(string zone)
		{
			return REACHLEVEL_PREFIX + zone;
		}
		public static string GetAttendedCustomerStatistic(string zone)
		{
			return ATTENDED_CUSTOMERS_PREFIX + zone;
		}

		public static string GetBuildCabinStatistic(string zone)
		{
			return BUILD_CABIN_PREFIX + zone;
		}
	}
}

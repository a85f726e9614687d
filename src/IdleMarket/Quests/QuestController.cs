using System;
using System.Collections.Generic;
using Code.Library.Core.Game;
using Zaltanix.Core.Game.Base.Commands;
using Zaltanix.Core.Game.Base.Common;
using Zaltanix.Core.Game.Base.Model;
using Zaltanix.Core.Game.Base.Model.Requirements;
using Zaltanix.Core.Game.Base.Model.Rewards;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.IdleMarket.I18N;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.Quests;
using Zaltanix.IdleMarket.Sales.Commands;
using Zaltanix.IdleMarket.Utils;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gamedata;
using zaltanix.coreserver.calls.quests;
using Zenject;
using static Zaltanix.IdleMarket.Quests.QuestConstants;

namespace Zaltanix.IdleMarket.Quests
{
	/// <summary>
	/// Keeps quests in the fixed slots of the market model's activeQuests. It refreshes their
	/// progress from market statistics and claims them through the server.
	/// </summary>
	public class QuestController
	{
		/// <summary>
		/// True when any slot is filled, whether claimed or not.
		/// </summary>
		public bool           HasQuests
		{
			get
			{
				foreach(CurrentQuestModel questModel in _marketModel.activeQuests)
				{
					if(questModel != null)
					{
						return true;
					}
				}
		
				return false;
			}
		}

		/// <summary>
		/// Needs a filled slot whose statistic has reached its objective and whose quest is not yet
		/// claimed.
		/// </summary>
		public bool          HasQuestToClaim
		{
			get
			{
		
				foreach(CurrentQuestModel questModel in ActiveQuests)
				{
					if(questModel != null)
					{
						Quest quest = FindQuest(questModel.currentQuestId);
		
						if(quest != null)
						{
							if(IsQuestCompleted(quest) && !quest.IsClaimed)
							{
								return true;
							}
						}
					}
				}
		
				return false;
			}
		}
		
		private readonly MarketSystem                        _marketSystem;
		private readonly MarketGameStaticModel               _staticModel;
		private readonly MarketGameDynamicModel              _dynamicModel;
		
		private readonly IWarehouse<Quest>      _questsWarehouse;
		private readonly IWarehouse<QuestGroup> _questGroupWarehouse;
		
		private readonly CallFactory            _callFactory;
		
		private          MarketModel            _marketModel;
		private          Action                 _onQuestCompleted;

		/// <summary>
		/// This is the live slot array, so writes through it change the slots.
		/// </summary>
		public          CurrentQuestModel[] ActiveQuests => _marketModel.activeQuests;
	
		public QuestController(
			MarketSystem          marketSystem,
			MarketGameStaticModel staticModel,
            [Inject(Id = "localplayer")]
            MarketGameDynamicModel dynamicModel,

			IWarehouse<Quest>                      questsWarehouse, 
			IWarehouse<QuestGroup>                 questGroupsWarehouse,
			CallFactory                  callFactory)
		{
			_marketSystem = marketSystem;
			_staticModel = staticModel;
			_dynamicModel = dynamicModel;

			_questsWarehouse = questsWarehouse;
			_questGroupWarehouse = questGroupsWarehouse;
			
			_callFactory = callFactory;
		}
	
		/// <summary>
		/// Initialize the quests system, has to be called in order to start
		/// </summary>
		public void Initialize()
		{
			// _marketModel stays null until this runs, and every slot lookup dereferences it.
			_marketModel = _marketSystem.GetModel();
			RefreshQuests();
		}
		
		/// <summary>
		/// Find a quest
		/// </summary>
		/// <param name="id">The quest id</param>
		/// <returns>The quest model</returns>
		public Quest FindQuest(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return null;
			}
			return _questsWarehouse.Find(id);
		}

		/// <summary>
		/// Finds a quest template from the project static models
		/// </summary>
		/// <param name="templateId">The quest template id</param>
		/// <returns>The static model</returns>
		public QuestStaticModel FindQuestTemplate(string templateId)
		{
			if (string.IsNullOrEmpty(templateId))
			{
				return null;
			}

			return _staticModel.GetQuest(templateId);
		}

		/// <summary>
		/// Finds a quest data from the project dynamic models
		/// </summary>
		/// <param name="id">The quest id</param>
		/// <returns>The dynamic model</returns>
		public QuestDynamicModel FindQuestData(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return null;
			}
	
			return _dynamicModel.GetQuest(id);
		}

		/// <summary>
		/// Finds a quest progress
		/// </summary>
		/// <param name="id">The quest id</param>
		/// <returns>The progress model</returns>
		public CurrentQuestModel FindQuestProgress(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return null;
			}

			foreach(CurrentQuestModel questModel in _marketModel.activeQuests)
			{
				if(questModel != null && questModel.currentQuestId == id)
				{
					return questModel;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Creates a model of progress for a quest
		/// </summary>
		/// <param name="quest">The quest</param>
		/// <returns>The progress model</returns>
		private CurrentQuestModel CreateQuestProgress(Quest quest)
		{
			UnityEngine.Debug.Log("#Quests# Creating progress for quest " + quest.Id);
			CurrentQuestModel questModel = new CurrentQuestModel();
			// Only the first goal and the first reward of the quest are read.
			string parameter = quest.GetParameter(0);
			double val = quest.GetTargetValueDouble(0);
			questModel.currentQuestId = quest.Id;
			questModel.context = quest.GoalContext[0];
			questModel.statistic = parameter;
			// Statistic goals count from now: with the statistic at 40 and a target of 10, the
			// objective is 50. Other contexts use the target as an absolute value.
			if (quest.GoalContext[0] == Quest.EContext.GAME_BEHAVIOUR_STATISTICS)
			{
				questModel.startCounter = _marketSystem.GetStatistic(parameter);
				questModel.objective = questModel.startCounter + val;
			}
			else
			{
				questModel.startCounter = 0;
				questModel.objective = val;
			}
			
			// Get prize of quest
			string prizeId = quest.GetResourceRewardId(0);
			// Only money prizes are recorded; any other resource leaves 0.
			if (prizeId == MONEY_RESOURCE)
			{
				questModel.moneyPrize = quest.GetResourceRewardAmount(0);
			}
			else
			{
				questModel.moneyPrize = 0;
			}
			
			return questModel;
		}

		/// <summary>
		/// Creates a quest model using the quest dynamic data id
		/// </summary>
		/// <param name="id">The quest id and dynamic data id</param>
		/// <returns>The quest model</returns>
		public Quest CreateQuest(string id)
		{
			QuestDynamicModel dynamicData = FindQuestData(id);
			if (dynamicData == null)
			{
				UnityEngine.Debug.LogError("#Quests# Failed to create quest model for " + id + ". No Dyanmic data with that id found.");
				return null;
			}

			string templateId = dynamicData.template_id;
			
			return CreateQuest(id, templateId);
		}

		/// <summary>
		/// Creates a quest model
		/// </summary>
		/// <param name="id">The desired quest id</param>
		/// <param name="templateId">The quest template id</param>
		/// <returns>The quest model</returns>
		public Quest CreateQuest(string id, string templateId)
		{
			QuestDynamicModel dynamicData = FindQuestData(id);
			QuestStaticModel templateData = FindQuestTemplate(templateId);
			
                
			// Both dynamic data and template must exist. Otherwise nothing is registered and null
			// is returned.
			if (dynamicData == null)
			{
				UnityEngine.Debug.LogError("#Quests# Failed to create quest model with id " + id + ". No dynamic with that ID.");
				return null;
			}
			if (templateData == null)
			{
				UnityEngine.Debug.LogError("#Quests# Failed to create quest model with id " + id + " using template " + templateId + ". No template " + templateId +" found." );
				return null;
			}

			Quest quest = new Quest(templateData, dynamicData);
			// Registering under id is what lets FindQuest(id) find it later.
			_questsWarehouse.Register(id, quest);
			
			return quest;
		}

		/// <summary>
		/// Register a quest as an active quest. This will create the progress data.
		/// </summary>
		/// <param name="quest">The quest model</param>
		/// <returns>True if the operation was successfull</returns>
		public bool RegisterAsActiveQuest(Quest quest)
		{
			if (quest == null)
			{
				return false;
			}
			// The first slot that is empty or holds a claimed quest wins, and that slot's old
			// progress is overwritten. Returns false when every slot holds an unclaimed quest.
			for (int i = 0; i < _marketModel.activeQuests.Length; i++)
			{
				// Quest is considered available if the model is null, or if the model is not null, but the data is claimed
				Quest activeQuest = _marketModel.activeQuests[i] != null ? FindQuest(_marketModel.activeQuests[i].currentQuestId): null;
				if (activeQuest == null || activeQuest.IsClaimed)
				{
					CurrentQuestModel questModel = CreateQuestProgress(quest);
					_marketModel.activeQuests[i] = questModel;
					UnityEngine.Debug.Log("#Quests# Registered quest " + quest.Id + " of type " + quest.Template.id + " as active quest. at slot " + i);
					return true;
				}
			}
			UnityEngine.Debug.LogError("#Quests# Unable to register quest " + quest.Id + " of type " + quest.Template.id + " as active quest. No available slot found.");
			return false;
		}
		
		/// <summary>
		/// Check if a quest is an active quest
		/// </summary>
		/// <param name="id">The quest id</param>
		/// <returns>True if the quest is an active quest</returns>
		public bool IsActive(string id)
		{
			// Needs the quest in the warehouse and in a slot. A claimed quest still in its slot
			// counts as inactive.
			if (string.IsNullOrEmpty(id))
			{
				return false;
			}
			Quest quest = FindQuest(id);
			if (quest != null)
			{
				foreach(CurrentQuestModel questModel in _marketModel.activeQuests)
				{
					// Active if currently is loaded in the active quests and not claimed yet
					if(questModel != null && questModel.currentQuestId == quest.Id)
					{
						return !quest.IsClaimed;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Refresh the active quests
		/// </summary>
		public void RefreshActiveQuests()
		{
			// Claimed quests are freed first so their slots can be reused before new quests are
			// loaded.
			int activeQuestSlotNum = 0;

			// Free slots of the claimed active quests
			List<string> quests = new List<string>();
			foreach (CurrentQuestModel questModel in _marketModel.activeQuests)
			{
				if (questModel != null)
				{
					Quest quest = FindQuest(questModel.currentQuestId);
					if(quest != null && quest.IsClaimed)
					{
						quests.Add(quest.Id);
					}
				}
			}
			foreach(string questId in quests)
			{
				RemoveFromActiveQuests(questId);
			}
			
			// Load new quests from user dynamic data
			foreach(string dynamicId in _dynamicModel.Quests)
			{
				// Stop once the active quest slots are full
				if (activeQuestSlotNum >= _marketModel.activeQuests.Length)
				{
					// Unclaimed quests are counted in dynamic-model order. Those beyond the slot
					// count wait until a later refresh finds a free slot.
					return;
				}
				
				Quest quest = FindQuest(dynamicId);
				if (quest == null)
				{
					UnityEngine.Debug.LogWarning("#Quests# No quest model for quest " + dynamicId + " found. Creating it now.");
					// A quest missing from the warehouse is rebuilt from its dynamic data and
					// template.
					quest = CreateQuest(dynamicId);
				}

				if (quest != null && !quest.IsClaimed)
				{
					// A quest already in a slot only gets its progress updated; otherwise it takes
					// a free slot.
					if (IsActive(dynamicId))
					{
						RefreshQuestProgress(quest);
					}
					else
					{
						RegisterAsActiveQuest(quest);
					}

					activeQuestSlotNum++;
				}
			}
		}

		/// <summary>
		/// Add a listener to be triggered when a quest is completed.
		/// Use this to add a way to notify the player (arrow, special badge, sftick, etc) of a quest's completion
		/// </summary>
		/// <param name="onCompletedListener">The callback to trigger when a quest is completed</param>
		public void SetListener(Action onCompletedListener)
		{
			// Listeners accumulate, so adding the same one twice makes it fire twice.
			_onQuestCompleted += onCompletedListener;
		}
		
		/// <summary>
		/// Claim a quest and sent the server call to claim it
		/// </summary>
		/// <param name="questId">The quest to claim's id</param>
		/// <param name="onSuccess">Callback triggered when the call succeeds</param>
		/// <param name="onError">Callback triggered when the call fails</param>
		public void Claim(string questId, Action<CallQuestsClaim> onSuccess = null, Action<CallQuestsClaim> onError = null)
		{
			UnityEngine.Debug.Log("#Quests# Claiming quest " + questId);
			Quest quest = FindQuest(questId);
			CurrentQuestModel currentProgress = FindQuestProgress(questId);
			// Both flags are set before the server answers. On error only IsClaimed is rolled
			// back, and IsCompleted stays true.
			quest.IsClaimed = true;
			quest.IsCompleted = true;
			
			CallQuestsClaim callQuestClaim = _callFactory.Create<CallQuestsClaim>();
			callQuestClaim.QuestGroup = QuestConstants.GAME_QUEST_GROUP;
			callQuestClaim.QuestId = questId;
			callQuestClaim.QuestTemplateId = quest.Template.id;
			callQuestClaim.Call(
				(rq) =>
				{
					UnityEngine.Debug.Log("#Quests# Quest " + questId + " claimed successfully.");
					// On success the quest leaves the group, warehouse, dynamic model and slot.
					// The refresh can then fill the freed slot.
					RemoveQuest(questId);
					RefreshQuests();
					onSuccess?.Invoke((CallQuestsClaim)rq);
				},
				(rq) =>
				{
					UnityEngine.Debug.LogError("#Quests# Quest " + questId + " failed to claim.");
					quest.IsClaimed = false;
					RefreshQuests();
					onError?.Invoke((CallQuestsClaim)rq);
				});
		}
		
		/// <summary>
		/// Checks if a quest has been completed
		/// </summary>
		/// <param name="quest">The quest model</param>
		/// <returns>True if it's completed</returns>
		public bool IsQuestCompleted(Quest quest)
		{
			if (quest == null)
			{
				return false;
			}
			
			bool completed = false;
			// A quest without a slot counts as not completed. The objective already includes
			// startCounter, so the raw statistic is compared with it.
			CurrentQuestModel currentProgress = FindQuestProgress(quest.Id);
			if (currentProgress != null)
			{
				double amount = _marketSystem.GetStatistic(currentProgress.statistic);
				if (amount >= currentProgress.objective)
				{
					completed = true;
				}
			}
				
			return completed;
		}

		/// <summary>
		/// Refresh the specified quest's progress
		/// </summary>
		/// <param name="quest">The quest model</param>
		private void RefreshQuestProgress(Quest quest)
		{
			if (quest == null)
			{
				return;
			}

			CurrentQuestModel currentProgress = FindQuestProgress(quest.Id);
			if (currentProgress == null)
			{
				UnityEngine.Debug.LogError("#Quests# Unable to update quest progress for quest " + quest.Id + " of type " + quest.Template.id + ". No progress found for it. Creating new progress for it.");
				return;
			}

			// A claimed quest shows as full whatever the statistic says.
			if (quest.IsClaimed)
			{
				currentProgress.progress = 1;
				currentProgress.visualProgress = GenerateVisualProgressText(currentProgress.VisualObjective, currentProgress.VisualObjective);
			}else{
				double val = _marketSystem.GetStatistic(currentProgress.statistic);
				if (val >= currentProgress.objective)
				{
					// The progress < 1 check fires the completion listener once per quest.
					// Progress is then pinned at 1.
					if (currentProgress.progress < 1)
					{
						CompleteQuest(quest);
					}
					currentProgress.progress = 1;
					currentProgress.visualProgress = GenerateVisualProgressText(currentProgress.VisualObjective, currentProgress.VisualObjective);
				}
				else
				{
					if (currentProgress.context != Quest.EContext.USER_STATISTICS)
					{
						// Progress is measured from startCounter and clamped to 0..1. With a start
						// of 40, an objective of 50 and a statistic of 45, it gives 0.5 and the
						// text for 5/10.
						double dif = val - currentProgress.startCounter;
						double max = currentProgress.objective - currentProgress.startCounter;
					
						double percentageComplete = dif / max;
						if (percentageComplete <= 0)
						{
							currentProgress.progress = 0;
							currentProgress.visualProgress = GenerateVisualProgressText(0, currentProgress.VisualObjective);
						}
						else if (percentageComplete >= 1)
						{
							currentProgress.progress = 1;
							currentProgress.visualProgress = GenerateVisualProgressText(currentProgress.VisualObjective, currentProgress.VisualObjective);
						}
						else
						{
							currentProgress.progress = percentageComplete;
							currentProgress.visualProgress = GenerateVisualProgressText(dif, max);
						}

					}
					else
					{
						// Absolute progress. This branch only runs while val is below the
						// objective, so it stays under 1 for a positive objective.
						currentProgress.progress = val/currentProgress.objective;
						currentProgress.visualProgress = GenerateVisualProgressText(val, currentProgress.VisualObjective);
					}
				}
			}
			// Runs on every path that reaches here, so quest data mirrors the slot state.
			LinkProgressFromLocalQuest(quest);
		}
		
		/// <summary>
		/// Refresh the active quests progress
		/// </summary>
		public void RefreshActiveQuestsProgress()
		{
			foreach(CurrentQuestModel questModel in _marketModel.activeQuests)
			{
				if (questModel != null)
				{
					Quest quest = FindQuest(questModel.currentQuestId);
					RefreshQuestProgress(quest);
				}
			}
		}
		
		/// <summary>
		/// Completes a quest
		/// </summary>
		/// <param name="quest">The quest to complete</param>
		private void CompleteQuest(Quest quest)
		{
			CurrentQuestModel currentProgress = FindQuestProgress(quest.Id);
			currentProgress.progress = 1;
			_onQuestCompleted?.Invoke();
		}

		/// <summary>
		/// Generates the visual progress string
		/// </summary>
		/// <param name="current">Current amount</param>
		/// <param name="total">Total</param>
		public static string GenerateVisualProgressText(double current, double total)
		{
			string unit1;
			string unit2;
			// Values under one million drop their decimals; larger ones use ToShortUnit
			// formatting.
			string unitifiedCurrent = current < 1000000 ? current.ToShortNoDecimalsUnit(out unit1) : current.ToShortUnit(out unit1);
			string unitifiedTotal = total < 1000000 ? total.ToShortNoDecimalsUnit(out unit2) : total.ToShortUnit(out unit2);
            
			return unitifiedCurrent + " " + unit1 + "/" + unitifiedTotal + " " + unit2;
		}
		
		/// <summary>
		/// Refresh the quests
		/// </summary>
		private void RefreshQuests()
		{
			// Slots are refreshed first so RemoveOldQuests sees the current active set. Any
			// warehouse quest not active afterwards, claimed ones included, is removed.
			RefreshActiveQuests();
			RemoveOldQuests();
		}
		
		/// <summary>
		/// Free slots of the claimed quests
		/// </summary>
		private void RemoveOldQuests()
		{
			// Ids are collected first so the warehouse is not changed while it is being
			// enumerated.
			List<string> quests = new List<string>();
			foreach(Quest quest in _questsWarehouse)
			{
				if (!IsActive(quest.Id))
				{
					quests.Add(quest.Id);
				}
			}
			foreach(string questId in quests)
			{
				RemoveQuest(questId);
			}
		}

		/// <summary>
		/// Removes a quest
		/// </summary>
		/// <param name="quest">Quest to remove</param>
		private void RemoveQuest(Quest quest)
		{
			if (quest == null)
			{
				return;
			}

			RemoveQuest(quest.Id);
		}

		/// <summary>
		/// Removes a quest
		/// </summary>
		/// <param name="questId">Id of the quest to remove</param>
		private void RemoveQuest(string questId)
		{
			if (string.IsNullOrEmpty(questId))
			{
				return;
			}
			
			UnityEngine.Debug.Log("#Quests# Removing quest " + questId);
			// Remove links
			_questGroupWarehouse.Find(GAME_QUEST_GROUP).Quests.Remove(questId);
			_questsWarehouse.Unregister(questId);
			// Remove from user models
			_dynamicModel.RemoveQuest(questId);
			_questsWarehouse.Unregister(questId);
			// Free slot
			RemoveFromActiveQuests(questId);
		}

		/// <summary>
		/// Search for the highest visible quest number and returns the behind of that number.
		/// This is, how many previous quests are there to be displayed. This is, to show the progression
		/// of the player through the quest series.
		/// (Not same as the amount of quest of the series claimed)
		/// </summary>
		/// <returns>How many previous quests are there to be displayed</returns>
		public int GetCompletedQuestsAmount()
		{
			QuestGroup group = _questGroupWarehouse.Find(GAME_QUEST_GROUP);
			// Empty group data returns the full template count.
			if (group.Data.quests.Length == 0)
			{
				return group.Template.quests.Length;
			}
			int completedQuestNum = 0;
			for(int i = 0; i < group.Data.quests.Length; i++)
			{
				Quest quest = FindQuest(group.Data.quests[i]);
				if (quest != null)
				{
					// Search the active quest template index
					int questIndex = 0;
					// A quest whose template is not in the list gets an index equal to the list
					// length.
					for(int j = 0; j < group.Template.quests.Length; j++)
					{
						if (quest.Template.id == group.Template.quests[j])
						{
							break;
						}
						questIndex++;
					}

					if (questIndex > completedQuestNum)
					{
						completedQuestNum = questIndex;
					}
				}
			}
			// Highest template index minus held quests plus one. With indexes up to 5 and 2 held
			// quests, that is 5 - 2 + 1 = 4. A negative result falls back to the total.
			if (completedQuestNum - group.Data.quests.Length + 1 < 0)
			{
				return group.Template.quests.Length;
			}
			return completedQuestNum - group.Data.quests.Length + 1;
		}
		
		/// <summary>
		/// The total amount of quests
		/// </summary>
		/// <returns>The total amount of quests</returns>
		public int GetTotalQuestsAmount()
		{
			return _questGroupWarehouse.Find(GAME_QUEST_GROUP).Template.quests.Length;
		}

		/// <summary>
		/// Free the given quest's active quest slot
		/// </summary>
		/// <param name="questId">The quest slot to free</param>
		private void RemoveFromActiveQuests(string questId)
		{
			// Clears every slot holding this id, not just the first.
			for (int i = 0; i < _marketModel.activeQuests.Length; i++)
			{
				if(_marketModel.activeQuests[i] != null && _marketModel.activeQuests[i].currentQuestId == questId)
				{
					UnityEngine.Debug.Log("#Quests# Quest " + questId + " removed from active quests. Freeing slot " + i);
					_marketModel.activeQuests[i] = null;
				}
			}
		}

		/// <summary>
		/// Copies the current progress of the quest into the quest's data
		/// </summary>
		/// <param name="quest">The quest to link progress data to</param>
		private void LinkProgressFromLocalQuest(Quest quest)
		{
			if (quest == null)
			{
				return;
			}

			if (quest.Data == null)
			{
				return;
			}
			
			CurrentQuestModel currentProgress = FindQuestProgress(quest.Id);
			if (currentProgress != null)
			{
				// Only the first goal is copied, with progress narrowed to float.
				quest.Data.progress[0] = (float)currentProgress.progress;
				quest.Data.visual_progress[0] = currentProgress.visualProgress;
			}
			else
			{
				UnityEngine.Debug.LogError("#Quests# Unable to link progress to quest " + quest.Id + ". No quest progress data found.");
			}
			
		}
	}
}

// Stand-in for the maker's framework (Zaltanix.Core quests): quest and quest group models over their data.
using System.Collections.Generic;
using System.Linq;

namespace Zaltanix.Core.Game.Base.Model.Quests
{
    public class Quest
    {
        public enum EContext { GAME_BEHAVIOUR_STATISTICS, USER_STATISTICS }

        public Quest(QuestStaticModel template, QuestDynamicModel data)
        {
            Template = template;
            Data = data;
            GoalContext = template.goals.Select(g => g.context).ToArray();
        }

        public string Id => Data.id;
        public QuestStaticModel Template { get; }
        public QuestDynamicModel Data { get; }
        public EContext[] GoalContext { get; }
        public bool IsClaimed { get => Data.claimed; set => Data.claimed = value; }
        public bool IsCompleted { get => Data.completed; set => Data.completed = value; }

        public string GetParameter(int i) => Template.goals[i].parameter;
        public double GetTargetValueDouble(int i) => Template.goals[i].target;
        public string GetResourceRewardId(int i) => Template.rewards[i].resource;
        public double GetResourceRewardAmount(int i) => Template.rewards[i].amount;
        public string GetVisualProgress(int i) => Data.visual_progress[i];
        public float GetProgress(int i) => Data.progress[i];
    }

    public class QuestStaticModel
    {
        public string id;
        public string description;
        public QuestGoalStaticModel[] goals;
        public QuestRewardStaticModel[] rewards;
    }

    public class QuestGoalStaticModel
    {
        public Quest.EContext context;
        public string parameter;
        public double target;
    }

    public class QuestRewardStaticModel
    {
        public string resource;
        public double amount;
    }

    public class QuestDynamicModel
    {
        public string id;
        public string template_id;
        public float[] progress;
        public string[] visual_progress;
        public bool claimed;
        public bool completed;
    }

    public class QuestGroup
    {
        public QuestGroup(QuestGroupStaticModel template, QuestGroupDynamicModel data)
        {
            Template = template;
            Data = data;
            Quests = new List<string>(data.quests ?? new string[0]);
        }

        public QuestGroupStaticModel Template { get; }
        public QuestGroupDynamicModel Data { get; }
        public List<string> Quests { get; }
    }

    public class QuestGroupStaticModel
    {
        public string id;
        public string[] quests;
    }

    public class QuestGroupDynamicModel
    {
        public string[] quests;
    }
}

/*
 * Joins a quest template with the player's saved quest data. Goal methods read the template's
 * parallel arrays, where index i of goal_check, goal_context, goal_parameter and goal_value is one
 * goal. Reward methods pair reward_resource with reward_amount in the same way. Progress comes
 * from the saved data.
 */
using UnityEngine;
using Zenject;

namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// A quest the player has, joining its template with its saved data.
    /// </summary>
    public class Quest
    {
        public class Factory : Factory<QuestStaticModel, QuestDynamicModel, Quest>
        {
        }

        public Quest(QuestStaticModel template, QuestDynamicModel data)
        {
            Template = template;
            Data = data;
        }

        public QuestStaticModel Template { get; private set; }
        public QuestDynamicModel Data { get; private set; }

        public string Id
        {
            // This is the saved quest's id, which differs from DefinitionKey, the template id.
            get { return Data.id; }
        }

        /// <summary>
        /// The localisation key of the quest's text, its template id.
        /// </summary>
        public string DefinitionKey
        {
            get { return Template.id; }
        }

        public bool IsCompleted
        {
            get { return Data.completed.Value; }
        }

        public bool IsClaimed
        {
            get { return Data.claimed.Value; }
        }

        #region Rewards
        public int RewardsCount
        {
            // A null reward list counts as zero rewards. reward_amount is read at the same
            // indexes, so it must be at least as long.
            get { return Template.reward_resource == null ? 0 : Template.reward_resource.Length; }
        }

        public string GetResourceRewardId(int index)
        {
            return Template.reward_resource[index];
        }

        public int GetResourceRewardAmount(int index)
        {
            return Template.reward_amount[index];
        }
        #endregion

        #region Checks
        public int ChecksCount
        {
            get { return Template.goal_check == null ? 0 : Template.goal_check.Length; }
        }

        public string GetCheckType(int index)
        {
            return Template.goal_check[index];
        }

        public string GetContext(int index)
        {
            return Template.goal_context[index];
        }

        public string GetParameter(int index)
        {
            return Template.goal_parameter[index];
        }

        public int GetInitialValue(int index)
        {
            // A null or short saved array reads as 0 instead of throwing. The template getters
            // index directly and would throw.
            return Data.goal_start_amount == null || index >= Data.goal_start_amount.Length ? 0 : Data.goal_start_amount[index];
        }

        public int GetTargetValue(int index)
        {
            return Template.goal_value[index];
        }

        /// <summary>
        /// The goal's progress at the last check, as in Data.goal_current_amount.
        /// </summary>
        public int GetCurrentValue(int index)
        {
            return Data.goal_current_amount == null || index >= Data.goal_current_amount.Length ? 0 : Data.goal_current_amount[index];
        }

        /// <summary>
        /// The goal's progress from 0 to 1; a completed quest reads 1.
        /// </summary>
        public float GetProgress(int index)
        {
            // A target of zero or less also reads as done, which avoids a division by zero below.
            // For example, 3 of 5 gives 0.6, and 7 of 5 clamps to 1.
            if (IsCompleted || GetTargetValue(index) <= 0)
            {
                return 1f;
            }

            return Mathf.Clamp01((float)GetCurrentValue(index) / GetTargetValue(index));
        }

        /// <summary>
        /// The goal's progress as "current/target", as in "3/5".
        /// </summary>
        public string GetVisualProgress(int index)
        {
            int target = GetTargetValue(index);
            // Current is capped at target, and a completed quest shows full. With target 5,
            // current 7 shows "5/5" and current 3 shows "3/5".
            int current = IsCompleted ? target : Mathf.Min(GetCurrentValue(index), target);
            return current + "/" + target;
        }
        #endregion
    }
}

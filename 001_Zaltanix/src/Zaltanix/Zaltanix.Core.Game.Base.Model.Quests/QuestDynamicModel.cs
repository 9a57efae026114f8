using System;
using Newtonsoft.Json;
using UniRx;
using zaltanix.corebase.user;

namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// A quest the player has; goal_start_amount holds each goal's value when it started and
    /// goal_current_amount its progress at the last check.
    /// </summary>
    public class QuestDynamicModel
    {
        public string id;
        public string template_id;
        public int start_time;
        public int[] goal_start_amount;
        public int[] goal_current_amount;

        [JsonConverter(typeof(ReactivePropertyConverter<bool>))]
        public ReactiveProperty<bool> completed = new ReactiveProperty<bool>();

        [JsonConverter(typeof(ReactivePropertyConverter<bool>))]
        public ReactiveProperty<bool> claimed = new ReactiveProperty<bool>();

        public IDisposable SubscribeToCompletion(Action<bool> onChange)
        {
            return completed.Subscribe(onChange);
        }

        public IDisposable SubscribeToClaimed(Action<bool> onChange)
        {
            return claimed.Subscribe(onChange);
        }
    }
}

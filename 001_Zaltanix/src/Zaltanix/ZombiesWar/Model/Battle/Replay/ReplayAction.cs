/*
 * Base for replay actions: each has a time in seconds and an action type string, both serialized,
 * while the Id is kept out of JSON and used only in the log prefix.
 */
using System;
using System.Text;
using Zaltanix.Frameworks.MVC;
using Newtonsoft.Json;

namespace Zaltanix.ZombiesWar.Model.Battle.Replay
{
    [Serializable]
    public abstract class ReplayAction : IModel
    {
        protected ReplayAction(  float time, string id)
        {
            Time = time;
            Id = id;
            // Placeholder type; each subclass shown overwrites it in its constructor.
            ActionType = "NoType";
        }

        [JsonProperty("t")]
        public float Time { get; private set; }
        [JsonProperty("at")]
        public string ActionType { get; protected set; }
        [JsonIgnore]
        public string Id { get; set; }

        public override string ToString()
        {
            StringBuilder message = new StringBuilder();
            message.Append("[#");
            message.Append(Id);
            message.Append(" @");
            // The custom format drops trailing zeros and a lone zero digit: 12.5 prints as 12.5,
            // 1.23456 as 1.235, and 0 as nothing.
            message.Append(Time.ToString("###.###"));
            message.Append(" s] ");

            return message.ToString();
        }
    }
}

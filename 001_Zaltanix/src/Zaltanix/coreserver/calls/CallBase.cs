using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Zaltanix.Kernel;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.controllers;
using Zenject;

namespace zaltanix.coreserver.calls
{
    /// <summary>
    /// One request to the game's server. Subclasses set the command and add parameters; Call sends
    /// them and, on the frame loop, fills the call's public fields from the reply's data, syncs the
    /// local player's models and runs the ok or fail action. errorCode holds the server's answer.
    /// </summary>
    public class CallBase
    {
        private static readonly HttpClient Http = new HttpClient();

        protected string command;
        public int errorCode;

        [Inject] protected CoreServerSettings _coreServerSettings;
        [Inject] protected ServerTimeController _serverTimeController;
        [Inject(Id = "localplayer", Optional = true)] protected UserModel _localUserModel;
        [Inject(Id = "localplayer", Optional = true)] protected IGameDynamicModel _localDynamicModel;
        [Inject(Optional = true)] protected IMessageBusGlobalSubscriber _messageBus;

        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public void AddParameter(string name, object value)
        {
            _parameters[name] = value;
        }

        public void AddParameter<T>(string name, T value)
        {
            _parameters[name] = value;
        }

        public virtual void Call(Action<CallBase> actionOnOk = null, Action<CallBase> actionOnFail = null)
        {
            var body = new StringContent(JsonConvert.SerializeObject(_parameters), Encoding.UTF8, "application/json");
            var request = Send(_coreServerSettings.url.TrimEnd('/') + command, body);
            CallRunner.Run(WaitForReply(request, actionOnOk, actionOnFail));
        }

        private static async Task<string> Send(string url, HttpContent body)
        {
            var response = await Http.PostAsync(url, body);
            return await response.Content.ReadAsStringAsync();
        }

        private IEnumerator WaitForReply(Task<string> request, Action<CallBase> actionOnOk, Action<CallBase> actionOnFail)
        {
            while (!request.IsCompleted)
            {
                yield return null;
            }

            JObject reply = null;
            try
            {
                reply = JObject.Parse(request.Result);
            }
            catch (Exception e)
            {
                Debug.LogError("Server call " + command + " got no reply: " + e.Message);
            }

            if (reply == null)
            {
                errorCode = ErrorCodes.NoConnection;
                if (_messageBus != null)
                {
                    _messageBus.Notify(new SyncErrorEvent());
                }
                if (actionOnFail != null) actionOnFail(this);
                yield break;
            }

            errorCode = (int)reply["errorCode"];
            if (reply["time"] != null)
            {
                _serverTimeController.SetServerTimestamp((long)reply["time"]);
            }
            if (errorCode != ErrorCodes.None)
            {
                if (actionOnFail != null) actionOnFail(this);
                yield break;
            }

            OnReply(reply);
            if (actionOnOk != null) actionOnOk(this);
        }

        /// <summary>
        /// Fills this call's fields from the reply's data and the local player's models from its
        /// user and dynamic parts.
        /// </summary>
        protected virtual void OnReply(JObject reply)
        {
            if (reply["data"] is JObject data)
            {
                JsonConvert.PopulateObject(data.ToString(), this);
            }
            if (_localUserModel != null && reply["user"] is JObject user)
            {
                JsonConvert.PopulateObject(user.ToString(), _localUserModel);
            }
            if (_localDynamicModel != null && reply["dynamic"] is JObject dynamic)
            {
                JsonConvert.PopulateObject(dynamic.ToString(), _localDynamicModel);
            }
        }
    }
}

/*
 * Call serializes the parameters to JSON and posts them to the server url followed by the command.
 * It then hands a coroutine to CallRunner that checks the request once per frame until it is done.
 * The reply is parsed into errorCode and server time, and on success OnReply copies the data, user
 * and dynamic parts into live objects by reflection. Subclasses have to set command and their
 * parameters before Call, and the injected settings must already be present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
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
        /// <summary>
        /// One static client serves every call, so connections are shared across requests.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient();

        protected string command;
        /// <summary>
        /// Holds NoConnection when no reply could be parsed, and otherwise holds the server's code.
        /// The ok and fail actions read it.
        /// </summary>
        public int errorCode;

        [Inject] protected CoreServerSettings _coreServerSettings;
        [Inject] protected ServerTimeController _serverTimeController;
        /// <summary>
        /// Because these are optional, they stay null when nothing is bound, and Sync then skips
        /// them.
        /// </summary>
        [Inject(Id = "localplayer", Optional = true)] protected UserModel _localUserModel;
        [Inject(Id = "localplayer", Optional = true)] protected IGameDynamicModel _localDynamicModel;
        [Inject(Optional = true)] protected IMessageBusGlobalSubscriber _messageBus;

        /// <summary>
        /// Parameters are keyed by name, so setting the same name again replaces the earlier value.
        /// </summary>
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
            // The body is built here, so parameters added after Call are not sent.
            var body = new StringContent(JsonConvert.SerializeObject(_parameters), Encoding.UTF8, "application/json");
            var request = Send(_coreServerSettings.url.TrimEnd('/') + command, body);
            // Send starts the request right away, and the coroutine only waits for it to finish.
            CallRunner.Run(WaitForReply(request, actionOnOk, actionOnFail));
        }

        private static async Task<string> Send(string url, HttpContent body)
        {
            // The HTTP status is not checked, so the body of any response goes on to be parsed.
            var response = await Http.PostAsync(url, body);
            return await response.Content.ReadAsStringAsync();
        }

        private IEnumerator WaitForReply(Task<string> request, Action<CallBase> actionOnOk, Action<CallBase> actionOnFail)
        {
            // The reply is checked once per frame, so the code after this loop runs on the frame
            // loop, where Unity objects can be touched.
            while (!request.IsCompleted)
            {
                yield return null;
            }

            JObject reply = null;
            try
            {
                // Reading Result rethrows a failed request, so network errors land in this catch
                // just as malformed JSON does.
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

            // The server time is applied before the error check, so failed replies still update
            // the clock.
            errorCode = (int)reply["errorCode"];
            if (reply["time"] != null)
            {
                _serverTimeController.SetServerTimestamp((long)reply["time"]);
            }
            // On a server error OnReply is skipped, so no model is changed.
            if (errorCode != ErrorCodes.None)
            {
                if (actionOnFail != null) actionOnFail(this);
                yield break;
            }

            // Syncing happens before actionOnOk, so the ok handler sees filled fields and updated
            // models.
            OnReply(reply);
            if (actionOnOk != null) actionOnOk(this);
        }

        /// <summary>
        /// Fills this call's fields from the reply's data and the local player's models from its
        /// user and dynamic parts.
        /// </summary>
        protected virtual void OnReply(JObject reply)
        {
            // Sync works on this call's runtime type, so a subclass's output fields, such as
            // prizes, get filled.
            Sync(this, reply["data"] as JObject);
            Sync(_localUserModel, reply["user"] as JObject);
            Sync(_localDynamicModel, reply["dynamic"] as JObject);
        }

        /// <summary>
        /// Writes the server's values into a model in place, by field or property name (or its
        /// JsonProperty name). A reactive value (one with a settable Value) and a record already held
        /// keep their instance, so subscribers see the change; dictionaries are merged by key.
        /// </summary>
        private static void Sync(object model, JObject values)
        {
            if (model == null || values == null)
            {
                return;
            }

            foreach (var value in values.Properties())
            {
                // The search runs from the runtime type down through its bases one level at a
                // time, so a derived member hides a base member with the same name. Reply keys
                // that match no member are ignored.
                for (var type = model.GetType(); type != null; type = type.BaseType)
                {
                    var member = Array.Find(type.GetMembers(MemberBindings), m => MemberName(m) == value.Name);
                    if (member is FieldInfo field)
                    {
                        field.SetValue(model, SyncValue(field.GetValue(model), field.FieldType, value.Value));
                        break;
                    }
                    // A property that is read-only or indexed does not stop the search, which goes
                    // on into the base type.
                    if (member is PropertyInfo property && property.CanWrite && property.GetIndexParameters().Length == 0)
                    {
                        var current = property.CanRead ? property.GetValue(model) : null;
                        property.SetValue(model, SyncValue(current, property.PropertyType, value.Value));
                        break;
                    }
                }
            }
        }

        private const BindingFlags MemberBindings = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static string MemberName(MemberInfo member)
        {
            var jsonProperty = member.GetCustomAttribute<JsonPropertyAttribute>();
            // A JsonProperty name wins over the member name, and the match is case-sensitive.
            return jsonProperty != null && jsonProperty.PropertyName != null ? jsonProperty.PropertyName : member.Name;
        }

        private static object SyncValue(object current, Type type, JToken token)
        {
            // For example, a member whose type has a writable Value, given the token 5, gets 5
            // written into that Value. The member keeps the same instance, and a missing instance
            // is first created with the parameterless constructor.
            var reactiveValue = type.GetProperty("Value");
            if (token is JValue && reactiveValue != null && reactiveValue.CanWrite)
            {
                current = current ?? Activator.CreateInstance(type);
                reactiveValue.SetValue(current, token.ToObject(reactiveValue.PropertyType));
                return current;
            }
            // Entries in the reply are merged in by key, and entries the reply does not mention
            // are kept. The value type is taken from the second generic argument.
            if (current is IDictionary dictionary && token is JObject entries && type.IsGenericType)
            {
                var entryType = type.GetGenericArguments()[1];
                foreach (var entry in entries.Properties())
                {
                    var existing = dictionary.Contains(entry.Name) ? dictionary[entry.Name] : null;
                    dictionary[entry.Name] = SyncValue(existing, entryType, entry.Value);
                }
                return current;
            }
            // An existing object given a JSON object is filled in recursively instead of replaced.
            if (current != null && token is JObject fields)
            {
                Sync(current, fields);
                return current;
            }
            // Arrays, values of a type without a writable Value, and members that were null are
            // replaced with a newly deserialized value.
            return token.ToObject(type);
        }
    }
}

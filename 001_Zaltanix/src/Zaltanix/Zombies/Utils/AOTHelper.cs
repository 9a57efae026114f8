/*
 * The constructor calls the generic Subscribe, Notify and UnSubscribe of IMessageBus with
 * SyncErrorEvent and creates a List of EGameMode, so these generic instantiations appear in code;
 * the handler only logs.
 */
using UnityEngine;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.Messaging;
using zaltanix.corebase;
using System.Collections.Generic;

namespace Zaltanix.Zombies.Utils {

    public class AOTHelper {

        IMessageBus _messageBus;
        SyncErrorEvent _erroEvent;
        List<EGameMode> _gameModeList;

        public AOTHelper() {
            _erroEvent = new SyncErrorEvent();
            _gameModeList = new List<EGameMode>();
            System.Action<IMessageBusEvent> onSyncError = (IMessageBusEvent evt) => {
                Debug.Log("Doing shit so AOT compiles this motherfucking class");
            };
            // The same delegate instance goes to UnSubscribe, so the handler added here is the one
            // removed.
            _messageBus.Subscribe<SyncErrorEvent>(onSyncError);
            _messageBus.Notify<SyncErrorEvent>(_erroEvent);
            _messageBus.UnSubscribe<SyncErrorEvent>(onSyncError);
        }

    }
}

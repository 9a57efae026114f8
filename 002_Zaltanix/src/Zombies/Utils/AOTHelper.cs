/*
 * Builds one SyncErrorEvent and sends it through the message bus's generic Subscribe, Notify and
 * UnSubscribe calls, each with SyncErrorEvent as the type argument, using a handler that only
 * writes a log line.
 */
using System;
using UnityEngine;
using Zaltanix.Networking;
using zaltanix.corebase;
using Zaltanix.Config;
using Zaltanix.Environment.Config;
using Zaltanix.Environment.Paths;
using Zaltanix.FileSystem;
using DG.Tweening;
using ZaltanixEnvironment;
using FullSerializer;
using UnityEngine.UI;
using Zaltanix.Zombies.Game.ScenesElements;

namespace Zaltanix.Zombies.Utils
{
  public class AOTHelper
  {
    private Zaltanix.Messaging.IMessageBus _messageBus;
    private zaltanix.corebase.SyncErrorEvent _erroEvent;

    public AOTHelper()
    {
      _erroEvent = new SyncErrorEvent();
      Action<Zaltanix.Messaging.IMessageBusEvent> ana = new Action<Zaltanix.Messaging.IMessageBusEvent>(
        (evt) => 
        {
          Debug.Log("Doing shit so AOT compiles this motherfucking class");
        }
      );
      // The same delegate instance, ana, goes to both Subscribe and UnSubscribe, which bracket the
      // single Notify call.
      _messageBus.Subscribe<SyncErrorEvent>(ana);
      _messageBus.Notify<SyncErrorEvent>(_erroEvent);
      _messageBus.UnSubscribe<SyncErrorEvent>(ana);
    }
  }
}

// Stands in for PlayMaker's PlayMakerFSM component: it runs its Fsm from when it is enabled and every frame, and takes events
// sent to it or broadcast to every enabled FSM. Load builds the Fsm from a saved one (JSON, actions by "$type").
using System.Collections.Generic;
using HutongGames.PlayMaker;
using Newtonsoft.Json;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    private static readonly List<PlayMakerFSM> _fsmList = new List<PlayMakerFSM>();

    public Fsm Fsm = new Fsm();

    // The saved FSM: a copy of the object builds its own Fsm from it, as each copy loads its own from its serialized data.
    private string _saved;

    private void Awake()
    {
        if (_saved != null)
        {
            Load(_saved);
        }
        Fsm.Init(this);
    }

    private void OnEnable()
    {
        _fsmList.Add(this);
        Fsm.Start();
    }

    private void Start()
    {
        Fsm.Init(this);
        Fsm.Start();
    }

    private void Update()
    {
        Fsm.Update();
    }

    private void OnDisable()
    {
        _fsmList.Remove(this);
    }

    public void Load(string json)
    {
        _saved = json;
        Fsm = JsonConvert.DeserializeObject<Fsm>(json, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
    }

    public void SendEvent(string eventName)
    {
        Fsm.Event(eventName);
    }

    public static void BroadcastEvent(string eventName)
    {
        foreach (var fsm in _fsmList.ToArray())
        {
            fsm.SendEvent(eventName);
        }
    }
}

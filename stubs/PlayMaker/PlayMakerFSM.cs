// Stands in for PlayMaker's PlayMakerFSM component: it runs its Fsm from Start and every frame, and takes events
// sent to it or broadcast to every enabled FSM.
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    private static readonly List<PlayMakerFSM> _fsmList = new List<PlayMakerFSM>();

    public Fsm Fsm = new Fsm();

    private void Awake()
    {
        Fsm.Init(this);
    }

    private void OnEnable()
    {
        _fsmList.Add(this);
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

// Stands in for PlayMaker's FsmStateAction (HutongGames.PlayMaker): the base of the actions a state runs.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; set; }

        public GameObject Owner => Fsm?.GameObject;

        public bool Finished { get; set; }

        public virtual void Reset() { }

        public virtual void OnEnter() { }

        public virtual void OnUpdate() { }

        public virtual void OnExit() { }

        public void Finish()
        {
            Finished = true;
        }
    }
}

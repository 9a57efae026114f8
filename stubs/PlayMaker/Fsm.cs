// Stands in for PlayMaker's Fsm, FsmState and FsmTransition (HutongGames.PlayMaker): states holding actions and
// transitions on named events. Entering a state calls each action's OnEnter in order (stopping at an event that
// moves the FSM), unfinished actions get OnUpdate each frame, and when every action has finished the state sends
// FINISHED. Leaving a state calls OnExit on its actions.
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class FsmTransition
    {
        public FsmEvent FsmEvent;
        public string ToState;
    }

    public class FsmState
    {
        public string Name;
        public FsmStateAction[] Actions = new FsmStateAction[0];
        public FsmTransition[] Transitions = new FsmTransition[0];
    }

    public class Fsm
    {
        public string StartState;
        public FsmState[] States = new FsmState[0];
        public FsmTransition[] GlobalTransitions = new FsmTransition[0];

        private FsmState _nextState;
        private bool _running;

        public PlayMakerFSM Owner { get; private set; }

        public GameObject GameObject => Owner != null ? Owner.gameObject : null;

        public FsmState ActiveState { get; private set; }

        public void Init(PlayMakerFSM owner)
        {
            Owner = owner;
            foreach (var state in States)
            {
                foreach (var action in state.Actions)
                {
                    action.Fsm = this;
                    foreach (var field in action.GetType().GetFields())
                    {
                        if (typeof(NamedVariable).IsAssignableFrom(field.FieldType) && field.GetValue(action) == null)
                        {
                            field.SetValue(action, System.Activator.CreateInstance(field.FieldType));
                        }
                    }
                }
            }
        }

        public void Start()
        {
            if (ActiveState == null)
            {
                _nextState = GetState(StartState) ?? States.FirstOrDefault();
                SwitchState();
            }
        }

        private FsmState GetState(string name)
        {
            return States.FirstOrDefault(s => s.Name == name);
        }

        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent != null)
            {
                Event(fsmEvent.Name);
            }
        }

        public void Event(string eventName)
        {
            var transition = ActiveState?.Transitions.FirstOrDefault(t => t.FsmEvent != null && t.FsmEvent.Name == eventName)
                             ?? GlobalTransitions.FirstOrDefault(t => t.FsmEvent != null && t.FsmEvent.Name == eventName);
            if (transition == null)
            {
                return;
            }
            _nextState = GetState(transition.ToState);
            if (!_running)
            {
                SwitchState();
            }
        }

        public void Update()
        {
            if (ActiveState == null)
            {
                return;
            }
            Run(a => a.OnUpdate());
            SwitchState();
        }

        private void SwitchState()
        {
            while (_nextState != null)
            {
                var next = _nextState;
                _nextState = null;
                if (ActiveState != null)
                {
                    foreach (var action in ActiveState.Actions)
                    {
                        action.OnExit();
                    }
                }
                ActiveState = next;
                foreach (var action in next.Actions)
                {
                    action.Finished = false;
                }
                Run(a => a.OnEnter());
            }
        }

        private void Run(System.Action<FsmStateAction> call)
        {
            _running = true;
            try
            {
                foreach (var action in ActiveState.Actions)
                {
                    if (!action.Finished)
                    {
                        call(action);
                    }
                    if (_nextState != null)
                    {
                        return;
                    }
                }
                if (ActiveState.Actions.All(a => a.Finished))
                {
                    Event(FsmEvent.Finished);
                }
            }
            finally
            {
                _running = false;
            }
        }
    }
}

/*
 * Three actions that each wait for one battle event on the injected message bus: a character
 * dying, a turret dying, or a vehicle dying. Each subscribes on entering its state, unsubscribes
 * on exit and finishes on the first matching event. None of them checks which unit died.
 */
using Zaltanix.ZombiesWar.Controllers.Battle;
using HutongGames.PlayMaker;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
    [ActionCategory("Zaltanix/Tutorial")]
    public class WaitForCharacterDestroyed : WaitForEventAction
    {
        public override void OnEnter()
        {
            MessageBus.Subscribe<BattleController.CharacterDiesEvent>(OnCharacterDiesEvent);
        }

        public override void OnExit()
        {
            // Unsubscribing on exit keeps a later death from calling Finish on a state that is no
            // longer active.
            MessageBus.UnSubscribe<BattleController.CharacterDiesEvent>(OnCharacterDiesEvent);
        }
        
        /// <summary>
        /// Any character death ends the wait; the event's data is not read.
        /// </summary>
        private void OnCharacterDiesEvent(Messaging.IMessageBusEvent eventData)
        {
            Finish();
        }
    }
    
    [ActionCategory("Zaltanix/Tutorial")]
    public class WaitForTurretDestroyed : WaitForEventAction
    {
        public override void OnEnter()
        {
            MessageBus.Subscribe<BattleController.TurretDiesEvent>(OnTurretDestroyedEvent);
        }

        public override void OnExit()
        {
            MessageBus.UnSubscribe<BattleController.TurretDiesEvent>(OnTurretDestroyedEvent);
        }
        
        /// <summary>
        /// Any turret death ends the wait, whichever faction it belonged to.
        /// </summary>
        private void OnTurretDestroyedEvent(Messaging.IMessageBusEvent eventData)
        {
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Tutorial")]
    public class WaitForVehicleDestroyed : WaitForEventAction
    {
        public override void OnEnter()
        {
            MessageBus.Subscribe<BattleController.VehicleDiesEvent>(OnVehicleDestroyedEvent);
        }

        public override void OnExit()
        {
            MessageBus.UnSubscribe<BattleController.VehicleDiesEvent>(OnVehicleDestroyedEvent);
        }

        /// <summary>
        /// Any vehicle death ends the wait; the event's data is not read.
        /// </summary>
        private void OnVehicleDestroyedEvent(Messaging.IMessageBusEvent eventData)
        {
            Finish();
        }
    }
}

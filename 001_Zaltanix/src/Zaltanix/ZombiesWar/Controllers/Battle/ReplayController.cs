/*
 * Records battle events published on the message bus as an ordered list of replay actions. Each
 * action is stamped with the battle's elapsed time and a sequential string id. The constructor
 * subscribes the handlers, and Dispose unsubscribes them and resets the list and the id counter.
 * The recorded history can be summed for water change over a time window, serialized to JSON, or
 * enumerated in recording order.
 */
using System;
using System.Collections.Generic;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.Health.Events;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Model.Battle.Events;
using Zaltanix.ZombiesWar.Model.Battle.Replay;
using Newtonsoft.Json;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Controllers.Battle
{
    public class ReplayController : IDisposable, IEnumerable<ReplayAction>
    {
        private readonly List<ReplayAction> _actions;
        private readonly BattleController _battleController;
        private readonly Messaging.IMessageBus _messageBus;

        private int _guid;

        public ReplayController(BattleController battleController, Messaging.IMessageBus messageBus)
        {
            _battleController = battleController;
            _messageBus = messageBus;
            // The initial capacity of 512 only presizes the list; more actions still fit.
            _actions = new List<ReplayAction>(512);

            _messageBus.Subscribe<CharacterDeployedEvent>(OnCharacterDeployed);
            _messageBus.Subscribe<SpellCastedEvent>(OnSpellCasted);
            _messageBus.Subscribe<BattleController.CharacterDiesEvent>(OnCharacterDie);
            _messageBus.Subscribe<EntityDamagedEvent>(OnEntityDamaged);
            _messageBus.Subscribe<EntityHealedEvent>(OnEntityHealed);
        }

        #region IDisposable

        public void Dispose()
        {
            // Resetting the counter means ids start again at "0" if the same instance records
            // again.
            _guid = 0;
            _actions.Clear();

            _messageBus.UnSubscribe<CharacterDeployedEvent>(OnCharacterDeployed);
            _messageBus.UnSubscribe<SpellCastedEvent>(OnSpellCasted);
            _messageBus.UnSubscribe<BattleController.CharacterDiesEvent>(OnCharacterDie);
            _messageBus.UnSubscribe<EntityDamagedEvent>(OnEntityDamaged);
            _messageBus.UnSubscribe<EntityHealedEvent>(OnEntityHealed);
        }

        #endregion

        #region Calculation

        /// <summary>
        /// Sums WaterAmount over IWaterRelated actions whose time lies in the inclusive window.
        /// Example: a deploy at t=10 with -3 and a spell at t=20 with -2 give -3 for the window
        /// 0–15 and -5 for 0–20.
        /// </summary>
        public int CalculateWaterChange(float initialTime, float finalTime)
        {
            int waterChange = 0;

            foreach (ReplayAction action in _actions)
            {
                if (action == null)
                {
                    // A null entry ends the scan and returns the total so far.
                    return waterChange;
                }

                if (action.Time < initialTime)
                {
                    continue;
                }

                if (action.Time > finalTime)
                {
                    continue;
                }

                if (!(action is IWaterRelated waterRelated))
                {
                    continue;
                }

                waterChange += waterRelated.WaterAmount;
            }

            return waterChange;
        }

        public int CalculateWaterChangeUntilNow()
        {
            return CalculateWaterChange(0, _battleController.ElapsedTime);
        }

        #endregion

        public string SerializeHistory()
        {
            string serializedData = JsonConvert.SerializeObject(_actions);
            return serializedData;
        }

        #region SendMessage Events

        private void OnCharacterDeployed(Messaging.IMessageBusEvent eventData)
        {
            // Events of another type cast to null and are ignored.
            var deployedEvent = eventData as CharacterDeployedEvent;

            if (deployedEvent == null)
            {
                return;
            }

            float time = _battleController.ElapsedTime;
            string actionGuid = GenerateActionGuid();
            int entityGuid = deployedEvent.Character.Model.Id;
            string characterType = deployedEvent.Character.Model.TemplateId;
            int waterCost = deployedEvent.Character.Model.Template.WaterCost;
            int waterReward = deployedEvent.Character.Model.Template.WaterReward;
            // Net water is reward minus cost, recorded only when resources were consumed. For
            // example, cost 4 and reward 1 give -3, while a free deploy records 0.
            int waterAmount = deployedEvent.HasConsumedResources ? waterReward - waterCost : 0;

            var action = new DeployCharacterReplayAction(time, actionGuid, entityGuid, characterType, waterAmount);
            RegisterAction(action);
        }

        private void OnSpellCasted(Messaging.IMessageBusEvent eventData)
        {
            var spellCastedEvent = eventData as SpellCastedEvent;

            if (spellCastedEvent == null)
            {
                return;
            }
            float time = _battleController.ElapsedTime;
            string actionGuid = GenerateActionGuid();
            int entityGuid = spellCastedEvent.Spell.Model.GUID;
            string spellType = spellCastedEvent.Spell.Model.Template.id;
            int waterCost = spellCastedEvent.Spell.Model.Template.WaterCost;
            int waterReward = spellCastedEvent.Spell.Model.Template.WaterReward;
            int waterAmount = spellCastedEvent.HasConsumedResources ? waterReward - waterCost : 0;

            var action = new CastSpellReplayAction(time, actionGuid, spellType, entityGuid, waterAmount);
            RegisterAction(action);
        }

        private void OnCharacterDie(Messaging.IMessageBusEvent eventData)
        {
            var deathEvent = eventData as BattleController.CharacterDiesEvent;

            if (deathEvent == null)
            {
                return;
            }

            float time = _battleController.ElapsedTime;
            string actionGuid = GenerateActionGuid();
            var action = new KillEntityReplayAction(time, actionGuid, deathEvent.Entity);

            RegisterAction(action);
        }

        private void OnEntityDamaged(Messaging.IMessageBusEvent eventData)
        {
            var damageEvent = eventData as EntityDamagedEvent;

            if (damageEvent == null)
            {
                return;
            }

            float time = _battleController.ElapsedTime;
            string actionGuid = GenerateActionGuid();
            var target = _battleController.Characters.FindCharacterController(damageEvent.Target.GUID);

            // Only character targets are recorded. The action id was already generated above, so a
            // skipped event leaves a gap in the id sequence and ids increase without always being
            // contiguous.
            if (target == null)
            {
                return;
            }

            var model = target.Model;
            IEntity source = damageEvent.Source;
            float amount = damageEvent.Amount;
            EDamageType damageType = damageEvent.Type;

            var action = new DamageEntityReplayAction(time, actionGuid, model, source, amount, damageType);

            RegisterAction(action);
        }

        private void OnEntityHealed(Messaging.IMessageBusEvent eventData)
        {
            var healEvent = eventData as EntityHealedEvent;

            if (healEvent == null)
            {
                return;
            }

            float time = _battleController.ElapsedTime;
            string actionGuid = GenerateActionGuid();
            var target = _battleController.Characters.FindCharacterController(healEvent.Target.GUID);

            if (target == null)
            {
                return;
            }

            var model = target.Model;
            IEntity source = healEvent.Source;
            float amount = healEvent.Amount;

            var action = new HealEntityReplayAction(time, actionGuid, model, source, amount);

            RegisterAction(action);
        }

        #endregion

        #region Register Action

        private void RegisterAction(ReplayAction action)
        {
            _actions.Add(action);
        }

        #endregion

        #region Action Guid

        private string GenerateActionGuid()
        {
            // Post-increment makes the first id "0", then "1", and so on.
            return (_guid++).ToString();
        }

        #endregion

        /// <summary>
        /// Enumerates the live list, so recording during enumeration invalidates the enumerator.
        /// </summary>
        public IEnumerator<ReplayAction> GetEnumerator()
        {
            return _actions.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

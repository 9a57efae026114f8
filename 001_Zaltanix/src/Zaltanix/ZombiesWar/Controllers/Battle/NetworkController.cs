/*
 * Receives Photon RPCs for battle events and hands each one to the injected BattleController. Most
 * RPCs carry a shared network timestamp and are deferred through the WaitToAction coroutine until
 * the synchronized clock reaches that time, so every client applies the action at the same network
 * time rather than when the message arrives. Look-at, damage and heal RPCs are applied at once.
 * Stun and push look up their source and target when the deferred action runs, not when the RPC
 * arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zaltanix.ZombiesWar.Gameplay.Health.Events;
using Zaltanix.ZombiesWar.Model.Battle;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Controllers.Battle
{
    public class NetworkController : Photon.MonoBehaviour
    {
        [SerializeField]
        private BattleController _battleController;

        /// <summary>
        /// Synchronized Photon network time in seconds, shared by all clients, as opposed to each
        /// client's local frame time.
        /// </summary>
        public double Time => PhotonNetwork.time;

        /// <summary>
        /// Current network time plus SafeDelay: with Time at 100.0 and SafeDelay at 0.1 this gives
        /// about 100.1, a start stamp slightly ahead of now that receivers can wait for.
        /// </summary>
        public double NextSafeTime => this.Time + this.SafeDelay;

        public double SafeDelay = 0.1f;

        /// <summary>
        /// Polls once per frame, because yield return null resumes on the next frame, until
        /// BattleController's network clock reaches the given time, then runs the task once. If the
        /// time has already passed, the loop is skipped and the task runs during the StartCoroutine
        /// call itself. If this component is disabled or destroyed first, the coroutine stops and
        /// the task never runs.
        /// </summary>
        private IEnumerator WaitToAction(double time, Action task)
        {
            while (_battleController.Network.Time < time)
            {
                yield return null;
            }

            task();
        }
        #region PunRPC

        [PunRPC]
        public void RPCSpawnCharacter(int characterId, int side, string templateId, int level, Vector3 position,
            Vector3 direction, Vector3 to, double startTime, bool drawCard = true, bool consumeResources = true)
        {
            // Spawning waits for the sender's startTime so all clients create the character with
            // the same id at the same network moment.
            this.StartCoroutine(
                WaitToAction(
                    startTime,
                    () =>
                    {
                        this._battleController.SpawnCharacter(characterId, side, templateId, level, position, direction,
                            to, drawCard, consumeResources);
                    })
            );
        }

        [PunRPC]
        public void RPCRedirectCharacter(int characterId, Vector3 position, Vector3 target, double startTime)
        {
            this.StartCoroutine(
                WaitToAction(
                    startTime,
                    () =>
                    {
                        // startTime is passed on as well as used for the wait, so the redirect
                        // knows the network time it was issued at.
                        this._battleController.RedirectCharacter(characterId, position, target, startTime);
                    }));
        }

        [PunRPC]
        public void RPCTryPair(int character1, int otherCharacter2, double pairTime)
        {
        }

        [PunRPC]
        public void RPCPairOk(int character1, int otherCharacter2, Vector2 targetPosForCharacter12)
        {
        }

        [PunRPC]
        public void RPCPairCancel(int character1, int character2)
        {
        }

        [PunRPC]
        public void RPCLookAt(int character1, Vector3 target)
        {
            // Not deferred: the facing change is applied as soon as the RPC arrives.
            this._battleController.LookAt(character1, target);
        }

        [PunRPC]
        public void RPCCharacterReceiveDamage(int characterId, float amount, int type, float currentHp)
        {
            // The damage type travels as an int over the network and is cast back to the enum. A
            // value outside the enum's members still casts without error.
            EDamageType damageType = (EDamageType) type;
            this._battleController.ApplyDamage(characterId, amount, damageType, currentHp);
        }

        [PunRPC]
        public void RPCCharacterApplyDamage(int targetId, int sourceId, float amount, int type, float currentHealth)
        {
            EDamageType damageType = (EDamageType) type;
            // Unlike RPCCharacterReceiveDamage, this overload also passes the source entity id,
            // and the sender's resulting health is applied immediately.
            this._battleController.ApplyDamage(targetId, sourceId, amount, damageType, currentHealth);
        }

        [PunRPC]
        public void RPCCharacterReceiveHeal(int characterId, float amount, float currentHp)
        {
            this._battleController.ApplyHeal(characterId, amount, currentHp);
        }

        [PunRPC]
        public void RPCCharacterApplyHeal(int targetId, int sourceId, float amount, float currentHealth)
        {
            this._battleController.ApplyHeal(targetId, sourceId, amount, currentHealth);
        }

        [PunRPC]
        public void RPCCharacterStop(int characterId, double stopTime)
        {
            // The stop only happens once the network clock reaches stopTime.
            this.StartCoroutine(
                WaitToAction(
                    stopTime,
                    () => { this._battleController.CharacterStop(characterId); })
            );
        }

        [PunRPC]
        public void RPCCharacterAttack(int sourceId, int targetId, float finalHp, double startTime)
        {
            this.StartCoroutine(
                WaitToAction(
                    startTime,
                    () => { this._battleController.AttackCharacter(sourceId, targetId); }));
        }

        [PunRPC]
        public void RPCCharacterStopAttack(int sourceId, double time)
        {
            this.StartCoroutine(
                WaitToAction(
                    time,
                    () => { this._battleController.StopCharacterAttack(sourceId); }));
        }

        [PunRPC]
        public void RPCCharacterDeath(int characterId, int attackedId, double deadTime)
        {
            Debug.Log($"#Networking# Received 'CharacterDeath' RPC. characterId: {characterId} attackerId: {attackedId}");
            // This and RPCSimulateCharacterDeath differ only in the final flag passed to
            // KillCharacter, true here and false there.
            this.StartCoroutine(WaitToAction(deadTime, () => { this._battleController.KillCharacter(characterId, attackedId, true); }));
        }

        [PunRPC]
        public void RPCSimulateCharacterDeath(int characterId, int attackedId, double deadTime)
        {
            Debug.Log($"#Networking# Received 'SimulateCharacterDeath' RPC. characterId: {characterId} attackerId: {attackedId}");
            this.StartCoroutine(WaitToAction(deadTime, () => { this._battleController.KillCharacter(characterId, attackedId, false); }));
        }

        [PunRPC]
        public void RPCCastSpell(int spellGUID, double time, string spellType, int level, Vector3 initialPosition,
            Vector3 targetPosition, int side, bool drawCard = true, bool consumeResources = true)
        {
            this.StartCoroutine(WaitToAction(time,
                () =>
                {
                    this._battleController.CastSpell(spellGUID, spellType, level, initialPosition, targetPosition,
                        side, drawCard, consumeResources);
                }));
        }

        [PunRPC]
        public void RPCResurrectCharacter(int characterId, int sourceId, double time)
        {
            Debug.Log($"#Networking# Received 'ResurrectCharacter' RPC. charaterId: {characterId} sourceId: {sourceId}");
            this.StartCoroutine(WaitToAction(time, () => { this._battleController.ResurrectCharacter(characterId, sourceId); }));
        }

        [PunRPC]
        public void RPCAppearFromUnderground(int characterId, double time)
        {
            this.StartCoroutine(WaitToAction(time, () => { this._battleController.MakeCharacterAppearFromUnderground(characterId); }));
        }

        [PunRPC]
        public void RPCHideUnderground(int characterId, double time)
        {
            this.StartCoroutine(WaitToAction(time, () => { this._battleController.MakeCharacterHideUnderground(characterId); }));
        }

        [PunRPC]
        public void RPCStunCharacter(double time, int sourceId, int targetId, float duration)
        {
            this.StartCoroutine(WaitToAction(time, () =>
            {
                // Both ids are resolved only when the delayed action fires, so a character removed
                // during the wait is not found, and the stun is dropped if either one is missing.
                var source = _battleController.Characters.FindCharacterController(sourceId);
                var target = _battleController.Characters.FindCharacterController(targetId);

                if (source == null)
                {
                    return;                    
                }
                
                if (target == null)
                {
                    return;                    
                }

                target.Stun(source.View, duration);
            }));
        }

        [PunRPC]
        public void RPCPushCharacter(double time, int sourceId, int targetId, Vector3 initialPosition, Vector3 direction, float distance, float speed)
        {
            this.StartCoroutine(WaitToAction(time, () =>
            {
                var source = _battleController.Characters.FindCharacterController(sourceId);
                var target = _battleController.Characters.FindCharacterController(targetId);

                if (source == null)
                {
                    return;                    
                }
                
                if (target == null)
                {
                    return;                    
                }

                target.Push(source.View, initialPosition, direction, distance, speed);
            }));
        }
        
        #endregion
    }
}

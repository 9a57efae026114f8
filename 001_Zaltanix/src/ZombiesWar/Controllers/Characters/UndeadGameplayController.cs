/*
 * Lets a character die and come back a set number of times before its death is final. Deaths are
 * counted in OnNoHealth, Resurrect refuses once the limit is hit, and PreDispose resets the count
 * for the next use.
 */
using System;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombieWar.Model.Characters;
using Zaltanix.ZombiesWar.Ui.Widgets;
using UnityEngine;

namespace ZombiesWar.Controllers.Characters
{
    public class UndeadGameplayController : CharacterGameplayController
    {
        [SerializeField] private int _killsToDie;
        [SerializeField] [Range(0, 10)] private float _resurrecionDelay;

        public int KillsToDie
        {
            get => _killsToDie;
            set => _killsToDie = value;
        }

        public int KilledCount { get; set; }

        public float ResurrectionDelay
        {
            get => _resurrecionDelay;
            set => _resurrecionDelay = value;
        }

        protected override void PosInitialize(ZombiesWarCharacterStaticModel template, CharacterGameplayModel model, HealthBar healthbar)
        {
            KilledCount = 0;
        }

        /// <summary>
        /// Each call counts one death. Until the count reaches KillsToDie, it broadcasts
        /// RPCSimulateCharacterDeath through the battle's Photon view to all clients, with the
        /// model id, 0 and the network's next safe time, and returns true. The death that reaches
        /// the limit goes through the base handling. With KillsToDie 3, the first two deaths are
        /// simulated and the third is final.
        /// </summary>
        protected override bool OnNoHealth()
        {
            KilledCount++;
            if (KilledCount >= KillsToDie)
            {
                return base.OnNoHealth();
            }

            BattleController.Network.photonView.RPC("RPCSimulateCharacterDeath", PhotonTargets.All, Model.Id, 0, BattleController.Network.NextSafeTime);

            return true;
        }

        /// <summary>
        /// Resets the counter so a pooled instance starts with no deaths.
        /// </summary>
        protected override void PreDispose()
        {
            KilledCount = 0;
        }

        /// <summary>
        /// Returns false once the death limit is reached. Otherwise the view plays its
        /// resurrection, and its callback makes the model alive at full HP and refreshes the bar. A
        /// return of true means the resurrection was started.
        /// </summary>
        public override bool Resurrect()
        {
            if (KilledCount >= KillsToDie) return false;
            
            View.Resurrect(() =>
            {
                Model.IsDead = false;
                Model.Hp = Model.MaxHp;
                View.HealthBar.RefreshValues(Model, false);
            });

                
            return true;
        }
    }
}

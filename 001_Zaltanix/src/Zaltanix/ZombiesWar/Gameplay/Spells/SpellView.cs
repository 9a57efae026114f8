/*
 * Serves as the base component for spell visuals. BindTo attaches the gameplay model and paints
 * every IColorable on this object and its active children in the faction's colour. Initialize
 * caches the first Rigidbody found in the hierarchy, once. Subclasses implement Prepare, Cast,
 * Execute and Tick, and the callbacks passed to Cast and Execute report when each phase ends. GUID
 * reads from Model, so a model must be bound before anything reads it.
 */
using System;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Model.Spells;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Utils.Behaviours.Color;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Gameplay.Spells
{
    public abstract class SpellView : MonoBehaviour, IEntity, IFactionRelated, Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, Zenject.IInitializable
    {
        public SpellGameplayModel Model { get; private set; }
        
        /// <summary>
        /// Kept apart from Model.Faction; the spell views shown here read Model.Faction instead.
        /// </summary>
        public IFaction Faction { get; set; }
        
        /// <summary>
        /// The setter discards the value, so GUID always mirrors Model.GUID and throws
        /// NullReferenceException while no model is bound.
        /// </summary>
        public int GUID { get { return Model.GUID; } set { ; } }
        
        public bool IsInitialized { get; private set; }
        public Rigidbody Body { get; private set; }
        
        public void BindTo(SpellGameplayModel model)
        {
            Model = model;

            var paintables = GetComponentsInChildren<IColorable>();
            foreach (var paintable in paintables)
            {
                paintable.Paint(Model.Faction.Color);
            }
        }

        public void Initialize()
        {
            // A repeated call keeps the Rigidbody cached the first time.
            if (IsInitialized)
                return;

            Body = GetComponentInChildren<Rigidbody>();

            IsInitialized = true;
        }

        public abstract void Prepare();
        public abstract void Cast(Action onCastFinishedAction);
        public abstract void Execute(Action onExecutionFinished);
        public abstract void Tick(double time, float deltaTime);
    }
}

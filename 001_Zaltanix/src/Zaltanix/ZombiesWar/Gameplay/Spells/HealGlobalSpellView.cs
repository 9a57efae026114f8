/*
 * Delivers a single heal pulse: Prepare makes the area one-shot, lasting 1 second at one tick per
 * second, with the model's heal amount and no damage. Cast moves the view to the target position
 * and finishes at once. Execute passes onExecutionFinished straight to the area, so completion is
 * reported when the area itself finishes, not by a timer. Tick forwards frame time to the area.
 */
using System;
using Zaltanix.ZombiesWar.Gameplay.Areas;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Spells
{
    public class HealGlobalSpellView : SpellView
    {
        [SerializeField] private Area _area;
        
        public override void Prepare()
        {
            _area.Owner = this;
            _area.Angle = 360f;
            _area.DamageEffectApplier.Amount = 0;
            _area.Duration = 1f;
            _area.Faction = Model.Faction;
            _area.HealEffectApplier.Amount = Model.HealAmount;
            _area.IsOneShot = true;
            _area.Radius = Model.Radius;
            _area.TicksPerSecond = 1f;
            _area.Initialize();
        }

        public override void Cast(Action onCastFinishedAction)
        {
            transform.position = Model.TargetPosition;
            onCastFinishedAction();
        }


        public override void Execute(Action onExecutionFinished)
        {
            _area.Play(onExecutionFinished);
        }

        public override void Tick(double time, float deltaTime)
        {
            _area.Tick(time, deltaTime);
        }
    }
}

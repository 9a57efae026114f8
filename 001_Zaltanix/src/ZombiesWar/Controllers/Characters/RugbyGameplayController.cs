/*
 * Holds celebration state for the rugby character. Both flags are cleared on every initialize so a
 * reused instance starts clean, and the celebration length is read from the template's Values[0].
 */
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombieWar.Model.Characters;
using Zaltanix.ZombiesWar.Ui.Widgets;
using UnityEngine;

namespace ZombiesWar.Controllers.Characters
{
    /// <summary>
    /// Controls the specific characteristics of a rugby character like celebration
    /// </summary>
    public class RugbyGameplayController : CharacterGameplayController
    {
        /// <summary>
        /// Both flags have public setters. This class only ever clears them.
        /// </summary>
        public bool MustCelebrate { get; set; }
        public bool IsCelebrating { get; set; }
        public float CelebrationDuration { get; private set; }
        /// <summary>
        /// Shortcut to the GameObject that carries the view's Animator.
        /// </summary>
        public GameObject AnimatorObject => View.Animator.gameObject;

        protected override void PosInitialize(ZombiesWarCharacterStaticModel template, CharacterGameplayModel model, HealthBar healthbar)
        {
            MustCelebrate = false;
            IsCelebrating = false;
        }
        
        protected override void PosApplySettings(int level, ZombiesWarCharacterStaticModel template)
        {
            CelebrationDuration = template.Values[0];
        }
    }
}

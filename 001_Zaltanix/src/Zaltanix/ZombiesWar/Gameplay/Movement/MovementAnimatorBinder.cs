/*
 * Plays or stops a left and a right foot particle system. Each call includes child systems, and an
 * unassigned system is ignored.
 */
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Movement
{
    public class MovementAnimatorBinder : MonoBehaviour
    {
        public ParticleSystem LeftFootFx;
        public ParticleSystem RightFootFx;
        public void ShowLeftFootFx()
        {
            if(LeftFootFx != null)
                LeftFootFx.Play(true);
        }
        public void HideLeftFootFx()
        {
            if(LeftFootFx != null)
                LeftFootFx.Stop(true);
        }
        public void ShowRightFootFx()
        {
            if(RightFootFx != null)
                RightFootFx.Play(true);
        }
        public void HideRightFootFx()
        {
            if(RightFootFx != null)
                RightFootFx.Stop(true);
        }
    }
}

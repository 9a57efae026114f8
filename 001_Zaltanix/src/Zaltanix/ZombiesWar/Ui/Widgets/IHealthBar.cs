/*
 * Health bar widget. It takes a raycast camera, shows or hides, and binds to an entity. It
 * refreshes from a character gameplay model, animated or not.
 */
using Zaltanix.ZombiesWar.Gameplay;
using UnityEngine;
using Zaltanix.ZombieWar.Model.Characters;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    public interface IHealthBar
    {
        Camera RaycastCamera { set; }

        void Show();

        void Hide();

        void BindTo(IEntity entity);

        void RefreshValues(CharacterGameplayModel model, bool animated);
    }

}

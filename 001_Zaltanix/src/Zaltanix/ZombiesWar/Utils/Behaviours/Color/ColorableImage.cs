/*
 * Paints the attached UI Image. It records the starting color at Initialize and the last painted
 * color on each Paint. Paint does nothing until Initialize has run, and nothing in this class
 * calls Initialize itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Utils.Behaviours.Color
{
    [RequireComponent(typeof(Image))]
    public class ColorableImage : MonoBehaviour, IColorable, IInitializable, Zenject.IInitializable
    {
        public bool forceAlpha = false;
        public float alpha;

        public UnityEngine.Color InitialColor { get; private set; }
        public UnityEngine.Color CurrentColor { get; private set; }


        public bool IsInitialized { get; private set; }

        private Image _icon;

        public void Paint(UnityEngine.Color color)
        {
            if (!IsInitialized)
            {
                return;
            }

            // With forceAlpha set, the caller supplies only the RGB and the alpha field replaces
            // the alpha; CurrentColor stores the adjusted color.
            if (forceAlpha)
            {
                color.a = alpha;
            }
            _icon.color = color;
            CurrentColor = color;
        }

        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            _icon = GetComponent<Image>();
            InitialColor = _icon.color;

            IsInitialized = true;
        }
    }
}

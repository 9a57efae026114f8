/*
 * Paints a color property on the object's renderer material, either on the shared material or on
 * the renderer's own instance, depending on materialMode. Initialize reads the starting color from
 * the shared material. Paint ignores calls until Initialize has run.
 */
using Zenject;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Utils.Behaviours.Color
{
    public class ColorableMaterial : MonoBehaviour, IInitializable, IColorable, Zenject.IInitializable
    {
        /// <summary>
        /// With Single, Renderer.material gives this renderer its own material instance, so only
        /// this renderer changes. With Shared, the shared material is edited, which affects every
        /// renderer using it and, in the editor, the asset itself.
        /// </summary>
        public enum EMaterialMode
        {
            Single,
            Shared
        }

        public UnityEngine.Color InitialColor { get; private set; }
        public UnityEngine.Color CurrentColor { get; private set; }

        public bool IsInitialized { get; private set; }

        public EMaterialMode materialMode;

        private Renderer _renderer;

        /// <summary>
        /// Names the shader color property that Initialize reads and Paint writes.
        /// </summary>
        public string colorPropertyName = "_Color";

        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            _renderer = GetComponent<Renderer>();
            InitialColor = _renderer.sharedMaterial.GetColor(colorPropertyName);
            CurrentColor = InitialColor;

            IsInitialized = true;
        }

        public void Paint(UnityEngine.Color color)
        {
            if (!IsInitialized)
            {
                return;
            }

            switch (materialMode)
            {
                case EMaterialMode.Shared:
                    _renderer.sharedMaterial.SetColor(colorPropertyName, color);
                    break;
                case EMaterialMode.Single:
                    _renderer.material.SetColor(colorPropertyName, color);
                    break;
                default:
                    break;
            }

            CurrentColor = color;
        }
    }
}

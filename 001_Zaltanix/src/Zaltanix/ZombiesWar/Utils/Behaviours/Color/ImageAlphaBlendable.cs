/*
 * Sets the alpha of the attached UI Image while keeping its RGB. Awake caches the Image through
 * Initialize, which runs only once, and SetTransparency is ignored until then.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Utils.Behaviours.Color
{
    [RequireComponent(typeof(Image))]
    public class ImageAlphaBlendable : MonoBehaviour, IAlphaBlendable, IInitializable, Zenject.IInitializable
    {
        public bool IsInitialized { get; private set; }

        private Image _image;


        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            _image = GetComponent<Image>();

            IsInitialized = true;
        }

        public void SetTransparency(float alpha)
        {
            if (_image == null)
            {
                return;
            }

            // Color is a value type, so a new one is built from the current RGB and assigned back.
            _image.color = new UnityEngine.Color(_image.color.r, _image.color.g, _image.color.b, alpha);
        }

        private void Awake()
        {
            Initialize();
        }
    }
}

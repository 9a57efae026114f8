/*
 * Maps rarity values to sprites through an inspector list and applies them to an Image. Get
 * returns the first entry whose rarity matches, or null when none does, in which case Set clears
 * the image's sprite.
 */
using System;
using System.Collections.Generic;
using Zaltanix.ZombiesWar.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Utils.Behaviours.Sprites
{
    public class SpriteByRarity : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        /// <summary>
        /// Duplicate rarities are allowed, but only the earliest entry for a rarity is ever used.
        /// </summary>
        [SerializeField] private List<Setting> _sprites;

        [Serializable]
        private struct Setting
        {
            public ERarity Rarity;
            public Sprite Sprite;
        }

        public Sprite Get(ERarity rarity)
        {
            foreach (var set in _sprites)
            {
                if (set.Rarity == rarity)
                {
                    return set.Sprite;
                }
            }

            return null;
        }

        public void Set(ERarity rarity)
        {
            var sp = Get(rarity);
            _icon.sprite = sp;
        }

        public void SetMaterial(Material material)
        {
            _icon.material = material;
        }
    }
}

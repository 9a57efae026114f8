/*
 * Bundles a float value, a spawn position and a card name.
 */
using UnityEngine;
namespace Zaltanix.ZombiesWar.Ai.Bot
    {
    public struct VU
        {
        public float value;
        public Vector3 spwanPositon;
        public string cardName;
        }
    }

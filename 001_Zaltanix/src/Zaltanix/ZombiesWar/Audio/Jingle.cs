/*
 * Plays this object's AudioSource once unless music is muted, survives scene loads, and destroys
 * itself when playback stops.
 */
using System.Collections;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Audio
{
    public class Jingle : MonoBehaviour
    {
        void Start()
        {
            DontDestroyOnLoad(gameObject);
            // MuteMusic holds 0 or -80 as saved by the audio system, so only the unmuted value 0
            // plays.
            if ((int)PlayerPrefs.GetFloat("MuteMusic", 0f) == 0)
            {
                GetComponent<AudioSource>().Play();
                StartCoroutine(WaitEnd());
            }
        }

        IEnumerator WaitEnd()
        {
            while (GetComponent<AudioSource>().isPlaying)
                yield return null;

            DestroyMe();
        }

        void DestroyMe()
        {
            Destroy(gameObject);
        }
    }
}

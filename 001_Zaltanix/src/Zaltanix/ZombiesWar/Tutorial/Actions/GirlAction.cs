/*
 * Base for PlayMaker tutorial actions that show the girl character's dialog. It holds the
 * localization key, the sheet the key is looked up in and an optional voice clip. PlayTalkSound
 * maps the chosen enum value to a clip name and plays it through an AudioSystem resolved from the
 * Zenject container. A static timestamp shared by every instance limits voice clips to one per
 * five seconds of real time.
 */
using Zaltanix.ZombiesWar.Utils.Localization;
using HutongGames.PlayMaker;
using UnityEngine;
using Zenject;
using Zaltanix.Core.Game.Audio;
using zaltanix.injection;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
    public abstract class GirlAction : FsmStateAction
    {

        public enum ETalkSound
        {
            None,
            Gasp,
            Grunt01,
            Grunt02,
            Laugh,
            Surprise01,
            Surprise02,
        }
        
        [HutongGames.PlayMaker.Tooltip("Dialog localization key")]
        public FsmString textKey;
        public LocalizationSystem.ECategory TextSheet = LocalizationSystem.ECategory.Tutorial;
        public ETalkSound TalkSound = ETalkSound.None;

        protected AudioSystem AudioSystem;

        public void PlayTalkSound()
        {
            // realtimeSinceStartup ignores time scale, so the gap holds while the game is paused.
            // For example, a clip played at 3.0 blocks all others until after 8.0.
            if (Time.realtimeSinceStartup > (5 + lastSoundTime))
            {
                AudioSystem = InjectionSystem.Zenject.Resolve<AudioSystem>();
                AudioSystem.Play(ConvertToSoundName(TalkSound));
                lastSoundTime = Time.realtimeSinceStartup;
            }
        }
        /// <summary>
        /// Static, so one girl action's clip delays the clips of every other action.
        /// </summary>
        public static float lastSoundTime = 0;
        /// <summary>
        /// Values with no case fall back to the same empty name as None.
        /// </summary>
        private static string ConvertToSoundName(ETalkSound talkSound)
        {
            switch (talkSound)
            {
                case ETalkSound.None:
                    return string.Empty;
                case ETalkSound.Gasp:
                    return "Human-Female-02";
                case ETalkSound.Grunt01:
                    return "Human-Female-03";
                case ETalkSound.Grunt02:
                    return "Human-Female-04";
                case ETalkSound.Laugh:
                    return "Human-Female-05";
                case ETalkSound.Surprise01:
                    return "Human-Female-06";
                case ETalkSound.Surprise02:
                    return "Human-Female-07";
            }
            
            return string.Empty;
        }
    }
}

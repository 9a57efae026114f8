/*
 * Stops playback in the arena music audio category and completes the task in the same call.
 */
using UnityEngine;
using zaltanix.taskmanager;
using Zaltanix.Core.Game.Audio;
using Zenject;

namespace Zaltanix.ZombiesWar.Tasks
{
    public class TaskStopMusic : zaltanix.taskmanager.Task
    {
        [Inject] 
        private AudioSystem _audioSystem;
        
        protected override void DoStart()
        {
            _audioSystem.Stop(AudioSystem.ECategory.ARENA_MUSIC);
            Complete();
        }
    }
}

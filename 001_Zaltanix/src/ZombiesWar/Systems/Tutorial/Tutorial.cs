/*
 * Serializable tutorial definition: an enum id, the progress id that TutorialSystem looks up, and
 * steps carrying checkpoint and completion flags.
 */
using System;

namespace ZombiesWar.Systems.Tutorial
{
    [Serializable]    
    public class Tutorial
    {
        public ETutorial Id;
        public string ProgressId;

        public Step[] Steps;
        public bool IsCompleted;  

        [Serializable]        
        public class Step
        {            
            public int Id;
            public bool IsCheckpoint;
            public bool IsCompleted;
            public string Description;
        }
    }
}

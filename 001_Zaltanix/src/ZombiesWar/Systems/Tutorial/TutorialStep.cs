namespace ZombiesWar.Systems.Tutorial
{
    /// <summary>
    /// Step ids the startup checks, numbered as in the tutorials' settings.
    /// </summary>
    public static class TutorialStep
    {
        public const int block01 = 1;
        public const int block05_CreateAndSpawn1 = 5;
        public const int block11_WaitRewards = 11;
    }
}

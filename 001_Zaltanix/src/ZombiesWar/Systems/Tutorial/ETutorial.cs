/*
 * Tutorial steps run 0 to 4, then 6 to 8; value 5 has no name.
 */
namespace  ZombiesWar.Systems.Tutorial
    {
    public enum ETutorial
        {
        None,
        FirstGameplay,
        block02,
        SecondGameplay,
        block04,
        ThirdGameplay = 6,
        Arena,
        OpenPlayChest
        }
    }

/*
 * Two PlayMaker actions that resume or pause the battle's bot and finish in the same frame. The
 * bot controller is read from the battle controller once, at injection, so the actions keep using
 * the bot that existed at that point.
 */
using Zaltanix.ZombiesWar.Ai.Bot;
using Zaltanix.ZombiesWar.Controllers.Battle;
using HutongGames.PlayMaker;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.PlayMaker.Actions
{
    public abstract class BotAction : FsmStateAction
    {
        protected BattleController BattleController { get; private set; }
        protected BotController BotController { get; private set; }

        [Inject]
        public void InjectDependencies(BattleController battleController)
        {
            BattleController = battleController;
            BotController = battleController.Bot;
        }
    }

    [ActionCategory("Zaltanix/Bot")]
    public class BotStartThinking : BotAction
    {
        public override void OnEnter()
        {
            BotController.ResumeBot();
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Bot")]
    public class BotStopThinking : BotAction
    {
        public override void OnEnter()
        {
            BotController.PauseBot();
            Finish();
        }
    }
}

/*
 * PlayMaker action that localizes the dialog key and asks the tutorial UI singleton to show the
 * large girl panel, with an optional dark background. Finish is passed as the callback, so the
 * state ends when the UI invokes it. The talk sound starts right away.
 */
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Utils.Localization;
using HutongGames.PlayMaker;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
    [ActionCategory("Zaltanix/Tutorial")]
    [Tooltip("Shows character dialog")]
    public class ShowGirlBig : GirlAction
    {
        [Tooltip("Dark background behind the girl")]
        public FsmBool darkBackground;

        public override void OnEnter()
        {
            string text = LocalizationSystem.Localize(this.textKey.Value, this.TextSheet);
            TutorialUIController._instance.ShowGirlBig(text, this.Finish, this.darkBackground.Value);
            PlayTalkSound();
        }
    }
}

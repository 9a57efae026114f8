/*
 * PlayMaker state actions that let a battle's state machine drive the battle controller and edit
 * the shared battle data. Each action works on entering its state and calls Finish so the machine
 * can move on. Some finish later instead: when a tween completes, when a dialog chain runs out, or
 * when a per-frame check in OnUpdate passes. The Set and Setup actions only write choices into
 * BattleData; the rest call into BattleController and its deck, network, faction and menu members.
 * Both dependencies arrive through the injected method on the base class, which must run before a
 * state is entered.
 */
using System.Linq;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Utils.Localization;
using DG.Tweening;
using HutongGames.PlayMaker;
using UnityEngine;
using Zenject;
using Zaltanix.ZombiesWar.Ui.Menus;

namespace Zaltanix.ZombiesWar.PlayMaker.Actions
{
    /// <summary>
    /// Base for actions that need the battle controller and data. Both are set by injection, not
    /// through PlayMaker fields.
    /// </summary>
    [ActionCategory("Zaltanix/Battle")]
    public abstract class BattleAction : FsmStateAction
    {
        [Inject]
        public void InjectDependencies(BattleController battleController, BattleData battleData)
        {
            BattleController = battleController;
            BattleData = battleData;
        }

        protected BattleController BattleController;
        protected BattleData BattleData;
    }

    [ActionCategory("Zaltanix/Battle")]
    public class ShowTopUi : BattleAction
    {
        /// <summary>
        /// Looks the animator up in the scene on every entry and finishes only when the show tween
        /// completes, so the state waits for the animation.
        /// </summary>
        public override void OnEnter()
        {
            var animator = Object.FindObjectOfType<BattleMenuAnimator>();
            animator.ShowTopArea()
                .OnComplete(Finish);
        }
    }

    [ActionCategory("Zaltanix/Battle")]
    public class ShowBottomUi : BattleAction
    {
        public override void OnEnter()
        {
            var animator = Object.FindObjectOfType<BattleMenuAnimator>();
            animator.ShowBottomArea()
                .OnComplete(Finish);
        }
    }

    [ActionCategory("Zaltanix/Battle")]
    public class CreateFactions : BattleAction
    {
        public override void OnEnter()
        {
            BattleController.CreateFactions();
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Battle")]
    public class CreateInitialHand : BattleAction
    {
        public FsmBool WaitForAnimation;

        /// <summary>
        /// With WaitForAnimation set, Finish waits until the tween returned for the hand completes.
        /// Otherwise the state ends at once while the animation plays.
        /// </summary>
        public override void OnEnter()
        {
            var animation = BattleController.CreateInitialHand();

            if (WaitForAnimation.Value)
            {
                animation.OnComplete(Finish);
            }
            else
            {
                Finish();
            }
        }
    }

    [ActionCategory("Zaltanix/Battle")]
    public class StartBattle : BattleAction
    {
        public override void OnEnter()
        {
            BattleController.StartGame();
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Battle")]
    public class PauseBattle : BattleAction
    {
        public override void OnEnter()
        {
            BattleController.Pause();
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Battle")]
    public class ResumeBattle : BattleAction
    {
        public override void OnEnter()
        {
            BattleController.Resume();
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Battle")]
    public class FinishBattle : BattleAction
    {
        public override void OnEnter()
        {
            BattleController.FinishGame();
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Battle")]
    public class SetVehicleType : BattleAction
    {
        public FsmString VehicleType;
        public EFaction Faction;

        /// <summary>
        /// Only Player and Enemy are handled; any other faction leaves the battle data untouched
        /// and still finishes.
        /// </summary>
        public override void OnEnter()
        {
            switch (Faction)
            {
                case EFaction.Player:
                    BattleData.PlayerVehicleType = VehicleType.Value;
                    break;
                case EFaction.Enemy:
                    BattleData.EnemyVehicleType = VehicleType.Value;
                    break;
            }
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Battle")]
    public class SetTurretType : BattleAction
    {
        public FsmString TurretType;
        public EFaction Faction;

        public override void OnEnter()
        {
            switch (Faction)
            {
                case EFaction.Player:
                    BattleData.PlayerTurretsType = TurretType.Value;
                    break;
                case EFaction.Enemy:
                    BattleData.EnemyTurretsType = TurretType.Value;
                    break;
            }

            Finish();
        }
    }

    [ActionCategory("Zaltanix/Battle")]
    public class SetVehicleTurretType : BattleAction
    {
        public FsmString TurretType;
        public EFaction Faction;

        public override void OnEnter()
        {
            switch (Faction)
            {
                case EFaction.Player:
                    BattleData.PlayerVehicleTurretType = TurretType.Value;
                    break;
                case EFaction.Enemy:
                    BattleData.EnemyVehicleTurretType = TurretType.Value;
                    break;
            }

            Finish();
        }
    }

    [ActionCategory("Zaltanix/Battle")]
    public class ShowVehicle : BattleAction
    {
        public EFaction Faction;

        /// <summary>
        /// Activates the faction's main vehicle GameObject without creating anything; HideVehicle
        /// deactivates it again.
        /// </summary>
        public override void OnEnter()
        {
            switch (Faction)
            {
                case EFaction.Player:
                    BattleController.PlayerFaction.MainVehicle.gameObject.SetActive(true);
                    break;
                case EFaction.Enemy:
                    BattleController.EnemyFaction.MainVehicle.gameObject.SetActive(true);
                    break;
            }
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Battle")]
    public class HideVehicle : BattleAction
    {
        public EFaction Faction;

        public override void OnEnter()
        {
            switch (Faction)
            {
                case EFaction.Player:
                    BattleController.PlayerFaction.MainVehicle.gameObject.SetActive(false);
                    break;
                case EFaction.Enemy:
                    BattleController.EnemyFaction.MainVehicle.gameObject.SetActive(false);
                    break;
            }

            Finish();
        }
    }

    [ActionCategory("Zaltanix/Battle")]
    public class SetupDeck : BattleAction
    {
        public string[] CardLibrary;

        /// <summary>
        /// Marks the deck as forced while storing the card names, so both fields change together.
        /// </summary>
        public override void OnEnter()
        {
            BattleData.IsDeckForced = true;
            BattleData.ForcedDeck = CardLibrary;

            Finish();
        }
    }

    [ActionCategory("Zaltanix/Battle")]
    public class SetupInitialCardDraw : BattleAction
    {
        public string[] InitialDraw;

        /// <summary>
        /// Stores the forced initial shuffle only; unlike SetupDeck, it leaves IsDeckForced as it
        /// is.
        /// </summary>
        public override void OnEnter()
        {
            BattleData.ForcedDeckInitialShuffle = InitialDraw;

            Finish();
        }
    }




    [ActionCategory("Zaltanix/Battle")]
    public class SetInteractableCardsInHand : BattleAction
    {
        public FsmBool Slot1;
        public FsmBool Slot2;
        public FsmBool Slot3;
        public FsmBool Slot4;

        /// <summary>
        /// Slot1 to Slot4 map to deck indices 0 to 3. A false value locks that slot, passing true
        /// as the second argument.
        /// </summary>
        public override void OnEnter()
        {
            if (Slot1.Value)
            {
                BattleController.Deck.UnlockCardSlot(0);
            }
            else
            {
                BattleController.Deck.LockCardSlot(0, true);
            }

            if (Slot2.Value)
            {
                BattleController.Deck.UnlockCardSlot(1);
            }
            else
            {
                BattleController.Deck.LockCardSlot(1, true);
            }

            if (Slot3.Value)
            {
                BattleController.Deck.UnlockCardSlot(2);
            }
            else
            {
                BattleController.Deck.LockCardSlot(2, true);
            }

            if (Slot4.Value)
            {
                BattleController.Deck.UnlockCardSlot(3);
            }
            else
            {
                BattleController.Deck.LockCardSlot(3, true);
            }


            Finish();
        }
    }


    [ActionCategory("Zaltanix/Battle")]
    public class SpawnHorde : BattleAction
    {
        public FsmString Character;
        public FsmInt Level;
        public FsmInt Amount;
        public Vector3 Position;
        public FsmFloat Radius;
        public FsmBool IsEnemy;

        /// <summary>
        /// Each character is spawned by an RPC to all clients, so every client, this one included,
        /// creates it with the same id, side, level, position and timestamp.
        /// </summary>
        public override void OnEnter()
        {
            var targetFaction = (IsEnemy.Value ? BattleController.EnemyFaction : BattleController.PlayerFaction);
            var enemyFaction = (IsEnemy.Value ? BattleController.PlayerFaction : BattleController.EnemyFaction);

            // Unit direction from the target faction's main vehicle towards its opponent's, sent
            // with every spawn.
            var enemyVector = (enemyFaction.MainVehicle.View.Body.position - targetFaction.MainVehicle.View.Body.position).normalized;

            var level = Level.Value;
            var radius = Radius.Value;
            for (var i = 0; i < Amount.Value; i++)
            {
                var guid = BattleController.Characters.GenerateGUID(BattleController.PlayerFaction);
                var side = targetFaction.Id;
                var enemyPosition = enemyFaction.MainVehicle.View.Body.position;
                // Move times are staggered 0.05 seconds apart from the network's next safe time:
                // with Amount 3 they are +0, +0.05 and +0.10.
                var moveTimestamp = BattleController.Network.NextSafeTime + i * 0.05f;
                var attackIsHeavy = false;
                var personalityIsNonAgro = false;

                // The x and z offsets are drawn separately, so spawns fall in a square of side
                // twice the radius around Position, not a circle. A radius of 0 puts them all on
                // Position.
                var position = Position + Vector3.right * Random.Range(-radius, radius) + Vector3.forward * Random.Range(-radius, radius);

                BattleController.Network.photonView.RPC(
                    "RPCSpawnCharacter",
                    PhotonTargets.All,
                    guid,
                    side,
                    Character.Value,
                    level,
                    position,
                    enemyVector,
                    enemyPosition,
                    moveTimestamp,
                    attackIsHeavy,
                    personalityIsNonAgro
                );
            }

            Finish();
        }
    }


    [ActionCategory("Zaltanix/Battle")]
    public class CharacterTalk : BattleAction
    {
        public FsmInt CharacterGUID;
        public FsmString MessageKey;
        public LocalizationSystem.ECategory Sheet;
        public FsmFloat Duration;
        public FsmBool WaitForHide;
        public FsmVector2 Offset;

        /// <summary>
        /// Builds a sequence that shows the speech, optionally waits Duration seconds, then
        /// finishes. Without WaitForHide, the state ends right after the speech starts.
        /// </summary>
        public override void OnEnter()
        {
            var sequence = DOTween.Sequence()
                                  .AppendCallback(() => BattleController.BattleMenu.MakeCharacterTalk(CharacterGUID.Value, MessageKey.Value, Sheet, Duration.Value, Offset.Value));

            if (WaitForHide.Value)
            {
                sequence.AppendInterval(Duration.Value);
            }

            sequence.AppendCallback(Finish);

            sequence.Play();
        }
    }

    [ActionCategory("Zaltanix/Battle")]
    public class WaitForEnoughWater : BattleAction
    {
        public enum EMode
        {
            Any, Specific
        }

        public EMode Mode;

        public FsmFloat AdditionalWait;
        public FsmString SpecificCardName;

        /// <summary>
        /// Time spent with at least one affordable card in hand, reset on each entry.
        /// </summary>
        float _timeElapsed;

        public override void OnEnter()
        {
            _timeElapsed = 0f;
        }

        /// <summary>
        /// Runs every frame until Finish. Specific mode ends as soon as there is enough water for
        /// that card, or at once with an error if no definition has that name. AdditionalWait does
        /// not apply in this mode.
        /// </summary>
        public override void OnUpdate()
        {
            switch (Mode)
            {
                case EMode.Specific:
                    var chardata = BattleController.Characters.FindDefinition(SpecificCardName.Value);

                    if (chardata == null)
                    {
                        Debug.LogError("No card named " + SpecificCardName.Value + " exists in the game.");
                        Finish();
                        return;
                    }
                    else if (!BattleController.Resources.HasWater(chardata.WaterCost))
                    {
                        return;
                    }
                    else
                    {
                        Finish();
                    }

                    break;
                // Time only builds up on frames where some card in hand is affordable, and it is
                // not reset when none is. With AdditionalWait 1, being affordable for 0.6 seconds,
                // then a gap, then 0.4 seconds more finishes the state.
                case EMode.Any:
                    foreach (var card in BattleController.Deck.CardsInHand)
                    {
                        // Empty hand slots are skipped.
                        if (card == null)
                        {
                            continue;
                        }
                        else if (!BattleController.Resources.HasWater(card.WaterCost))
                        {
                            continue;
                        }
                        else
                        {
                            _timeElapsed += Time.deltaTime;

                            if (_timeElapsed >= AdditionalWait.Value)
                            {
                                Finish();
                            }

                            return;
                        }
                    }

                    break;
            }
        }
    }

    [ActionCategory("Zaltanix/Battle")]
    public class ShowHealthBars : BattleAction
    {
        public override void OnEnter()
        {
            BattleController.ShowHealthBars();
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Battle")]
    public class HideHealthBars : BattleAction
    {
        public override void OnEnter()
        {
            BattleController.HideHealthBars();
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Battle")]
    public class CreateSpawnAreas : BattleAction
    {
        public FsmVector3 Position;

        /// <summary>
        /// Runs in OnUpdate but finishes on its first update, so the areas are created once.
        /// SurviveHorde uses the horde mode's spawn areas; every other mode uses the boss mode's,
        /// all placed relative to the same Position.
        /// </summary>
        public override void OnUpdate()
        {
            if (BattleData.GameMode == EGameMode.SurviveHorde)
            {
                foreach (var data in BattleData.HordeGameMode.SpawnAreas)
                {
                    BattleController.SpawnAreas.Create(data, Position.Value);
                }
            }
            else
            {
                foreach (var data in BattleData.BossGameMode.SpawnAreas)
                {
                    BattleController.SpawnAreas.Create(data, Position.Value);
                }
            }

            Finish();
        }
    }

    [ActionCategory("Zaltanix/Battle")]
    public class ShowGameModeObjective : BattleAction
    {
        public override void OnEnter()
        {
            BattleController._missionObjectivePopup.ShowGameMode(BattleData.GameMode);
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Battle")]
    public class ShowFinishZombies : BattleAction
    {
        public override void OnEnter()
        {
            BattleController._missionObjectivePopup.ShowFinishZombies();
            Finish();
        }
    }
    

    [ActionCategory("Zaltanix/Dialog")]
    public class ShowChapterInitialDialog : BattleAction
    {
        /// <summary>
        /// Starts the dialog chain at index 0 for the battle's chapter and level. If no first
        /// message exists, the state finishes immediately.
        /// </summary>
        public override void OnEnter()
        {
            _chapterId = BattleData.ChapterId;
            _level = BattleData.ChapterLevel;
            _dialogIndex = 0;

            ShowNextDialogOrFinish();

            base.OnEnter();
        }

        private void ShowDialog(string chapterId, int level, int index)
        {
            var key = GenerateDialogKey(chapterId, level, index);
            var message = LocalizationSystem.Localize(key, LocalizationSystem.ECategory.SinglePlayer);

            TutorialUIController._instance.ShowGirlBig(message, OnDialogDispatched, true);
        }

        private bool HasDialog(string chapterId, int level, int index)
        {
            var key = GenerateDialogKey(chapterId, level, index);
            return LocalizationSystem.HasKey(key, LocalizationSystem.ECategory.SinglePlayer);
        }

        /// <summary>
        /// Level and index are stored zero-based but written one-based: chapter C, level 0, index 0
        /// gives C_1_MESSAGE_1.
        /// </summary>
        private string GenerateDialogKey(string chapterId, int level, int index)
        {
            return string.Format("{0}_{1}_MESSAGE_{2}", chapterId, (level + 1).ToString(), (index + 1).ToString());
        }

        /// <summary>
        /// Runs after the shown message is dismissed; the next message is looked up after a 0.1
        /// second tween delay.
        /// </summary>
        private void OnDialogDispatched()
        {
            _dialogIndex++;

            DOTween.Sequence()
                .AppendInterval(0.1f)
                .AppendCallback(ShowNextDialogOrFinish)
                .Play();
        }

        /// <summary>
        /// Ends the chain at the first index with no localization key, so messages must be numbered
        /// without gaps.
        /// </summary>
        private void ShowNextDialogOrFinish()
        {
            if (HasDialog(_chapterId, _level, _dialogIndex))
            {
                ShowDialog(_chapterId, _level, _dialogIndex);
            }
            else
            {
                Finish();
            }
        }

        /// <summary>
        /// Chain state for the current entry; OnEnter resets all three fields.
        /// </summary>
        private string _chapterId;
        private int _level;
        private int _dialogIndex;
    }
}

/*
 * Shows a hand gizmo that demonstrates a drag during the tutorial. The base class holds one gizmo
 * and one DOTween sequence, both static, so every action here shares them. Each action therefore
 * stops the running sequence before starting its own. ShowDragGizmo starts the hand at a named
 * element or an anchored position. ShowRandomCharacterCardDragGizmo starts it at a random
 * character card the player can pay for. Both loop a fade-in, pause, move and fade-out until
 * another action stops it. HideDragGizmo fades the hand out and finishes only when the fade ends.
 */
using System.Collections.Generic;
using zaltanix.core.model.character;
using Zaltanix.ZombiesWar.Controllers.Battle;
using DG.Tweening;
using HutongGames.PlayMaker;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
    public abstract class DragGizmoAction : FsmStateAction
    {
        public FsmGameObject HandGizmoPrefab;
        
        /// <summary>
        /// Static, so the first action that reads HandGizmo instantiates it from its own prefab and
        /// later actions reuse it. Unity's null check also reports a destroyed object, so a gizmo
        /// lost with its scene is rebuilt on the next access.
        /// </summary>
        private static GameObject _gizmo;
        protected GameObject HandGizmo
        {
            get
            {
                if (_gizmo == null)
                {
                    var root = GameObject.Find("UiCanvas");
                    // Requires a GameObject named "UiCanvas"; the gizmo is parented under it so
                    // anchored positions are in that canvas's space.
                    _gizmo = GameObject.Instantiate(HandGizmoPrefab.Value, root.transform);
                }
                return _gizmo;
            }
        }

        /// <summary>
        /// Shared by all subclasses, so a sequence started by one action is the one the next action
        /// stops.
        /// </summary>
        protected static Sequence AnimationSequence;

        protected void StopAnimation()
        {
            if (AnimationSequence != null)
            {
                // The looping sequences never complete, so they are always killed here;
                // Kill(false) leaves the gizmo at its current alpha and position instead of
                // jumping to the end.
                if (AnimationSequence.IsComplete() == false)
                {
                    AnimationSequence.Kill(false);
                }
            }
        }
    }

    [ActionCategory("Zaltanix/Tutorial")]
    public class ShowDragGizmo : DragGizmoAction
    {
        public FsmString FromElement;

        public FsmVector2 From;

        public FsmVector2 To;

        public override void OnEnter()
        {
            StopAnimation();
            
            GameObject gizmo = HandGizmo;
            var canvasGroup = gizmo.GetComponent<CanvasGroup>();
            var gizmoRectTransform = gizmo.GetComponent<RectTransform>();

            // A named element takes priority over From. If the name is set but not found, the
            // gizmo keeps its previous position and From is ignored.
            if (string.IsNullOrEmpty(FromElement.Value) == false)
            {
                var objectFrom = GameObject.Find(FromElement.Value);
                if (objectFrom != null)
                {
                    // Copies the world position, so the hand lands on the element whatever its
                    // parent in the hierarchy.
                    gizmoRectTransform.transform.position = objectFrom.transform.position;
                }
            }
            else
            {
                gizmoRectTransform.anchoredPosition = From.Value;
            }

            // One cycle lasts 2.5 seconds: 0.5 fade-in, 0.5 pause, 1 second move to To, 0.5
            // fade-out. SetLoops(-1) repeats it until StopAnimation kills it.
            var animSequence = DOTween.Sequence();
            animSequence.Append(canvasGroup.DOFade(1f, 0.5f));
            animSequence.AppendInterval(0.5f);
            animSequence.Append(gizmoRectTransform.DOAnchorPos(To.Value, 1f).SetEase(Ease.OutQuad));
            animSequence.Append(canvasGroup.DOFade(0f, 0.5f));
            animSequence.SetLoops(-1);
            AnimationSequence = animSequence;
            
            // Finishes at once, while the animation keeps running after the state exits.
            Finish();
        }

        private void OnFail()
        {
            Finish();
        }
    }
    
    [ActionCategory("Zaltanix/Tutorial")]
    public class ShowRandomCharacterCardDragGizmo : DragGizmoAction
    {
        public FsmVector2 To;
        
        private BattleController _battleController;

        [Inject]
        public void InjectDependencies(BattleController battleController)
        {
            _battleController = battleController;
        }
        
        public override void OnEnter()
        {
            StopAnimation();
            
            GameObject gizmo = HandGizmo;
            var canvasGroup = gizmo.GetComponent<CanvasGroup>();
            var gizmoRectTransform = gizmo.GetComponent<RectTransform>();

            // Keeps only hand cards that are present, are of type Character, and whose water cost
            // the player's resources can cover right now.
            var cards = new List<CharacterStaticModel>();
            foreach (var card in _battleController.Deck.CardsInHand)
            {
                if(card == null)
                    continue;
                if (card.Type != Model.ECardType.Character)
                    continue;

                if (_battleController.Resources.HasWater(card.WaterCost) == false)
                    continue;

                cards.Add(card);
            }

            // With no eligible card, nothing is shown; the previous loop has already been stopped
            // above.
            if (cards.Count == 0)
            {
                Finish();
                return;
            }
            
            // Unity's integer Range excludes the upper bound, so 3 eligible cards give an index of
            // 0, 1 or 2.
            var randomIndex = UnityEngine.Random.Range(0, cards.Count);
            var randomCard = cards[randomIndex];
            // The widget is found through the hand container for the card's id; a null widget ends
            // the action below without animating.
            var randomContainer = _battleController.Deck.FindHandContainer(randomCard.id);
            var randomCardWidget = randomContainer.Widget;
            
            if (randomCardWidget != null)
            {
                gizmoRectTransform.transform.position = randomCardWidget.transform.position;
            }
            else
            {
                Debug.LogError("Unable to find element named " + randomCard.id);
                Finish();
                return;
            }

            var animSequence = DOTween.Sequence();
            animSequence.Append(canvasGroup.DOFade(1f, 0.5f));
            animSequence.AppendInterval(0.5f);
            animSequence.Append(gizmoRectTransform.DOAnchorPos(To.Value, 1f).SetEase(Ease.OutQuad));
            animSequence.Append(canvasGroup.DOFade(0f, 0.5f));
            animSequence.SetLoops(-1);
            AnimationSequence = animSequence;
            
            Finish();
        }

        private void OnFail()
        {
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Tutorial")]
    public class HideDragGizmo : DragGizmoAction
    {
        public override void OnEnter()
        {
            StopAnimation();
            
            GameObject gizmo = HandGizmo;
            var canvasGroup = gizmo.GetComponent<CanvasGroup>();

            var animSequence = DOTween.Sequence();
            animSequence.Append(canvasGroup.DOFade(0f, 0.5f));
            // Finish runs from OnComplete after the 0.5 second fade. A Kill(false) from another
            // action's StopAnimation before then skips OnComplete.
            animSequence.OnComplete(Finish);
            AnimationSequence = animSequence;
        }
    }
}

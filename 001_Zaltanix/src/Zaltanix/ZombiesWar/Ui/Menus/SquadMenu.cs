/*
 * Shows the player's current squad as a row of slots and the whole character collection as a grid
 * of cards, and lets the player move a collection card into a squad slot. DoInitialize builds both
 * widget lists once from pools: the squad size comes from the configuration, and there is one card
 * for each usable character. DoShow then refreshes them from the user model on every show.
 * Selecting a collection card shows contextual buttons. Equip enters selection mode, where the
 * slots wobble and the next slot tap flies the card there, writes it through SetSquadMember and
 * marks the squad dirty. DoHide saves only when that flag is set.
 */
using System.Collections.Generic;
using System.Linq;
using zaltanix.corebase;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.Messaging;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Systems;
using Zaltanix.ZombiesWar.Ui.Widgets.Cards;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Utils.Localization;
using zaltanix.tutorial;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    public class SquadMenu : ZombiesWarBasicMenu
    {
        /// <summary>
        /// PlayerPrefs key under which the chosen sort order persists between sessions.
        /// DoInitialize reads it and every order-button click writes it.
        /// </summary>
        private static readonly string _ORDER_BY_KEY = "CollectionOrderBy";
        
        private ZombiesWarUserController _userController;
        private IGameStaticModel _gameStaticModel;
        private ZombiesWarCharacterSystem _characterSystem;
        [Inject]
        private IMessageBus bus;
     
        [SerializeField] private Toggle[] _squadToggles;
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _orderByButton;
        [SerializeField] private TextMeshProUGUI _orderByLabel;
        [SerializeField] private Button _selectionModeBackgroundButton;
        
        [SerializeField] private RectTransform _squadParentTransform;
        [SerializeField] private RectTransform _cardsParentTransform;

        [SerializeField] private TextMeshProUGUI _waterAverageCost;
        [SerializeField] private TextMeshProUGUI _gasAverageCost;
        [SerializeField] private TextMeshProUGUI _gasAverageGeneration;
        
        [SerializeField] private TextMeshProUGUI _collectionLabel;

        [SerializeField] private ObjectPool _squadSlotPool;
        [SerializeField] private ObjectPool _cardSlotPool;
        [SerializeField] private SquadContextualButtonsWidget _contextualButtonsWidget;
        [SerializeField] private CardInfoWidget _selectedCardInfoWidget;

        [SerializeField] private ScrollRect scroll;
        
        private int _squadSelected;
        /// <summary>
        /// Position in _collectionList of the card whose buttons are showing, or -1 when there is
        /// none. EnterSelectioMode indexes the list with it, so equip must only be reachable after
        /// SelectCharacterCard has set it.
        /// </summary>
        private int _cardSelected = -1;
        private ZombiesWarCharacterSystem.OrderType _currentOrder = ZombiesWarCharacterSystem.OrderType.Level;
        
        private List<SquadSlotInfoWidget> _squadList;
        
        private List<CardInfoWidget> _collectionList;
        
        /// <summary>
        /// One looping wobble sequence per squad slot, kept in the same order as _squadList so
        /// StopAnimationSquad can pair them by index. It stays null until selection mode first
        /// starts.
        /// </summary>
        private List<Sequence> _squadAnimList;
        
        /// <summary>
        /// True while a collection card is lifted and waiting for a squad slot. It switches what a
        /// slot tap does in SelectSquadCharacterCard.
        /// </summary>
        private bool _isSelectingSquadModeEnabled;

        /// <summary>
        /// Set when a slot assignment completes and cleared on each show, so a visit with no edits
        /// never triggers a save in DoHide.
        /// </summary>
        private bool _needToSaveSquad = false;

        public SquadMenu()
        {

        }

        [Inject]
        public void InjectDependencies(ZombiesWarUserController userController, IGameStaticModel gameStaticModel, ZombiesWarCharacterSystem characterSystem)
        {
            _userController = userController;
            _gameStaticModel = gameStaticModel;
            _characterSystem = characterSystem;
        }
        
        protected override void DoInitialize()
        {
            base.DoInitialize();
            
            // Defaults to 1 when nothing is stored. The int is cast straight to OrderType, so
            // stored values follow the enum's numbering. For example, Level builds the
            // localization key "ORDER_BY_LEVEL".
            int orderBy = PlayerPrefs.GetInt(_ORDER_BY_KEY, 1);
            _currentOrder = (ZombiesWarCharacterSystem.OrderType)orderBy;
            _orderByLabel.text =
                LocalizationSystem.Localize(
                    "ORDER_BY_" + _currentOrder.ToString()
                                                .ToUpper(), LocalizationSystem.ECategory.UI);

            // Existing listeners are removed before adding, so initializing again does not stack
            // duplicate handlers.
            _closeButton.onClick.RemoveAllListeners();
            _orderByButton.onClick.RemoveAllListeners();
            _selectionModeBackgroundButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(GoToLastMainMenu);
            _orderByButton.onClick.AddListener(OnOrderByButtonClick);
            _selectionModeBackgroundButton.onClick.AddListener(ExitSelectionMode);
            
            _contextualButtonsWidget.Initialize(OnEquipCharacterClick, OnInfoCharacterClick);
            // All three widget lists are created here once. DoShow, SelectSquad and the card
            // callbacks assume they exist.
            InitializeSquad();
            InitializeToggles();
            InitalizeCollection();
        }
        
        protected override void DoShow()
        {
            base.DoShow();
            DoScroll();
            // The label counts squad-slot cards that are currently active. Because RefreshSquad
            // runs after it here, the count reflects slot visibility left by the previous refresh.
            RefreshCollectionLabel();
            SelectSquad(_userController.CurrentSquadIndex);
            RefreshSquad(_squadSelected);
            RefreshCollection();
            // Resets selection state, hides the floating card and recomputes the averages.
            // Clearing the flag afterwards means only edits made during this visit cause a save.
            ExitSelectionMode();
            _needToSaveSquad = false;
            bus.Notify(new TutorialMessageEvent(MESSAGE_EVENTS.OPEN_MENU_COLLECTION));

        }

        private void DoScroll()
        {
            scroll.verticalNormalizedPosition = 0;
            // The anchored offset is written after the normalized position, so the fixed y of
            // -1800 is what the content ends up at.
            scroll.content.anchoredPosition = new Vector2(0,-1800);
        }

        protected override void DoHide()
        {
            base.DoHide();
            if (_needToSaveSquad)
            {
                // The save is asynchronous. Failure is only logged, and the dirty flag is not
                // reset here; DoShow resets it.
                _userController.SaveSquad(((succeed) =>
                {
                    if (!succeed) 
                        Debug.Log("Error saving squad: Squad not saved");
                }));
            }
        }

        public void OnInfoCharacterClick()
        {
            // Opens the info menu for the template ID of whichever card the contextual buttons
            // were last shown for.
            var menu = MenuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.CharacterInfoMenu, true);
            CharacterInfoMenu characterInfoMenu = menu as CharacterInfoMenu;
            characterInfoMenu.SetCharacter(_contextualButtonsWidget.TemplateID);
        }

        private void OnEquipCharacterClick()
        {
            EnterSelectioMode();
        }
        
        private void EnterSelectioMode()
        {
            // Without this guard, a second equip would restart the wobble and re-place the
            // floating card.
            if (_isSelectingSquadModeEnabled) return;
            StartAnimationSquad();
            _isSelectingSquadModeEnabled = true;
            _cardsParentTransform.gameObject.SetActive(false);
            _selectedCardInfoWidget.gameObject.SetActive(true);
            // The floating widget copies the character of the card at _cardSelected, starts at
            // that card's position, then moves to world point (1,1,1) over 0.5 s.
            _selectedCardInfoWidget.UpdateCharacter(_collectionList[_cardSelected].CharacterUnlocked);
            _selectedCardInfoWidget.transform.position = _collectionList[_cardSelected].transform.position;
            _selectedCardInfoWidget.transform.DOPath(new Vector3[]{_collectionList[_cardSelected].transform.position, Vector3.one}, 0.5f, PathType.Linear, PathMode.Full3D, 10);
            
            _selectionModeBackgroundButton.gameObject.SetActive(true);
        }

        private void ExitSelectionMode()
        {
            // Undoes everything EnterSelectioMode did: the wobble stops, selections clear, the
            // grid shows again, and the floating card, buttons and background catcher are hidden.
            StopAnimationSquad();
            DeselectAllCard();
            _isSelectingSquadModeEnabled = false;
            _cardsParentTransform.gameObject.SetActive(true);
            _cardSelected = -1;
            _selectedCardInfoWidget.gameObject.SetActive(false);
            _contextualButtonsWidget.Hide();
            _selectionModeBackgroundButton.gameObject.SetActive(false);

            // Update values of squad
            RefreshAverageNumbers();
        }

        private void InitializeSquad()
        {
            _squadSlotPool.Initialize();
            _squadList = new List<SquadSlotInfoWidget>();

            var config = _gameStaticModel.GetConfiguration() as ZombieWarConfigModel;
            int squadSize = config.squad_size;
            for (int i = 0; i < squadSize; i++)
            {
                // The loop variable is copied so each slot's lambda captures its own index rather
                // than the final value of i.
                int index = i;
                GameObject squadSlot = _squadSlotPool.Provide();
                squadSlot.name = $"SquadSlot_{i}";
                SquadSlotInfoWidget squadSlotWidget = squadSlot.GetComponent<SquadSlotInfoWidget>();
                squadSlotWidget.Initialize();
                // A slot tap goes to SelectSquadCharacterCard with that slot's index. Deselecting
                // the slot exits selection mode.
                squadSlotWidget.SetActions(() => SelectSquadCharacterCard(index), DeselectCharacterCard);
                
                squadSlot.transform.localPosition = Vector3.zero;
                _squadList.Add(squadSlotWidget);
            }
            
            // On first initialization _squadSelected is still 0.
            RefreshSquad(_squadSelected);
        }

        private void InitializeToggles()
        {
            int i = 0;
            foreach (var toggle in _squadToggles)
            {
                // Copied per toggle so each listener selects its own squad index.
                int index = i;
                toggle.onValueChanged.RemoveAllListeners();
                toggle.onValueChanged.AddListener((isOn) =>
                {
                    // The graphic follows the toggle state. Only the transition to on selects a
                    // squad, so turning a toggle off just hides its graphic.
                    toggle.graphic.gameObject.SetActive(isOn);
                    if (isOn)
                    {
                        SelectSquad(index);
                    }
                });
                i++;
            }
        }
        
        private void InitalizeCollection()
        {
           _cardSlotPool.Initialize();
           _collectionList = new List<CardInfoWidget>();

           int card = 0;
           foreach (string characterID in _gameStaticModel.Characters)
           {
               ZombiesWarCharacterStaticModel characterStaticModel = _gameStaticModel.GetCharacter(characterID) as ZombiesWarCharacterStaticModel;
               
               // Unusable characters get no card, so _collectionList.Count equals the number of
               // usable characters. For example, characters A, B (unusable) and C produce cards 0
               // and 1.
               if (!characterStaticModel.Usable) continue;
               
               
               int index = card;
               GameObject collectionSlot = _cardSlotPool.Provide();
               CardInfoWidget collectionSlotWidget = collectionSlot.GetComponent<CardInfoWidget>();
               collectionSlotWidget.Initialize();
               collectionSlotWidget.CharacterTemplateID = characterStaticModel.id;
               // The captured index is a grid position, not a character. Which character sits at
               // that position is reassigned on each RefreshCollection.
               collectionSlotWidget.OnSelected = () => SelectCharacterCard(index);
               collectionSlotWidget.OnDeselected = DeselectCharacterCard;
               
               collectionSlot.transform.localPosition = Vector3.zero;
               collectionSlotWidget._userController = _userController;
               _collectionList.Add(collectionSlotWidget);
               card++;
           }
           
           RefreshCollection();
        }

        private void RefreshCollection()
        {
            // Fills cards from index 0 with the unlocked characters in the current order, then the
            // locked ones, and hides the rest. For example, 10 cards, 6 unlocked and 3 locked give
            // cards 0–5 unlocked, 6–8 locked and card 9 hidden. The two lists together must not
            // exceed _collectionList.Count, or the indexer throws.
            List<ZombiesWarCharacterModel> unlockedCharacterModels =
                _characterSystem.GetOrderedUnlockedCharactersIDs(_currentOrder);
            
            List<ZombiesWarCharacterStaticModel> lockedCharactersIDs =
                _characterSystem.GetOrderedLockedCharactersIDs();

            int i = 0;
            foreach (ZombiesWarCharacterModel model in unlockedCharacterModels)
            {
                CardInfoWidget card = _collectionList[i];
                card.CachedGameObject.SetActive(true);
                card.UpdateCharacter(model);
                i++;
            }
            foreach (ZombiesWarCharacterStaticModel model in lockedCharactersIDs)
            {
                CardInfoWidget card = _collectionList[i];
                card.CachedGameObject.SetActive(true);
                card.UpdateTemplate(model);
                i++;
            }
            
            for (int j = i; j < _collectionList.Count; j++)
            {
                _collectionList[j].CachedGameObject.SetActive(false);
            }
        }
        
        private void RefreshCollectionLabel()
        {
            List<ZombiesWarCharacterModel> characterModels =
                _characterSystem.GetOrderedUnlockedCharactersIDs(ZombiesWarCharacterSystem.OrderType.Rarity);
            
            List<ZombiesWarCharacterStaticModel> lockedCharactersIDs =
                _characterSystem.GetOrderedLockedCharactersIDs();

            // Squad slots whose card is active are added to both sides of the label. For example,
            // 8 unlocked, 4 locked and 3 active slots produce "11/15".
            int extraCards = 0;
            
            foreach (SquadSlotInfoWidget _squadItem in _squadList)
            {
                if (_squadItem.CardInfoWidget.CachedGameObject.activeSelf)
                {
                    extraCards++;
                }
            }
            
            _collectionLabel.text = $"{((characterModels.Count) + extraCards)}/{(characterModels.Count + lockedCharactersIDs.Count) + extraCards}";
        }

        private void RefreshSquad(int squad)
        {
            // For each slot below squad_size, shows the character at that position in
            // CurrentSquad. The slot is cleaned and hidden when the array is null, too short, or
            // the ID has no model. For example, with squad_size 8 and an array of 6, slots 6 and 7
            // are hidden.
            string[] charactersID = (_userController.View.Model as ZombiesWarUserModel).CurrentSquad;
            var config = _gameStaticModel.GetConfiguration() as ZombieWarConfigModel;
            int squadSize = config.squad_size;
            for (int i = 0; i < squadSize; i++)
            {
                CardInfoWidget squadSlotWidget = _squadList[i].CardInfoWidget;
                if (charactersID == null || charactersID.Length <= i)
                {
                    squadSlotWidget.Clean();
                    squadSlotWidget.gameObject.SetActive(false);
                    continue;
                }
                
                squadSlotWidget.gameObject.SetActive(true);

                ZombiesWarCharacterModel characterModel = _characterSystem.GetCharacterModel(charactersID[i]);
                if (characterModel == null)
                {
                    squadSlotWidget.Clean();
                    squadSlotWidget.gameObject.SetActive(false);
                    continue;
                }

                squadSlotWidget.UpdateCharacter(characterModel);
                
            }
            
            RefreshAverageNumbers();
        }

        /// <summary>
        /// Water and fuel costs are averaged only over characters whose cost is above zero. Fuel
        /// reward is averaged over every character that has a model, zeros included. For example,
        /// water costs 2, 0 and 4 give 3.0 over two characters. A value shows "-" when nothing was
        /// counted or the squad is null.
        /// </summary>
        private void RefreshAverageNumbers()
        {
            float waterCost = 0;
            int waterDivide = 0;
            float fuelCost = 0;
            int fuelCostDivide = 0;
            float fuelReward = 0;
            int fuelRewardDivide = 0;
            
            string[] charactersID = (_userController.View.Model as ZombiesWarUserModel).CurrentSquad;
            
            if (charactersID == null)
            {
                _waterAverageCost.text = "-";
                _gasAverageCost.text = "-";
                _gasAverageGeneration.text = "-";
                return;
            }
            
            foreach (string characterID in charactersID)
            {
                ZombiesWarCharacterModel characterModel = _characterSystem.GetCharacterModel(characterID);
                if (characterModel == null)
                    continue;
                
                if (characterModel.FullTemplate.WaterCost > 0)
                {
                    waterCost += characterModel.FullTemplate.WaterCost;
                    waterDivide++;
                }

                if (characterModel.FullTemplate.FuelCost > 0)
                {
                    fuelCost += characterModel.FullTemplate.FuelCost;
                    fuelCostDivide++;
                }

                fuelReward += characterModel.FullTemplate.FuelReward;
                fuelRewardDivide++;
            }

            _waterAverageCost.text = waterDivide == 0 ? "-" : (waterCost / waterDivide).ToDotSeparated("N1");
            _gasAverageCost.text = fuelCostDivide == 0 ? "-" : (fuelCost / fuelCostDivide).ToDotSeparated("N1");
            _gasAverageGeneration.text = fuelRewardDivide == 0 ? "-" : (fuelReward / fuelRewardDivide).ToDotSeparated("N1");
        }

        private void SelectSquad(int squad)
        {
            Debug.Log("Squad " + squad + " has been selected");
            _squadSelected = squad;
            // Writing the index back to the user controller makes the next DoShow reopen this
            // squad.
            _userController.CurrentSquadIndex = squad;
            // Selections are cleared before redrawing because each grid position may now hold a
            // different character.
            DeselectAllCard();
            _contextualButtonsWidget.Hide();
            RefreshSquad(_squadSelected);
            RefreshCollection();
        }

        private void OnOrderByButtonClick()
        {
            // Cycles through the first three OrderType values (0→1→2→0) and persists the choice
            // immediately.
            _currentOrder = (ZombiesWarCharacterSystem.OrderType) (((int)_currentOrder + 1) % 3);
            _orderByLabel.text = LocalizationSystem.Localize("ORDER_BY_" + _currentOrder.ToString().ToUpper(), LocalizationSystem.ECategory.UI);
            PlayerPrefs.SetInt(_ORDER_BY_KEY, (int)_currentOrder);
            RefreshCollection();
        }
        
        private void SelectSquadCharacterCard(int selectedSquadCard)
        {
            if (_isSelectingSquadModeEnabled)
            {
                StopAnimationSquad();
                // The floating card flies from where it is to the tapped slot over 0.4 s. The
                // squad is changed only in OnComplete, so the slot updates after the flight. If
                // the floating card carries no unlocked character, the flight ends without
                // changing the squad.
                _selectedCardInfoWidget.transform.DOPath(new Vector3[]{_selectedCardInfoWidget.transform.position, _squadList[selectedSquadCard].transform.position}, 0.4f, PathType.Linear, PathMode.Full3D, 10)
                    .SetEase(Ease.InOutQuad)
                    .OnComplete(() =>
                    {
                        if (_selectedCardInfoWidget.CharacterUnlocked != null)
                        {
                            _userController.SetSquadMember(_squadSelected,selectedSquadCard,_selectedCardInfoWidget.CharacterUnlocked.Id);
                            _needToSaveSquad = true;
                            _squadList[selectedSquadCard].UpdateCharacter(_selectedCardInfoWidget.CharacterUnlocked);
                        }
                        ExitSelectionMode();
                        RefreshCollection();
                    });
                
            }
            else
            {
                // Taps on hidden slots, which are empty positions, are ignored.
                if (!_squadList[selectedSquadCard].CardInfoWidget.isActiveAndEnabled)
                    return;
                
                DeselectAllCard();
                
                Vector3 bottomPosition = _squadList[selectedSquadCard].transform.position;
                // The buttons are placed 0.56 world units below the slot.
                bottomPosition.y -= 0.56f;

                bool isEmpty = _squadList[selectedSquadCard].CardInfoWidget.CharacterUnlocked == null;

                SquadContextualButtonsWidget.RelativePosition relativePosition = SquadContextualButtonsWidget.RelativePosition.Center;
                // Positions are treated as a four-column grid, so edge columns anchor the buttons
                // inward. For example, slot 4 (4%4=0) gets Left, slot 7 gets Right and slot 5 gets
                // Center.
                if (selectedSquadCard % 4 == 0)
                {
                    relativePosition = SquadContextualButtonsWidget.RelativePosition.Left;
                }
                else if (selectedSquadCard % 4 == 3)
                {
                    relativePosition = SquadContextualButtonsWidget.RelativePosition.Right;
                }
                
                SquadSlotInfoWidget selectedSquadWidget = _squadList[selectedSquadCard];
                if (selectedSquadWidget == null)
                    return;
                
                string characterTemplateID = selectedSquadWidget.CardInfoWidget.CharacterTemplateID;
                
                // Passed to the widget so it can reflect whether this template can level up.
                bool canBeUpgraded = _characterSystem.CanLevelUp(characterTemplateID);

                _contextualButtonsWidget.Show(_squadParentTransform, bottomPosition, relativePosition, true, characterTemplateID, canBeUpgraded);
            }
        }

        private void SelectCharacterCard(int selectedCard)
        {
            DeselectAllCard();
            // Recorded so EnterSelectioMode knows which card to lift when equip is pressed.
            _cardSelected = selectedCard;
            Vector3 topPosition = _collectionList[selectedCard].transform.position;
            // The buttons sit 0.75 world units above the card.
            topPosition.y += 0.75f;
            
            bool isEmpty = _collectionList[selectedCard].CharacterUnlocked == null;
            
            SquadContextualButtonsWidget.RelativePosition relativePosition = SquadContextualButtonsWidget.RelativePosition.Center;
            if (selectedCard % 4 == 0)
            {
                relativePosition = SquadContextualButtonsWidget.RelativePosition.Left;
            }
            else if (selectedCard % 4 == 3)
            {
                relativePosition = SquadContextualButtonsWidget.RelativePosition.Right;
            }
            
            CardInfoWidget collectionSlotWidget = _collectionList[selectedCard];
            if (collectionSlotWidget == null)
                return;
            string characterTemplateID = collectionSlotWidget.CharacterTemplateID;
            
            bool canBeUpgraded = _characterSystem.CanLevelUp(characterTemplateID);

            _contextualButtonsWidget.Show(_cardsParentTransform, topPosition, relativePosition, isEmpty, _collectionList[selectedCard].CharacterTemplateID, canBeUpgraded);
        }

        private void DeselectAllCard()
        {
            // Resets the lifted-card index and calls Deselect(false) on every collection card and
            // every squad-slot card.
            _cardSelected = -1;
            foreach (CardInfoWidget widget in _collectionList)
            {
                widget.Deselect(false);
            }
            
            foreach (SquadSlotInfoWidget widget in _squadList)
            {
                if (widget.CardInfoWidget != null)
                    widget.CardInfoWidget.Deselect(false);
            }
        }

        private void DeselectCharacterCard()
        {
            _contextualButtonsWidget.Hide();
            // Used as the deselect callback for both card kinds, so deselecting anything also
            // drops a lifted card.
            ExitSelectionMode();
        }

        private void StartAnimationSquad()
        {
            // Old looping sequences are killed before new ones replace them. Each slot then rocks
            // between +5° and -5° on z, 0.25 s per leg, with loops set to -1 (endless) yoyo.
            StopAnimationSquad();
            _squadAnimList = new List<Sequence>();
            foreach (SquadSlotInfoWidget slot in _squadList)
            {
                Sequence s = DOTween.Sequence();
                s.Append(slot.rectTransform().DORotate(Vector3.forward*5, 0.25f));
                s.Append(slot.rectTransform().DORotate(Vector3.forward*-5, 0.25f));
                s.SetLoops(-1, LoopType.Yoyo).Play();
                _squadAnimList.Add(s);
            }
        }

        private void StopAnimationSquad()
        {
            if (_squadAnimList == null)
                return;
            for (var i = 0; i < _squadAnimList.Count; i++)
            {
                // Kills without completing, then eases the slot back to zero rotation over 0.2 s.
                // Index i addresses both lists, which relies on their matching order.
                _squadAnimList[i].Kill(false);
                _squadList[i].transform.DORotate(Vector2.zero, 0.2f);
            }
        }
    }
}

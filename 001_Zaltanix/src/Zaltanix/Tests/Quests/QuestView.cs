/*
 * Shows one Quest: its title, definition key and reward list, one progress label and bar per goal
 * check with values from QuestsSystem, and a background sprite chosen by completion. Show also
 * subscribes to the quest data's claimed and completion changes and keeps the returned handles.
 * Clean disposes those handles before the base cleanup, so handles taken by one Show are released
 * by the next Clean.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Frameworks.MVC;
using Zaltanix.Kernel;

using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Base.Model.Quests;

using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;

namespace Zaltanix.Tests.Quests
{
    public class QuestView : View<Quest>
    {
#pragma warning disable 0649
        [SerializeField] private Image _backgroundImage;
        [SerializeField] private TextMeshProUGUI _titleLabel;
        [SerializeField] private TextMeshProUGUI _definitionLabel;
        [SerializeField] private TextMeshProUGUI _rewardsLabel;
        [SerializeField] private TextMeshProUGUI[] _progressLabel;
        [SerializeField] private Slider[] _progressBar;

        [Header("Parameters")]
        [SerializeField] private Sprite _normalSprite;
        [SerializeField] private Sprite _completedSprite;

        [Inject] private QuestsSystem _questsSystem;
        [Inject] private IMessageBusGlobalSubscriber _messageBus;
#pragma warning restore 0649

        private List<IDisposable> _subscriptions;
        private bool _isSubscribed;

        protected override void Show(Quest model)
        {
            _titleLabel.text = model.Id;
            _definitionLabel.text = model.DefinitionKey;

            string rewards = string.Empty;
            for(int i = 0; i < model.RewardsCount; i++)
            {
                // One line per reward; for example, gold with amount 100 gives " * gold 100"
                // followed by a newline.
                rewards += string.Format(" * {0} {1}\n", model.GetResourceRewardId(i), model.GetResourceRewardAmount(i));
            }

            _rewardsLabel.text = rewards;

            // Assumes the view has at least ChecksCount labels and bars, since check i uses slot i
            // of both arrays.
            for(int i = 0; i < model.ChecksCount; i++)
            {
                int currentValue = _questsSystem.GetCurrentProgress(model.GetCheckType(i), model.GetContext(i), model.GetParameter(i), model.GetInitialValue(i));
                _progressLabel[i].text = string.Format("{0}/{1}", currentValue, model.GetTargetValue(i));
                // Both sides are cast to float so the ratio is fractional rather than an integer
                // division: 3 of 5 gives the label 3/5 and a bar value of 0.6.
                _progressBar[i].value = (float)currentValue / (float)model.GetTargetValue(i);

                _progressLabel[i].gameObject.SetActive(true);
                _progressBar[i].gameObject.SetActive(true);
            }

            // Slots past ChecksCount are hidden. Bars and labels use separate loops because the
            // two arrays can differ in length.
            for (int i = model.ChecksCount; i < _progressBar.Length; i++)
            {
                _progressBar[i].gameObject.SetActive(false);
            }

            for (int i = model.ChecksCount; i < _progressLabel.Length; i++)
            {
                _progressLabel[i].gameObject.SetActive(false);
            }

            if (model.IsCompleted)
            {
                _backgroundImage.sprite = _completedSprite;
            }
            else
            {
                _backgroundImage.sprite = _normalSprite;
            }

            // Created on the first Show and reused afterwards, since Unsubscribe only clears it.
            if(_subscriptions == null)
            {
                _subscriptions = new List<IDisposable>();
            }

            Subscribe();
        }

        public override void Clean()
        {
            Unsubscribe();
            base.Clean();
        }

        public void OnClick()
        {
            // Claimed quests ignore clicks.
            if (Model.IsClaimed) return;
            
            if (Model.IsCompleted)
            {

            }

        }

        private void Subscribe()
        {
            // Prevents a second subscription when Show runs again with no Clean in between.
            if (_isSubscribed)
            {
                return;
            }

            // Each handle is kept so Unsubscribe can dispose it.
            _subscriptions.Add(Model.Data.SubscribeToClaimed(OnClaimedValueChange));
            _subscriptions.Add(Model.Data.SubscribeToCompletion(OnCompletedValueChange));
            _isSubscribed = true;
        }

        private void Unsubscribe()
        {
            // A Clean before any Show returns here, so the list, which is still null then, is
            // never touched.
            if (!_isSubscribed)
            {
                return;
            }

            foreach (IDisposable subscription in _subscriptions)
            {
                subscription.Dispose();
            }

            _subscriptions.Clear();
            _isSubscribed = false;
        }

        private void OnClaimedValueChange(bool claimed)
        {

        }

        private void OnCompletedValueChange(bool completed)
        {
        }
    }
}

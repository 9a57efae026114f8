using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

namespace zaltanix.corebase.user
{
    /// <summary>
    /// The local user's controller: its view holds the "localplayer" user model. Subscriptions made
    /// for the user are kept in localSubscriptions and disposed with the controller.
    /// </summary>
    public class UserController : MonoBehaviour
    {
        [SerializeField] private UserView _initialView;

        [Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;

        protected List<IDisposable> localSubscriptions = new List<IDisposable>();

        public UserView InitialView
        {
            get { return _initialView; }
        }

        public UserView View
        {
            get { return _initialView; }
        }

        [Inject]
        private void InjectDependencies([Inject(Id = "localplayer")] UserModel userModel)
        {
            _initialView.UpdateView(userModel);
        }

        public string GetNick()
        {
            return View.Model.nick.Value;
        }

        public int GetElo()
        {
            return View.Model.elo.Value;
        }

        /// <summary>
        /// A resource the user has none of reads as 0.
        /// </summary>
        public int GetResourceAmount(string resourceId)
        {
            ReactiveProperty<int> amount;
            return View.Model.resources.TryGetValue(resourceId, out amount) ? amount.Value : 0;
        }

        /// <summary>
        /// Takes the amount off the resource and returns what is left.
        /// </summary>
        public int SpendResource(string resourceId, int amount)
        {
            ReactiveProperty<int> resource;
            if (!View.Model.resources.TryGetValue(resourceId, out resource))
            {
                resource = View.Model.resources[resourceId] = new ReactiveProperty<int>();
            }

            resource.Value -= amount;
            return resource.Value;
        }

        /// <summary>
        /// The player's level: that of the main character in the local player's game model.
        /// </summary>
        public int GetUserCurrentLevel()
        {
            return _gameDynamicModel.GetMainCharacter().level;
        }

        /// <summary>
        /// Calls back with the resource's amount now and on every change.
        /// </summary>
        public IDisposable SubscribeLocal(string resourceId, Action<int> onChange)
        {
            ReactiveProperty<int> amount;
            if (!View.Model.resources.TryGetValue(resourceId, out amount))
            {
                amount = View.Model.resources[resourceId] = new ReactiveProperty<int>();
            }

            IDisposable subscription = amount.Subscribe(onChange);
            localSubscriptions.Add(subscription);
            return subscription;
        }

        protected virtual void OnDestroy()
        {
            foreach (var subscription in localSubscriptions)
            {
                subscription.Dispose();
            }
            localSubscriptions.Clear();
        }
    }
}

using System;
using UnityEngine;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.chests;
using zaltanix.coreserver.calls.gachas;
using zaltanix.coreserver.controllers;
using Zaltanix.ZombiesWar.User;
using Zenject;

namespace Zaltanix.ZombiesWar.Chests
{
    /// <summary>
    /// The player's chests: unlocking one takes a free truck and its template's time_to_open;
    /// an unlocked chest opens for free, any other for gems (one per seconds_per_gem left) or a
    /// watched video. The server gives the prizes; an opened or abandoned chest leaves its slot.
    /// </summary>
    public class ZombiesWarChestSystem
    {
        [Inject] private ChestWarehouse _chestWarehouse;
        [Inject] private CallFactory _callFactory;
        [Inject] private ServerTimeController _serverTimeController;
        [Inject] private ZombiesWarUserController _userController;
        [Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;

        public bool IsReadyToBeOpened(ChestModel chest)
        {
            return chest.data.isOpening && GetOpenTimeLeft(chest).TotalSeconds <= 0;
        }

        /// <summary>
        /// The unlock time left: all of time_to_open while the chest has not started.
        /// </summary>
        public TimeSpan GetOpenTimeLeft(ChestModel chest)
        {
            if (!chest.data.isOpening)
            {
                return TimeSpan.FromSeconds(chest.template.time_to_open);
            }

            return chest.data.finishOpenTime - _serverTimeController.GetServerTime();
        }

        /// <summary>
        /// The gems that open the chest now; timeLeft is set to the unlock time they buy.
        /// </summary>
        public int GetOpenInstantlyPriceQuantity(ChestModel chest, ref TimeSpan timeLeft)
        {
            timeLeft = GetOpenTimeLeft(chest);
            if (timeLeft.TotalSeconds <= 0)
            {
                return 0;
            }

            return Mathf.CeilToInt((float)timeLeft.TotalSeconds / Mathf.Max(1, chest.template.seconds_per_gem));
        }

        /// <summary>
        /// Free trucks are the trucks owned less those unlocking a chest.
        /// </summary>
        public void RefreshFreeTrucks()
        {
            int unlocking = 0;
            foreach (ChestModel chest in _chestWarehouse)
            {
                if (chest.data.isOpening && !IsReadyToBeOpened(chest))
                {
                    unlocking++;
                }
            }

            _userController.SetFreeTrucks(_userController.GetResourceAmount("trucks") - unlocking);
        }

        public void StartOpen(string id, Action onSuccess, Action<int> onError)
        {
            var call = _callFactory.Create<CallChestStartOpen>();
            call.id = id;
            call.Call(reply =>
            {
                RefreshFreeTrucks();
                onSuccess();
            }, reply => onError(call.errorCode));
        }

        public void FinishOpen(string id, string slot, Action<GachaPrizesModel[]> onSuccess, Action<int> onError)
        {
            Open(id, slot, CallChestOpen.FINISH, onSuccess, onError);
        }

        public void OpenInstantly(string id, string slot, Action<GachaPrizesModel[]> onSuccess, Action<int> onError)
        {
            Open(id, slot, CallChestOpen.INSTANT, onSuccess, onError);
        }

        public void FinishOpenInstantly(string id, string slot, Action<GachaPrizesModel[]> onSuccess, Action<int> onError)
        {
            Open(id, slot, CallChestOpen.FINISH_INSTANT, onSuccess, onError);
        }

        public void OpenWithVideo(string id, string slot, Action<GachaPrizesModel[]> onSuccess, Action<int> onError)
        {
            Open(id, slot, CallChestOpen.VIDEO, onSuccess, onError);
        }

        public void RemoveChest(string id, string slot, Action onSuccess, Action<int> onError)
        {
            var call = _callFactory.Create<CallChestRemove>();
            call.id = id;
            call.slot = slot;
            call.Call(reply =>
            {
                Forget(id);
                onSuccess();
            }, reply => onError(call.errorCode));
        }

        private void Open(string id, string slot, string mode, Action<GachaPrizesModel[]> onSuccess, Action<int> onError)
        {
            var call = _callFactory.Create<CallChestOpen>();
            call.id = id;
            call.slot = slot;
            call.mode = mode;
            call.Call(reply =>
            {
                Forget(id);
                onSuccess(call.prizes);
            }, reply => onError(call.errorCode));
        }

        private void Forget(string id)
        {
            _chestWarehouse.Remove(id);
            _gameDynamicModel.RemoveChest(id);
            RefreshFreeTrucks();
        }
    }
}

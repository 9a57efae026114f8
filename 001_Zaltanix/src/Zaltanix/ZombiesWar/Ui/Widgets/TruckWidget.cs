/*
 * Moves a UI marker along a straight line from its free position toward an assigned chest widget,
 * in step with how much of the chest's open time has passed. Initialize or SetTarget assigns the
 * chest and snaps the marker home. RefreshPosition must be called repeatedly to move the marker;
 * it reads the remaining time from the injected chest system.
 */
using Zaltanix.ZombiesWar.Chests;
using System;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    public class TruckWidget : MonoBehaviour
    {
        [Inject] ZombiesWarChestSystem _chestSystem;

        private ChestWidget _missionAssociated;
        private RectTransform _rectTransform;

        private Vector2 _freePosition;

        public Vector2 FreePosition { get { return _freePosition; } }
        /// <summary>
        /// Returns the literal "none" when free.
        /// </summary>
        public string MissionIdAssociated { get { return IsFree() ? "none" : _missionAssociated.Model.Id; } }

        public RectTransform RectTransform
        {
            get
            {
                if (_rectTransform == null)
                {
                    _rectTransform = GetComponent<RectTransform>();
                }
                return _rectTransform;
            }
        }

        /// <summary>
        /// The marker counts as free when no chest widget is assigned or the widget has no model.
        /// </summary>
        public bool IsFree()
        {
            return _missionAssociated == null || _missionAssociated.Model == null;
        }

        public void Initialize(Vector2 origin, ChestWidget target)
        {
            _missionAssociated = target;
            _freePosition = origin;
            this.RectTransform.anchoredPosition = _freePosition;
        }

        /// <summary>
        /// Keeps the stored free position and snaps the marker back to it.
        /// </summary>
        public void SetTarget(ChestWidget target)
        {
            Initialize(_freePosition, target);
        }

        public void RefreshPosition()
        {
            if (IsFree())
                this.RectTransform.anchoredPosition = _freePosition;
            else
            {
                TimeSpan openTimeLeft = _chestSystem.GetOpenTimeLeft(_missionAssociated.Model);
                TimeSpan totalTime = _missionAssociated.Model.data.finishOpenTime - _missionAssociated.Model.data.startOpenTime;
                // Example: 1 h left of 4 h gives lerp 0.25, so the marker sits 75% of the way to
                // the chest's anchored position. Vector2.Lerp clamps the factor to the segment.
                float lerp = (float)openTimeLeft.TotalHours / (float)totalTime.TotalHours;
                Vector2 finalPosition = Vector2.Lerp(_freePosition, _missionAssociated.rectTransform().anchoredPosition, 1 - lerp);
                this.RectTransform.anchoredPosition = finalPosition;
            }
        }
    }
}

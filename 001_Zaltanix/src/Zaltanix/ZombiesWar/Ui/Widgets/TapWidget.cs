/*
 * Turns pointer down and up on an EventTrigger into a tapped/released state machine with per-state
 * visuals and sounds. Initialize adds the two trigger entries, turns off every state highlight and
 * tweens into Idle. Tap and Release then swap the active highlight, tween scale and local position
 * to the new state's setting, and run OnTap or OnRelease when the tween ends. IsTapped keeps the
 * two transitions alternating, and IsInteractable blocks both. The AudioSystem used for sounds
 * comes from Zenject injection.
 */
using System;
using System.Linq;
using Zaltanix.Core.Game.Audio;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
  [RequireComponent(typeof(EventTrigger))]
  public class TapWidget : MonoBehaviour, Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, IDisposable
  {
    public enum EState
    {
      Idle,
      Tapped,
      Released,
    }

    /// <summary>
    /// IsInteractable is checked both in the pointer handlers and in Tap and Release, so turning it
    /// off also blocks calls made from code.
    /// </summary>
    [Header("Parameters")]
    [SerializeField]
    public bool IsInteractable = true;

    [SerializeField]
    public float TransitionDuration = .15f;

    [Header("Animation")]
    [SerializeField]
    private StateVisualSetting[] _states;

    [Header("Audio")]
    [SerializeField]
    private string _onTapSound;

    [SerializeField]
    private string _onReleaseSound;
    
    [SerializeField]
    private string _onResetSound;

    public Action OnRelease;
    public Action OnTap;

    private EventTrigger _eventTrigger;
    /// <summary>
    /// _currentSetting holds the setting applied last, so the next transition can hide its
    /// highlight; before Initialize it is the default struct, which has no highlight.
    /// </summary>
    private StateVisualSetting _currentSetting;
    private AudioSystem _audioSystem;

    public bool IsTapped { get; private set; }
    public bool IsInitialized { get; private set; }

    [Inject]
    public void InjectDependencies(AudioSystem audioSystem)
    {
      _audioSystem = audioSystem;
    }
    
    public void Initialize()
    {
      if (IsInitialized)
        return;

      _eventTrigger = GetComponent<EventTrigger>();
      var pointerDownEntry = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
      pointerDownEntry.callback.AddListener(OnPointerDown);
      _eventTrigger.triggers.Add(pointerDownEntry);
      var pointerUpEntry = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
      pointerUpEntry.callback.AddListener(OnPointerUp);
      _eventTrigger.triggers.Add(pointerUpEntry);

      foreach (var setting in _states)
        UnApplySetting(setting);
      ApplySetting(EState.Idle);

      IsInitialized = true;
    }

    public void Dispose()
    {
      if (!IsInitialized)
        return;

      OnRelease = null;
      OnTap = null;

      IsInitialized = false;
    }

    public void Reset()
    {
      // Reset skips the IsTapped and IsInteractable checks, and its Idle tween runs no completion
      // callback.
      IsTapped = false;
      UnApplySetting(_currentSetting);
      ApplySetting(EState.Idle);
      _audioSystem.Play(_onResetSound);
    }

    public void Tap()
    {
      if (IsTapped)
        return;
      if (!IsInteractable)
        return;
      IsTapped = true;
      UnApplySetting(_currentSetting);
      // The current OnTap delegate is passed now, so a handler assigned while the tween runs is
      // not the one that fires.
      ApplySetting(EState.Tapped, OnTap);
      _audioSystem.Play(_onTapSound);
    }

    public void Release()
    {
      if (!IsTapped)
        return;
      if (!IsInteractable)
        return;

      IsTapped = false;
      UnApplySetting(_currentSetting);
      ApplySetting(EState.Released, OnRelease);
      _audioSystem.Play(_onReleaseSound);
    }

    private void OnPointerDown(BaseEventData eventData)
    {
      if (!IsInteractable)
        return;
      
      Tap();
    }

    private void OnPointerUp(BaseEventData eventData)
    {
      if (!IsInteractable)
        return;
      
      Release();
    }

    private StateVisualSetting FindSetting(EState state)
    {
      foreach (var setting in _states)
      {
        if (setting.State == state)
          return setting;
      }

      // With no entry for the state, the default struct is used: scale and offset are zero vectors
      // and there is no highlight, so the widget tweens to zero size.
      return new StateVisualSetting();
    }

    private void ApplySetting(EState state, Action onFinished = null)
    {
      var setting = FindSetting(state);
      ApplySetting(setting, onFinished);
    }

    private void ApplySetting(StateVisualSetting setting, Action onFinished = null)
    {
      if (setting.Highlight != null)
        setting.Highlight.SetActive(true);

      var tasksList = DOTween.Sequence();
      // The scale tween is appended and the move is inserted at time 0, so both run together over
      // TransitionDuration, and a callback appended after them fires when both end.
      tasksList.Append(transform.DOScale(setting.Scale, TransitionDuration));
      tasksList.Insert(0, transform.DOLocalMove(setting.Offset, TransitionDuration));

      if (onFinished != null)
        tasksList.AppendCallback(() =>
        {
          onFinished();
        });

      tasksList.Play();

      // The setting is recorded at once, not when the tween ends, so a quick Release can hide this
      // highlight mid-transition.
      _currentSetting = setting;
    }

    private void UnApplySetting(StateVisualSetting setting)
    {
      if (setting.Highlight != null)
        setting.Highlight.SetActive(false);
    }

    [System.Serializable]
    private struct StateVisualSetting
    {
      public EState State;
      public Vector3 Scale;
      public Vector3 Offset;
      public GameObject Highlight;
    }
  }
}

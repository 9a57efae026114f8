/*
 * Drives a Slider-based bar from a value and a maximum, keeping the slider fill, a text label and
 * the tint of child IColorable components in step. Initialize must run first, because it caches
 * the Slider and the colorables that every setter uses. Each instant setter rewrites all three
 * outputs. The animated variants tween from the current number with DOTween and call the matching
 * instant setter on every tween update.
 */
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Utils.Behaviours.Color;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
  [RequireComponent(typeof(Slider))]
  public class ProgressBar : MonoBehaviour, IInitializable
  {
    [SerializeField]
    private Color _normalColor;

    [SerializeField]
    private Color _fullColor;

    /// <summary>
    /// _format is a composite format with Value as {0} and Maximum as {1}; the "0." custom format
    /// drops decimals, so 12.6 and 50 render as "13/50".
    /// </summary>
    [Header("Parameters")]
    [SerializeField]
    private string _format = "{0:0.}/{1:0.}";

    [SerializeField]
    private float _animationDuration;

    [SerializeField]
    private AnimationCurve _animationSpeed;

    [SerializeField]
    private TextMeshProUGUI _label;

    private Slider _slider;

    private IColorable[] _colorables;

    public bool IsInitialized { get; private set; }

    public float Value { get; private set; }
    public float Maximum { get; private set; }

    public void Initialize()
    {
      if (IsInitialized)
        return;
      IsInitialized = true;
      _slider = GetComponent<Slider>();
      _colorables = GetComponentsInChildren<IColorable>();
      foreach (var colorable in _colorables)
      {
        colorable.Initialize();
      }
    }

    public void Set(float value, float maximum, bool animated = true)
    {
      if (animated)
        SetAnimated(value, maximum);
      else
        SetInstant(value, maximum);
    }

    private void SetInstant(float value, float maximum)
    {
      SetMaximumInstant(maximum);
      SetCurrentInstant(value);
    }

    /// <summary>
    /// Builds a DOTween sequence: the value tween starts, the sequence waits one
    /// _animationDuration, then the maximum tween starts, so the whole change takes about twice
    /// that duration and the value first moves against the old maximum.
    /// </summary>
    private void SetAnimated(float value, float maximum)
    {
      var tasksList = DOTween.Sequence();
      tasksList.AppendCallback(() => { SetCurrentAnimated(value); });
      tasksList.AppendInterval(_animationDuration);
      tasksList.AppendCallback(() => { SetMaximumAnimated(maximum); });

      tasksList.Play();
    }

    public void SetCurrent(float value, bool animated = true)
    {
      if (animated)
        SetCurrentAnimated(value);
      else
        SetCurrentInstant(value);
    }

    private void SetCurrentInstant(float value)
    {
      Value = value;
      _label.text = string.Format(_format, Value, Maximum);
      _slider.value = Value / Maximum;
      // The full color applies once Value reaches or passes Maximum (50 of 50, or 55 of 50);
      // anything below gets the normal color.
      var color = Value < Maximum ? _normalColor : _fullColor;
      foreach (var colorable in _colorables)
        colorable.Paint(color);
    }

    private void SetCurrentAnimated(float value)
    {
      // The start is captured once, so the tween runs from the value at call time and feeds each
      // eased number to SetCurrentInstant; for example, Value 10 tweened to 30 passes through 20
      // on the way, with label, slider and tint updated each step.
      var start = Value;
      DOTween.To(() => start, SetCurrentInstant, value, _animationDuration).SetEase(_animationSpeed);
    }

    public void SetMaximum(float max, bool animated = true)
    {
      if (animated)
        SetMaximumAnimated(max);
      else
        SetMaximumInstant(max);
    }

    private void SetMaximumInstant(float max)
    {
      Maximum = max;
      _label.text = string.Format(_format, Value, Maximum);
      _slider.value = Value / Maximum;
      var color = Value < Maximum ? _normalColor : _fullColor;
      foreach (var colorable in _colorables)
        colorable.Paint(color);
    }

    private void SetMaximumAnimated(float max)
    {
      var start = Maximum;
      DOTween.To(() => start, SetMaximumInstant, max, _animationDuration).SetEase(_animationSpeed);
    }
  }
}

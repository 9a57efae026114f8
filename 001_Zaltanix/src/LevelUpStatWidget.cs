/*
 * Presents one stat row of a level-up screen. InitValues fills the icon, the localized stat name,
 * the current value and a "+delta" label. The animation methods then move and fade those graphics
 * with DOTween. Hide snaps the row to the offset position at zero alpha, and ShowAnimated slides
 * it to anchored X 0 while fading in everything except the delta label. ApplyDeltaAnimated counts
 * the value up, shakes the row and plays a rising-pitch sound train, then reveals the delta label.
 * Each animation method returns its Sequence so a caller can chain rows or wait on them, and
 * Zenject must inject both dependencies before InitValues or ApplyDeltaAnimated run.
 */
using Zaltanix.Core.Game.AssetsProviders;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using Zenject;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Utils.Localization;
using Zaltanix.Core.Game.Audio;

public class LevelUpStatWidget : MonoBehaviour
{
    [SerializeField] private Image icon;
    [SerializeField] private LocalizedLabel statNameLabel;
    [HeaderAttribute("Animation")]
    [SerializeField] private float _showDuration = 0.5f;
    /// <summary>
    /// Anchored X where the row rests while hidden; ShowAnimated animates back to 0 from here, and
    /// both hide paths return it here.
    /// </summary>
    [SerializeField] private float _showPositionOffset = 300f;
    [SerializeField] private Ease _showEase = Ease.OutQuad;
    [SerializeField] private Ease _hideEase = Ease.OutQuad;
    /// <summary>
    /// The shake force, duration and randomness configure the scale shake in ApplyDeltaAnimated,
    /// and the duration also paces the value count-up and the sound train.
    /// </summary>
    [SerializeField] private Vector3 _deltaApplyShakeForce = Vector3.one;
    [SerializeField] private float _deltaApplyDuration;
    [SerializeField] private float _deltaApplyRandomness;
    [SerializeField] private TextMeshProUGUI currentValueText;
    [SerializeField] private TextMeshProUGUI newLevelDeltaText;
    [SerializeField] private ParticleSystem particles;

    [HeaderAttribute("Audio")]
    [SerializeField] private string _deltaApplySound;
    /// <summary>
    /// Sound hits are spread evenly over _deltaApplyDuration and each raises the pitch by
    /// _deltaApplySoundPitchChange, so 4 hits with 0.1 play at pitches 1, 1.1, 1.2 and 1.3.
    /// </summary>
    [SerializeField] private int _deltaApplySoundCount;
    [SerializeField] private float _deltaApplySoundPitchChange;
    
    private Sequence _sequence;
    
    /// <summary>
    /// Set by method injection in InjectDependencies and used only by the sound train in
    /// ApplyDeltaAnimated.
    /// </summary>
    private AudioSystem _audioSystem;

    /// <summary>
    /// Field-injected; GetIconStat loads the stat sprite through it, so it must be set before
    /// InitValues.
    /// </summary>
    [Inject] private IAssetProvider _assetProvider;
    
    /// <summary>
    /// These keep the raw arguments of the last InitValues call; Delta keeps the caller's value
    /// even for AttackType, where only the displayed delta is forced to 0.
    /// </summary>
    public EStat Stat { get; private set; }
    public float CurrentValue { get; private set; }
    public float Delta { get; private set; }

    [Inject]
    public void InjectDependencies(AudioSystem audioSystem)
    {
        _audioSystem = audioSystem;
    }
    
    public void InitValues(EStat statType, ECardType cardType, float currentValue, float delta)
    {
        Stat = statType;
        CurrentValue = currentValue;
        Delta = delta;

        statNameLabel.key = GetStatTranslationKey(statType, cardType);
        statNameLabel.Localize();
        int intCurrentValue = (int)currentValue;
        // Whole numbers print without decimals and others with two: 12 gives "12" through N0,
        // while 12.5 gives "12.50" through N2.
        string currentValueString = intCurrentValue == currentValue? intCurrentValue.ToDotSeparated("N0"): ((float)currentValue).ToDotSeparated("N2");

        // For AttackType the value is an EDamageType code rather than an amount, so its
        // upper-cased enum name completes a localization key, and the delta is zeroed so the delta
        // label is hidden below.
        if (statType == EStat.AttackType)
        {
            currentValueString = LocalizationSystem.Localize("AT_ATTACK_TYPE_" + ((EDamageType)currentValue).ToString().ToUpper(), LocalizationSystem.ECategory.Attributes);
            delta =  0;
        }
        
        currentValueText.text = currentValueString;
        
        newLevelDeltaText.gameObject.SetActive(delta != 0);
        
        int intDelta = (int)delta;
        string deltaString = intDelta == delta ? intDelta.ToDotSeparated("N0") : ((float)delta).ToDotSeparated("N2"); 
        newLevelDeltaText.text = "+" + deltaString;

        // The raw currentValue is passed so the AttackType icon can be chosen by damage type.
        icon.sprite = GetIconStat(statType, currentValue);
    }
    
    /// <summary>
    /// Forwards its arguments unchanged to InitValues.
    /// </summary>
    public void Init(EStat statType, ECardType cardType, float currentValue, float delta)
    {
        InitValues(statType, cardType, currentValue, delta);
    }

    public Sequence ShowAnimated()
    {
        var seq = DOTween.Sequence();

        // The slide is appended and the fades inserted at time 0 run alongside it for the same
        // duration; the delta label is not touched here and is faded in by ApplyDeltaAnimated.
        seq.Append(transform.rectTransform().DOAnchorPosX(0, _showDuration).SetEase(_showEase));
        seq.Insert(0, currentValueText.DOFade(1, _showDuration));
        seq.Insert(0, statNameLabel.GetComponent<TextMeshProUGUI>().DOFade(1, _showDuration));
        seq.Insert(0, icon.DOFade(1, _showDuration));
        // Appended after the slide, so the particles start only once the slide and fades are done.
        seq.AppendCallback(() => particles.Play());

        return seq;
    }

    public Sequence HideAnimated()
    {
        var seq = DOTween.Sequence();

        // Mirrors ShowAnimated: the row slides to _showPositionOffset with _hideEase, and all four
        // graphics, delta label included, fade to 0 in parallel.
        seq.Append(transform.rectTransform().DOAnchorPosX(_showPositionOffset, _showDuration).SetEase(_hideEase));
        seq.Insert(0, statNameLabel.GetComponent<TextMeshProUGUI>().DOFade(0, _showDuration));
        seq.Insert(0, currentValueText.DOFade(0, _showDuration));
        seq.Insert(0, newLevelDeltaText.DOFade(0, _showDuration));
        seq.Insert(0, icon.DOFade(0, _showDuration));

        return seq;
    }

    public void Hide()
    {
        // Reaches the same end state as HideAnimated through zero-duration tweens, giving
        // ShowAnimated a hidden start to animate from.
        transform.rectTransform().DOAnchorPosX(_showPositionOffset, 0);
        statNameLabel.GetComponent<TextMeshProUGUI>().DOFade(0, 0);
        currentValueText.DOFade(0, 0);
        newLevelDeltaText.DOFade(0, 0);
        icon.DOFade(0, 0);
    }
    


    public Sequence ApplyDeltaAnimated(float value, float delta)
    {
        var sequence = DOTween.Sequence();
        // The tween drives the local current from value to value + delta; the CurrentValue
        // property is not changed.
        float targetValue = value + delta;

        float current = value;
        // A delta within 0.01 of a whole number makes the text step through integers: value 10
        // with delta 3 shows 10, 11, 12, 13, and OnComplete writes the exact target. A delta of
        // 0.5 shows fractions such as 10.27 instead.
        bool hasValueSnapping = Mathf.Abs(Mathf.RoundToInt(delta) - delta) < 0.01f;
        var tween = DOTween.To(() => current, x =>
        {
            float newValue = x;
            if (hasValueSnapping)
            {
                newValue = value + Mathf.FloorToInt(newValue - value);
            }
            currentValueText.text = newValue.ToString("0.##");
            current = x;
        }, targetValue, _deltaApplyDuration)
            .OnComplete(() => currentValueText.text = targetValue.ToString("0.##"));
        
        sequence.Append(tween);
        // Inserted at 0 so the shake runs during the count-up, with vibrato 10 and no fade-out of
        // the shake.
        sequence.Insert(0,transform.DOShakeScale(_deltaApplyDuration, _deltaApplyShakeForce, 10, _deltaApplyRandomness, false));

        var audioSequence = DOTween.Sequence();
        // A 1 s duration over 4 hits gives 0.25 s spacing; with a count of 0 the loop does not run
        // and the interval is never used.
        float interval = _deltaApplyDuration / _deltaApplySoundCount;
        for (int i = 0; i < _deltaApplySoundCount; i++)
        {
            // pitch is declared inside the loop, so each callback captures its own value.
            float pitch = 1 + _deltaApplySoundPitchChange * i;
            audioSequence.AppendCallback(() => { _audioSystem.Play(_deltaApplySound, pitch); });
            audioSequence.AppendInterval(interval);
        }
        // The nested audio sequence lasts count × interval, which equals _deltaApplyDuration, so
        // it ends together with the count-up.
        sequence.Insert(0, audioSequence);

        // This callback runs after the count-up, shake and sounds finish. A near-whole delta
        // prints as an integer (3 gives "+3"), and any other delta prints with two decimals (2.5
        // gives "+2.50").
        sequence.AppendCallback(() =>
        {
            string deltaString = delta.ToDotSeparated("N2");
            bool hasRoundDelta = Mathf.Abs(Mathf.RoundToInt(delta) - delta) < 0.01f;
            if (hasRoundDelta)
            {
                deltaString =  Mathf.RoundToInt(delta).ToString();
            }
            newLevelDeltaText.text = "+" + deltaString;
        });
        sequence.Append(newLevelDeltaText.DOFade(1, 0.25f));
        // Inserted at _deltaApplyDuration, where the appended fade starts, so the label scales to
        // 1 with an OutBack overshoot while it fades in.
        sequence.Insert(_deltaApplyDuration, newLevelDeltaText.transform.DOScale(1, 0.25f).SetEase(Ease.OutBack));
        return sequence;
    }

    public Sequence GetAnimationSequence()
    {
        return _sequence;
    }

    int roundedDelta;
    private Sequence CreateAnimationSequence()
    {
        var seq = DOTween.Sequence();
        
        seq.PrependInterval(1.0f);
        seq.Append(statNameLabel.GetComponent<TextMeshProUGUI>().DOFade(1, 0.4f).SetEase(Ease.OutExpo));
        seq.Insert(1.0f, icon.DOFade(1, 0.4f).SetEase(Ease.OutExpo));
        seq.Insert(1.0f,
                   currentValueText.DOFade(1, 0.4f).SetEase(Ease.OutExpo)
                                   .OnComplete(() =>
                                   {
                                       particles.Play();
                                   }));

        seq.Insert(1.5f, newLevelDeltaText.DOFade(1, 0.1f).SetEase(Ease.OutExpo));
        seq.Insert(1.5f, newLevelDeltaText.transform.DOScale(Vector3.one, 1.0f).SetEase(Ease.OutBounce));

        int roundedCurrentValue = (int)CurrentValue;
        roundedDelta = (int)Delta;
        
        Tweener deltaTween;
        if (roundedDelta == Delta)
        {
            deltaTween = DOTween.To(() => Delta,
                               (x) =>
                               {
                                   roundedDelta = (int)x;
                                   newLevelDeltaText.text = "+" + roundedDelta.ToDotSeparated("N0");
                               }, 0,
                               0.25f);
        }
        else
        {
            deltaTween = DOTween.To(() => Delta,
                                    (x) =>
                                    {
                                        Delta = x;
                                        newLevelDeltaText.text = "+" + Delta.ToDotSeparated("N2");
                                    }, 0,
                                    0.25f);
        }

        seq.Insert(3.0f, deltaTween.OnComplete(() =>
        {
            newLevelDeltaText.DOFade(0, 0.25f).SetDelay(0.25f); 
        }));
        
        Tweener currentValueTween;
        if (roundedCurrentValue == CurrentValue)
        {
            currentValueTween= DOTween.To(() => roundedCurrentValue,
                                   (x) => { currentValueText.text = x.ToDotSeparated("N0"); },
                                   (int)(CurrentValue + Delta),
                                   0.25f);
        }
        else
        {
            currentValueTween = DOTween.To(
                () => CurrentValue,
                (x) => { currentValueText.text = x.ToDotSeparated("N2"); },
                CurrentValue + Delta,
                0.25f);
        }

        seq.Insert(3.0f, currentValueTween);
        
        return seq; 
    }

    /// <summary>
    /// Maps a stat to a sprite resource name and loads it. For AttackType the name is icon_stats_
    /// plus the lower-cased damage type name taken from value. Both range stats share one icon, and
    /// any other stat falls back to the health icon.
    /// </summary>
    private Sprite GetIconStat(EStat stat, float value)
    {
        string iconName;
        switch (stat)
        {
            case EStat.Health:
                iconName = "icon_stats_hp";
                break;
            case EStat.Damage:
                iconName = "icon_stats_damage";
                break;
            case EStat.AttackSpeed:
                iconName = "icon_stats_attackspeed";
                break;
            case EStat.MeleeResistance:
                iconName = "icon_stats_resistmelee";
                break;
            case EStat.RangedResistance:
                iconName = "icon_stats_resistbullet";
                break;
            case EStat.FireResistance:
                iconName = "icon_stats_resistfire";
                break;
            case EStat.AttackRange:
            case EStat.SightRange:
                iconName = "icon_stats_area";
                break;
            case EStat.AttackType:
                EDamageType attackType = (EDamageType)(int)value;
                iconName = "icon_stats_" + attackType.ToString().ToLower();
                break;
            case EStat.MovementSpeed:
                iconName = "icon_stats_speed";
                break;
            case EStat.HordeCount:
                iconName = "icon_stats_count";
                break;
            default:
                iconName = "icon_stats_hp";
                break;
        }

        return _assetProvider.ProvideResourceByName<Sprite>(iconName);
    }

    /// <summary>
    /// Builds the stat-name localization key: most stats get a card-type suffix, so Health on a
    /// Turret gives AT_HP_TURRET. Damage, AttackType and HordeCount ignore the suffix, and card
    /// types other than the three listed add none.
    /// </summary>
    private static string GetStatTranslationKey(EStat stat, ECardType cardType)
    {
        string cardTypeString = string.Empty;
        switch (cardType)
        {
            case ECardType.Character: 
                cardTypeString = "_CHARACTER";
                break;
            case ECardType.Spell: 
                cardTypeString = "_SPELL";
                break;
            case ECardType.Turret:
                cardTypeString = "_TURRET";
                break;
        }
        switch (stat)
        {
            case EStat.Health: return "AT_HP" + cardTypeString;
            case EStat.Damage: return "AT_DAMAGE";
            case EStat.AttackSpeed:  return "AT_ATTACK_SPEED"+ cardTypeString;
            case EStat.MeleeResistance:  return "AT_MELEE_RESISTANCE"+ cardTypeString;
            case EStat.RangedResistance: return "AT_RANGED_RESISTANCE"+ cardTypeString;
            case EStat.FireResistance:  return "AT_FIRE_RESISTANCE"+ cardTypeString;
            case EStat.AttackRange:  return "AT_ATTACK_RANGE"+ cardTypeString;
            case EStat.SightRange:  return "AT_SIGHT_RANGE"+ cardTypeString;
            case EStat.MovementSpeed:  return "AT_MOVEMENT_SPEED"+ cardTypeString;
            case EStat.AttackType:  return "AT_ATTACK_TYPE";
            case EStat.HordeCount:  return "AT_HORDE_COUNT";
            default: return "AT_HP"+ cardTypeString;
        }
    }
}

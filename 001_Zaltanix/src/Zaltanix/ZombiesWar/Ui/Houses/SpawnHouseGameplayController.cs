/*
 * A limited-life gameplay object that spawns characters and exposes its spawn settings as
 * read-only properties. When the base class applies a level's template, this class reads the spawn
 * amount and delay from the template values and keeps the level.
 */
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using ZombiesWar.Controllers.Characters;

namespace Zaltanix.ZombiesWar.Ui.Houses
{
  public class SpawnHouseGameplayController : LimitedLifeGameplayController
  {
    public float SpawnDelay
    {
      get { return _spawnDelay; }
    }

    public int SpawnAmount
    {
      get { return _spawnAmount; }
    }

    public string SpawnCharacterType
    {
      get { return _characterType; }
    }

    public int SpawnCharacterLevel
    {
      get { return _characterLevel; }
    }

    #region Buid house template values

    /// <summary>
    /// Values[0] is floored to the spawn amount, so 3.7 gives 3, and Values[1] is used as the delay
    /// as is. The character type keeps its serialized value. These fields are set before the base
    /// class runs.
    /// </summary>
    protected override void PosApplySettings(int level, ZombiesWarCharacterStaticModel template)
    {
      _spawnAmount = UnityEngine.Mathf.FloorToInt(template.Values[0]);
      _spawnDelay = template.Values[1];
      _characterLevel = level;

      base.PosApplySettings(level, template);
    }

    #endregion

    #region Internal Types

    [UnityEngine.SerializeField] private string _characterType;
    [UnityEngine.SerializeField] private int _characterLevel;
    [UnityEngine.SerializeField] private int _spawnAmount;
    [UnityEngine.SerializeField] private float _spawnDelay;

    #endregion
  }
}

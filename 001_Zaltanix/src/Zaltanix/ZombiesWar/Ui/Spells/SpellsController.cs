/*
 * Casts spells by taking a pooled object for the spell type, binding a new model and its view, and
 * tracking the controller by GUID. Tick advances every tracked spell. Once a spell's model reports
 * its execution finished, Tick returns the object to the pool and stops tracking the spell.
 * Initialize must run before Cast or registration, because it creates the dictionary and the pool
 * state; Tick returns early until then.
 */
using System.Collections.Generic;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay.Spells;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Model.Spells;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Utils.Data;
using zaltanix.corebase;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Spells
{
  public class SpellsController : MonoBehaviour, Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, Zenject.IInitializable
  {
    [SerializeField] private PoolByType _spellsPool;

    private IGameStaticModel _gameStaticModel;

    public bool IsInitialized { get; private set; }

    private Dictionary<int, SpellGameplayController> _castedSpells;

    private FixedArray<SpellGameplayController> _spellsToRemove;

    [Inject]
    public void InjectDependencies(IGameStaticModel gameStaticModel)
    {
      _gameStaticModel = gameStaticModel;
    }

    public void Initialize()
    {
      if (IsInitialized == true)
      {
        return;
      }

      _spellsPool.Initialize();
      _castedSpells = new Dictionary<int, SpellGameplayController>();
      _spellsToRemove = new FixedArray<SpellGameplayController>(4, storeResult: false);

      IsInitialized = true;
    }

    /// <summary>
    /// Returns null when the type has no character definition, the pool gives nothing, or the
    /// object lacks a SpellGameplayController or a SpellView. Otherwise the spell is registered and
    /// starts casting right away.
    /// </summary>
    public SpellGameplayController Cast(int guid, double time, string spellType, int level, Vector3 initialPosition,
      Vector3 targetPoint, IFaction faction)
    {
      var templateCharacter = FindDefinition(spellType);

      if (templateCharacter == null)
      {
        return null;
      }

      var instance = _spellsPool.Provide(spellType, true);

      if (instance == null)
      {
        return null;
      }

      var spellController = instance.GetComponent<SpellGameplayController>();
      var spellView = instance.GetComponent<SpellView>();

      if (spellController == null)
      {
        return null;
      }

      if (spellView == null)
      {
        return null;
      }

      var model = new SpellGameplayModel(guid, templateCharacter, level, time, initialPosition, targetPoint, faction);

      spellController.BindTo(model, spellView);
      spellView.BindTo(model);

      RegisterSpell(spellController);

      spellController.PrepareToCast();
      spellController.Cast();

      return spellController;
    }

    public ZombiesWarCharacterStaticModel FindDefinition(string type)
    {
      return _gameStaticModel.GetCharacter(type) as ZombiesWarCharacterStaticModel;
    }

    /// <summary>
    /// Scans the pairs instead of indexing by key, and an unknown GUID gives null. FindController
    /// and FindView work the same way.
    /// </summary>
    public SpellGameplayModel FindInstance(int guid)
    {
      foreach (var pair in _castedSpells)
      {
        if (pair.Key == guid)
        {
          return pair.Value.Model;
        }
      }

      return null;
    }

    public SpellGameplayController FindController(int guid)
    {
      foreach (var pair in _castedSpells)
      {
        if (pair.Key == guid)
        {
          return pair.Value;
        }
      }

      return null;
    }

    public SpellView FindView(int guid)
    {
      foreach (var pair in _castedSpells)
      {
        if (pair.Key == guid)
        {
          return pair.Value.View;
        }
      }

      return null;
    }

    public void RegisterSpell(SpellGameplayController spellController)
    {
      // Dictionary.Add throws on a GUID that is already registered, so each cast needs a distinct
      // GUID.
      _castedSpells.Add(spellController.Model.GUID, spellController);
    }

    /// <summary>
    /// The GUID must be registered; otherwise FindController returns null and reading its
    /// gameObject throws.
    /// </summary>
    public void UnregisterSpell(int guid)
    {
      var controller = FindController(guid);

      _spellsPool.Free(controller.gameObject);
      _castedSpells.Remove(guid);
    }

    public void Tick(double time, float deltaTime)
    {
      if (IsInitialized == false)
      {
        return;
      }

      // Finished spells are only collected here, because removing from the dictionary while
      // enumerating it would throw. They are unregistered in the loop below.
      foreach (var pair in _castedSpells)
      {
        pair.Value.Tick(time, deltaTime);

        if (pair.Value.Model.IsExecuteFinished == true)
        {
          _spellsToRemove.Add(pair.Value);
        }
      }

      for (var i = 0; i < _spellsToRemove.Size; i++)
      {
        if (_spellsToRemove[i] == null)
        {
          continue;
        }

        UnregisterSpell(_spellsToRemove[i].Model.GUID);
        _spellsToRemove.Remove(i, true);
      }
    }
  }
}

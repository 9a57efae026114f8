/*
 * Tracks a battle's factions and the relationships between them, spawns each faction's main
 * vehicle with a health bar, and counts a faction's living turrets. Relationships are kept in one
 * list of records whose Target and Source are the two factions. Make and Unmake edit that list,
 * while Are and FindRelatedFactions read it through FindRelationships. Lookups write into
 * preallocated arrays that are reused across calls, so the next lookup of the same kind overwrites
 * a returned array, and unused slots hold empty records or null. Initialize must run before any
 * other member, because it creates the lists and caches.
 */
using System.Collections.Generic;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Settings.Battle;
using Zaltanix.ZombiesWar.Ui.Widgets;
using UnityEngine;
using Zenject;
using IInitializable = Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable;
using Vector3 = UnityEngine.Vector3;
using Zaltanix.ZombiesWar.Controllers.Battle;

namespace Zaltanix.ZombiesWar.Controllers
{
  /// <summary>
  /// The project's and Zenject's IInitializable both resolve to the same Initialize, whose guard
  /// makes repeat calls return early.
  /// </summary>
  public class FactionsController : MonoBehaviour, IInitializable, Zenject.IInitializable
  {
    [Inject] private Gameplay.BattleData _battleData;
    [SerializeField] private CharactersController _charactersController;
    [SerializeField] private NetworkController _networkController;
    
    public FactionSettings PlayerFactionSettings;
    public FactionSettings EnemyFactionSettings;

    private List<IFaction> _factions;
    private List<RelationshipData> _relationships;

    private RelationshipData[] _relationshipResultCache;
    private IFaction[] _operationResultsCache;
    /// <summary>
    /// Sets the length of both result caches and the starting capacity of the faction list when
    /// Initialize runs. With the default of 12, any relationships beyond the twelfth that touch one
    /// faction are skipped with a warning. Changing the value after Initialize has no effect.
    /// </summary>
    [SerializeField] private int _operationsCacheSize = 12;

    public bool IsInitialized { get; private set; }

    public void Initialize()
    {
      // Returning early stops a repeat call from replacing existing factions and relationships
      // with empty collections.
      if (IsInitialized == true)
      {
        return;
      }

      _relationships = new List<RelationshipData>(4);
      _relationshipResultCache = new RelationshipData[_operationsCacheSize];
      _operationResultsCache = new IFaction[_operationsCacheSize];
      _factions = new List<IFaction>(_operationsCacheSize);

      IsInitialized = true;
    }

    /// <summary>
    /// Builds a faction from the scene's player settings and the color chosen by FindSettings, then
    /// registers it, which also adds its self-friendly relationship; the vehicle is spawned
    /// separately through SpawnFactionVehicle.
    /// </summary>
    public IFaction CreateFaction(SceneSettings.PlayerSettings playerSettings, int factionId, string vehicleType,
      int vehicleLevel, bool isRemote)
    {
      var settings = FindSettings(factionId);

      var faction = new Faction(factionId)
      {
        SpawnArea = playerSettings.SpawnArea,
        Camera = playerSettings.Camera,
        Color = settings.Color,
        IsRemote = isRemote,
      };

      RegisterFaction(faction);

      return faction;
    }

    /// <summary>
    /// An id that FindFaction does not know gives null, which the overload below turns into a null
    /// result.
    /// </summary>
    public CharacterGameplayController SpawnFactionVehicle(int factionId, string vehicleType, int vehicleLevel, Vector3 position, Vector3 lookDirection)
    {
      var faction = FindFaction(factionId);

      return SpawnFactionVehicle(faction, vehicleType, vehicleLevel, position, lookDirection);
    }

    /// <summary>
    /// Returns null without spawning when the faction is null, the type is null or empty, or the
    /// level is negative. Otherwise it spawns through the characters controller, places the
    /// vehicle, makes it the faction's main vehicle and binds the side's health bar to it.
    /// </summary>
    public CharacterGameplayController SpawnFactionVehicle(IFaction faction, string vehicleType, int vehicleLevel,
      Vector3 position, Vector3 lookDirection)
    {
      if (faction == null)
      {
        return null;
      }

      if (string.IsNullOrEmpty(vehicleType))
      {
        return null;
      }

      if (vehicleLevel < 0)
      {
        return null;
      }
      
      Debug.Log("#Factions# Spawning vehicle for faction "+faction.Id+" of type "+vehicleType);
      
      var settings = FindSettings(faction.Id);

      var vehicle = _charactersController.Spawn(faction.Id, vehicleType, vehicleLevel, position, lookDirection,
        position, faction, null);

      AssociateVehicleToFaction(faction, vehicle, position, lookDirection);

      AssociateVehicleToHealthBar(vehicle, settings.HealthBar);

      return vehicle;
    }

    /// <summary>
    /// Stops the vehicle, sets its gameplay position and facing, and moves its view to the same
    /// point. It then records the vehicle as the faction's main vehicle, replacing any earlier one.
    /// </summary>
    private void AssociateVehicleToFaction(IFaction faction, CharacterGameplayController vehicle, Vector3 initialPosition, Vector3 lookDirection)
    {
      vehicle.Stop();
      vehicle.SetPositionAndDirection(initialPosition, lookDirection);
      vehicle.View.Movable.Move(initialPosition);

      faction.MainVehicle = vehicle;
      
      Debug.Log("#Factions# Associated vehicle "+vehicle+" to faction "+faction.Id);
    }

    /// <summary>
    /// The bar comes from FindSettings, so every vehicle on the player side is handed the same bar
    /// instance, and every other vehicle is handed the enemy one.
    /// </summary>
    private void AssociateVehicleToHealthBar(CharacterGameplayController vehicle, IHealthBar healthBar)
    {
      healthBar.BindTo(vehicle.View);
      vehicle.View.HealthBar = healthBar;
      vehicle.View.HealthBar.RefreshValues(vehicle.Model, false);
    }

    /// <summary>
    /// A duplicate registration is ignored. A new faction gets a Friendly record with itself, which
    /// makes AreFriends(f, f) true.
    /// </summary>
    public void RegisterFaction(IFaction faction)
    {
      if (_factions.Contains(faction) == true)
      {
        return;
      }

      _factions.Add(faction);

      Make(faction, faction, EFactionRelationship.Friendly);

      Debug.Log("#Factions# Registered faction " + faction.Id);
    }

    /// <summary>
    /// Removes the faction and its self-friendly record only; its records with other factions stay
    /// in the list.
    /// </summary>
    public void UnregisterFaction(IFaction faction)
    {
      if (_factions.Contains(faction) == false)
      {
        return;
      }

      _factions.Remove(faction);

      Unmake(faction, faction, EFactionRelationship.Friendly);
    }

    /// <summary>
    /// Linear scan that returns the first faction with the id, or null.
    /// </summary>
    public IFaction FindFaction(int id)
    {
      foreach (var faction in _factions)
      {
        if (faction.Id == id)
        {
          return faction;
        }
      }

      return null;
    }

    /// <summary>
    /// Example: with MySide 1, id 1 gives PlayerFactionSettings, and ids 0 or 2 give
    /// EnemyFactionSettings. The Id field inside the settings plays no part.
    /// </summary>
    public FactionSettings FindSettings(int factionId)
    {
      if (factionId == _battleData.MySide)
      {
        return PlayerFactionSettings;
      }

      return EnemyFactionSettings;
    }

    /// <summary>
    /// Gives the first enemy in relationship-list order. When no enemy is recorded, the slot read
    /// is cleared to null, so the result is null.
    /// </summary>
    public IFaction FindEnemyFactionOf(int factionId)
    {
      var faction = FindFaction(factionId);
      var relatedFactions = FindRelatedFactions(faction, EFactionRelationship.Enemy);

      if (relatedFactions.Length < 1)
      {
        return null;
      }

      return relatedFactions[0];
    }

    #region Operations on faction relationships

    /// <summary>
    /// Before adding, removes one record of each of the other two kinds between the pair. Example:
    /// Make(A, B, Enemy) after Make(A, B, Friendly) leaves only the Enemy record. A record of the
    /// same kind is not removed, so repeating the call adds another one.
    /// </summary>
    public void Make(IFaction faction, IFaction otherFaction, EFactionRelationship relationshipType)
    {
      switch (relationshipType)
      {
        case EFactionRelationship.Enemy:
          Unmake(faction, otherFaction, EFactionRelationship.Friendly);
          Unmake(faction, otherFaction, EFactionRelationship.Neutral);
          break;
        case EFactionRelationship.Friendly:
          Unmake(faction, otherFaction, EFactionRelationship.Enemy);
          Unmake(faction, otherFaction, EFactionRelationship.Neutral);
          break;
        case EFactionRelationship.Neutral:
          Unmake(faction, otherFaction, EFactionRelationship.Enemy);
          Unmake(faction, otherFaction, EFactionRelationship.Friendly);
          break;
      }

      // The first argument is stored as Target and the second as Source. Readers check both
      // orientations, so argument order does not change what Are answers.
      var relationship = new RelationshipData();
      relationship.Target = faction;
      relationship.Source = otherFaction;
      relationship.Relationship = relationshipType;

      _relationships.Add(relationship);
    }

    public void Unmake(IFaction faction, IFaction otherFaction, EFactionRelationship relationshipType)
    {
      // When nothing matches, FindRelationship returns an empty record, and IsValid filters it
      // out. List.Remove then deletes the first entry whose fields are all equal.
      var relationship = FindRelationship(faction, otherFaction, relationshipType);

      if (IsValid(relationship))
      {
        _relationships.Remove(relationship);
      }
    }

    public bool AreEnemies(IFaction faction, IFaction otherFaction)
    {
      return Are(faction, otherFaction, EFactionRelationship.Enemy);
    }

    public bool AreFriends(IFaction faction, IFaction otherFaction)
    {
      return Are(faction, otherFaction, EFactionRelationship.Friendly);
    }

    public bool AreNeutral(IFaction faction, IFaction otherFaction)
    {
      return Are(faction, otherFaction, EFactionRelationship.Neutral);
    }

    /// <summary>
    /// Scans the records that involve faction and matches the pair in either orientation, so Are(A,
    /// B, t) and Are(B, A, t) agree.
    /// </summary>
    public bool Are(IFaction faction, IFaction otherFaction, EFactionRelationship relationshipType)
    {
      var relationships = FindRelationships(faction);

      foreach (var relationship in relationships)
      {
        if (relationship.Relationship != relationshipType)
        {
          continue;
        }

        if ((relationship.Source == faction && relationship.Target == otherFaction)
            || (relationship.Source == otherFaction && relationship.Target == faction))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Collects the other side of each matching record into the shared result array, which is
    /// cleared first and returned whole. Callers must stop at the first null. Matches beyond the
    /// cache length are dropped with a log.
    /// </summary>
    public IFaction[] FindRelatedFactions(IFaction faction, EFactionRelationship relationshipType)
    {
      CleanOperationsCache(_operationResultsCache);

      var relationships = FindRelationships(faction);

      var totalResults = 0;

      foreach (var relationship in relationships)
      {
        if (relationship.Relationship != relationshipType)
        {
          continue;
        }

        // For a self record, such as the Friendly one added at registration, Source equals
        // faction, so the faction is listed as its own friend.
        var result = relationship.Source == faction ? relationship.Target : relationship.Source;
        if (totalResults >= _operationResultsCache.Length)
        {
          Debug.Log("Factions controller operation cache is not large enoug. Check the cache size.");
          continue;
        }

        _operationResultsCache[totalResults] = result;
        totalResults = totalResults + 1;
      }

      return _operationResultsCache;
    }

    /// <summary>
    /// Returns the whole relationship cache: the records with faction on either side, in list
    /// order, followed by empty records. Are, FindRelationship and FindRelatedFactions all share
    /// this array.
    /// </summary>
    private RelationshipData[] FindRelationships(IFaction faction)
    {
      // Resetting the cache before each lookup keeps the previous call's records out of the
      // returned array.
      CleanRelationsCache(_relationshipResultCache);

      var count = 0;

      foreach (var relationship in _relationships)
      {
        if (relationship.Source == faction || relationship.Target == faction)
        {
          if (count >= _relationshipResultCache.Length)
          {
            Debug.LogWarning("Factions controller operation cache is not large enough. Check the cache size.");
            continue;
          }

          _relationshipResultCache[count] = relationship;
          count = count + 1;
        }
      }

      return _relationshipResultCache;
    }

    /// <summary>
    /// Takes the side opposite faction and returns the first record that matches otherFaction and
    /// the type. When none does, it returns a default record with null factions.
    /// </summary>
    private RelationshipData FindRelationship(IFaction faction, IFaction otherFaction,
      EFactionRelationship relationshipType)
    {
      var relationships = FindRelationships(faction);

      foreach (var relationship in relationships)
      {
        var relation = faction == relationship.Target ? relationship.Source : relationship.Target;

        if (relation != otherFaction)
        {
          continue;
        }

        if (relationship.Relationship != relationshipType)
        {
          continue;
        }

        return relationship;
      }

      return new RelationshipData();
    }

    /// <summary>
    /// A record is valid only when both factions are set, which is how the default record from
    /// FindRelationship is told apart from a real one.
    /// </summary>
    private bool IsValid(RelationshipData relationship)
    {
      if (relationship.Source == null)
      {
        return false;
      }

      if (relationship.Target == null)
      {
        return false;
      }

      return true;
    }

    private void CleanRelationsCache(RelationshipData[] cache)
    {
      for (var i = 0; i < cache.Length; i++)
      {
        cache[i] = new RelationshipData();
      }
    }

    private void CleanOperationsCache(IFaction[] cache)
    {
      for (var i = 0; i < cache.Length; i++)
      {
        cache[i] = null;
      }
    }
    
    #endregion

    #region Data model

    /// <summary>
    /// Walks every character the characters controller enumerates and counts those that are alive,
    /// belong to this faction, and whose definition, found by template id, is a turret. Nulls,
    /// missing models and missing definitions are skipped. Example: two live turrets and one dead
    /// turret give 2.
    /// </summary>
    public int CalculateRemainingTurrets(IFaction faction)
    {
      var count = 0;
      foreach (var character in _charactersController)
      {
        if (character == null)
        {
          continue;
        }

        if (character.Model == null)
        {
          continue;
        }

        if (character.Model.IsDead == true)
        {
          continue;
        }

        if (character.Model.Faction != faction)
        {
          continue;
        }

        var characterLevel = _charactersController.FindDefinition(character.Model.TemplateId);

        if (characterLevel == null)
        {
          continue;
        }

        if (characterLevel.Type != ECardType.Turret)
        {
          continue;
        }

        count++;
      }

      return count;
    }
    
    #endregion

    #region Internal Types

    /// <summary>
    /// Serializable so that the two public settings fields can be edited in the Unity inspector.
    /// </summary>
    [System.Serializable]
    public struct FactionSettings
    {
      public int Id;
      public Color Color;
      public HealthBar HealthBar;
    }

    /// <summary>
    /// The default value has null factions and serves as the not-found result.
    /// </summary>
    private struct RelationshipData
    {
      public IFaction Target;
      public IFaction Source;
      public EFactionRelationship Relationship;
    }

    #endregion
  }
}

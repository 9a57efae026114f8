/*
 * Integration test that registers a fresh user and, on success, runs four building scenarios in
 * order against the resolved BuildingSystem. The scenarios are build then upgrade, collect after a
 * production boost, instant creation and instant build finish. Dependencies come from the scene's
 * Zenject container. Fail both fails the test and sets _failed, which DoTest checks after every
 * scenario, and a sync error on the global bus fails the test at any point.
 */
using UnityEngine;
using Zenject;
using System.Collections;
using System;
using zaltanix;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.buildings;
using zaltanix.core.model.character;
using zaltanix.core.model.unit;

/// <summary>
/// The 60 second limit must cover registration, every polling loop and all the fixed waits of the
/// four scenarios.
/// </summary>
[IntegrationTest.DynamicTest ("TestBuilding")]
[IntegrationTest.Timeout (60)]
public class TestBuilding : MonoBehaviour {

    private BuildingSystem _buildingSystem;
    private IWarehouse<Building> _buildingWarehouse;
    private DiContainer _container;
    private bool _failed;
    private Zaltanix.Kernel.IMessageBusGlobalSubscriber _messageBus;

    IGameDynamicModel _gameDynamicModel;
    IGameStaticModel _gameStaticModel;
    IWarehouse<Character> _characterWarehouse;
    ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel> _characterFactory;


    void Start () 
    {
        SceneContext scene = FindObjectOfType<SceneContext>();
        _container = scene.Container;
        _failed = false;

        this.TestRegister();
    }



    /// <summary>
    /// The test subscribes to sync errors before calling the server, so a sync failure during
    /// registration also fails it.
    /// </summary>
    private void TestRegister()
    {
        _messageBus = _container.Resolve<Zaltanix.Kernel.IMessageBusGlobalSubscriber>();
        _messageBus.SubscribeToGlobalBus<SyncErrorEvent>(OnSyncError);

        CallUserRegister data = _container.Resolve<CallUserRegister>();
        // The device joins a fixed prefix, the current UTC time and a random 0 to 999. Two runs in
        // the same second therefore differ unless their random parts match.
        data.device = "EDITOR TEST DEVICE-"+DateTime.UtcNow+"-"+UnityEngine.Random.Range(0,1000);

        // Registration is asynchronous: the scenarios start only from the success callback, while
        // the error callback fails the test with a login message.
        data.Call(
            (CallBase callObject) => 
            {
                // Success
                this.StartCoroutine( this.DoTest() );
            },
            (CallBase callObject) => 
            {
                // Error
                IntegrationTest.Fail("Login error");
            }
        );
    }

    /// <summary>
    /// Calls IntegrationTest.Fail directly rather than Fail, so _failed is left unchanged.
    /// </summary>
    private void OnSyncError(Zaltanix.Messaging.IMessageBusEvent busEvent)
    {
        IntegrationTest.Fail("Sync error");
    }



    /// <summary>
    /// Resolves the systems once registration has succeeded, prepares the character warehouse and
    /// then BuildingSystem, and runs each scenario as a nested coroutine. After each one ends it
    /// checks _failed.
    /// </summary>
    IEnumerator DoTest () 
    {
        _buildingSystem = _container.Resolve<BuildingSystem>();
        _buildingWarehouse = _container.Resolve<IWarehouse<Building>>();

        _gameDynamicModel = _container.Resolve<IGameDynamicModel>("localplayer");
        _gameStaticModel = _container.Resolve<IGameStaticModel>();
        _characterWarehouse = _container.Resolve<IWarehouse<Character>>();
        _characterFactory = _container.Resolve<ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel>>();


        zaltanix.game.TaskInitWarehouses.InitCharacterWarehouse( _gameDynamicModel, _gameStaticModel, _characterWarehouse, _characterFactory );

        _buildingSystem.Init();

        yield return StartCoroutine(TestBuild ());
        if(_failed) yield break;

        yield return StartCoroutine(TestCollect ());
        if(_failed) yield break;

        yield return StartCoroutine(TestCreateInstantly ());
        if(_failed) yield break;

        yield return StartCoroutine(TestFinishBuildInstantly ());
        if(_failed) yield break;

        yield return new WaitForSeconds (1f);


        IntegrationTest.Pass ();
    }



    /// <summary>
    /// Creates a TOWER and polls until its construction completes, then finishes it. It then calls
    /// Build with the current level and expects IsBuilding true and Level 1 afterwards.
    /// </summary>
    IEnumerator TestBuild()
    {
        string templateId = "TOWER";
        string buildingId = _buildingSystem.GetNewBuildingId(templateId);
        int error = _buildingSystem.Create(buildingId, templateId, true);
        if (error != ErrorCodes.BuildingsNone)
        {
            Fail("TestBuild Create error: "+error);
            yield break;
        }

        yield return new WaitForSeconds (0.2f);

        Building building = _buildingWarehouse.Find(buildingId);
        // The warehouse entry must exist and carry the same id and template id that were passed to
        // Create.
        if( building == null || building.Id != buildingId || building.TemplateId != templateId)
        {
            Fail("TestBuild Invalid building");
            yield break;
        }

        // Each pass yields one frame, then calls UpdateTime. The loop ends once the building is
        // not under construction or the system reports completion, and only the test timeout
        // bounds it.
        while(building.IsBuilding && !_buildingSystem.CheckBuildCompletion(building.Id))
        {
            yield return null;

            _buildingSystem.UpdateTime();
        }

        error = _buildingSystem.FinishBuild(buildingId, true);
        if (error != ErrorCodes.BuildingsNone)
        {
            Fail("TestBuild Finish error: "+error);
            yield break;   
        }

        yield return new WaitForSeconds (0.2f);

        // The check reads IsBuilding and Level from the same building object fetched before the
        // build.
        error = _buildingSystem.Build(buildingId, building.Level, true);

        if (error != ErrorCodes.BuildingsNone || !building.IsBuilding || building.Level != 1)
        {
            Fail("TestBuild Build error: "+error+", isBuilding: "+building.IsBuilding+", level: "+building.Level);
            yield break;   
        }

        

        yield return new WaitForSeconds (0.2f);
    }


    /// <summary>
    /// Same create, poll and finish steps as TestBuild, using TEST_MINE. It then boosts production,
    /// waits one second and fails unless CollectResources returns more than zero.
    /// </summary>
    IEnumerator TestCollect()
    {
        string templateId = "TEST_MINE";
        string buildingId = _buildingSystem.GetNewBuildingId(templateId);
        int error = _buildingSystem.Create(buildingId, templateId, true);
        if (error != ErrorCodes.BuildingsNone)
        {
            Fail("TestCollect Create error: "+error);
            yield break;   
        }

        yield return new WaitForSeconds (0.2f);

        Building building = _buildingWarehouse.Find(buildingId);
        if( building == null || building.Id != buildingId || building.TemplateId != templateId)
        {
            Fail("TestCollect Invalid building");
            yield break;
        }

        while(building.IsBuilding && !_buildingSystem.CheckBuildCompletion(building.Id))
        {
            yield return null;

            _buildingSystem.UpdateTime();
        }

        error = _buildingSystem.FinishBuild(buildingId, true);
        if (error != ErrorCodes.BuildingsNone)
        {
            Fail("TestCollect Finish error: "+error);
            yield break;   
        }

        yield return new WaitForSeconds (0.2f);

        error = _buildingSystem.BoostProduction(buildingId);
        if (error != ErrorCodes.BuildingsNone)
        {
            Fail("TestCollect Finish error: "+error);
            yield break;   
        }

        yield return new WaitForSeconds (1f);


        int resourcesCollected = _buildingSystem.CollectResources(buildingId);
        if (resourcesCollected <= 0)
        {
            Fail("TestCollect resourcesCollected: "+resourcesCollected);
            yield break;   
        }
    }


    /// <summary>
    /// Uses CreateInstantly and has no polling loop, so here a stored building that still has
    /// IsBuilding true counts as a failure.
    /// </summary>
    IEnumerator TestCreateInstantly()
    {
        Debug.LogWarning("TestCreateInstantly");

        string templateId = "SAWMILL";
        string buildingId = _buildingSystem.GetNewBuildingId(templateId);
        int error = _buildingSystem.CreateInstantly(buildingId, templateId, true);
        if (error != ErrorCodes.BuildingsNone)
        {
            Fail("TestCreateInstantly Create error: "+error);
            yield break;   
        }

        yield return new WaitForSeconds (0.2f);

        Building building = _buildingWarehouse.Find(buildingId);
        if( building == null || building.Id != buildingId || building.TemplateId != templateId || building.IsBuilding)
        {
            Fail("TestCreateInstantly Invalid building");
            yield break;
        }
    }

    /// <summary>
    /// Creates a TEST_MINE normally, then skips polling and calls FinishBuildInstantly right after
    /// the lookup, requiring BuildingsNone.
    /// </summary>
    IEnumerator TestFinishBuildInstantly()
    {
        Debug.LogWarning("TestFinishBuildInstantly");

        string templateId = "TEST_MINE";
        string buildingId = _buildingSystem.GetNewBuildingId(templateId);
        int error = _buildingSystem.Create(buildingId, templateId, true);
        if (error != ErrorCodes.BuildingsNone)
        {
            Fail("TestFinishBuildInstantly Create error: "+error);
            yield break;   
        }

        yield return new WaitForSeconds (0.2f);

        Building building = _buildingWarehouse.Find(buildingId);
        if( building == null || building.Id != buildingId || building.TemplateId != templateId)
        {
            Fail("TestFinishBuildInstantly Invalid building");
            yield break;
        }

        error = _buildingSystem.FinishBuildInstantly(buildingId, true);
        if (error != ErrorCodes.BuildingsNone)
        {
            Fail("TestFinishBuildInstantly Finish error: "+error);
            yield break;   
        }
    }

    /// <summary>
    /// Reports the failure to the runner and records it, so DoTest stops before the later
    /// scenarios.
    /// </summary>
    private void Fail(string text)
    {
        IntegrationTest.Fail(text);
        _failed = true;
    }
}

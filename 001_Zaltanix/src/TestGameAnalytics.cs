/*
 * Integration test that resolves the GameAnalyticsProvider from the scene's container and sends
 * one business, one design, one error and one resource event. It asserts that SendEvent accepts
 * each of them. Start runs the whole check synchronously, so Pass is reached right after the four
 * asserts, within the two-second limit.
 */
using Zaltanix.Core.Analytics;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

/// <summary>
/// Makes several test for game analytics events system
/// </summary>
[IntegrationTest.DynamicTest("TestAnalyticsController")]
[IntegrationTest.Timeout(2)]
public class TestGameAnalytics : MonoBehaviour
{
	private GameAnalyticsProvider _analyticsProvider;


	private void Start()
	{
		this.DoTest();
	}


	/// <summary>
	/// Makes the test.
	/// </summary>
	public void DoTest()
	{
		SceneContext scene = FindObjectOfType<SceneContext>();

		DiContainer container = scene.Container;

		// Zenject's Resolve throws when no GameAnalyticsProvider is bound in the scene container.
		_analyticsProvider = container.Resolve< GameAnalyticsProvider >();

		// Send events
		{
			// Business
			IntegrationTest.Assert( 
				_analyticsProvider.SendEvent( new BusinessEvent( "test_item", "1234", 1.0f, "1", "Gems", "receipt_01" ) ),
				"Business event failed");

			// Design
			List< string > stepsList = new List<string>() { "CATEGORY_A", "CATEGORY_B" };

			// The design event gets a null second argument, a two-entry step list and 0 as its
			// value.
			IntegrationTest.Assert( 
				_analyticsProvider.SendEvent( new DesignEvent( "design_event", null, stepsList, 0.0f ) ),
				"Design event failed");

			// Error
			IntegrationTest.Assert( 
				_analyticsProvider.SendEvent( new ErrorEvent( "info_event", ErrorEvent.ESeverity.INFO, "Info message" ) ),
				"Error event failed");

			// Resource
			IntegrationTest.Assert( 
				_analyticsProvider.SendEvent( new ResourceEvent( ResourceEvent.EType.Source, "pack", "gems_pack_01", 10, "gems" ) ),
				"Resource event failed");
		}

		IntegrationTest.Pass();
	}

}

using Zenject;

namespace Zaltanix.Assets.Tests.Analytics
{
	using global::Zaltanix.Core.Analytics;
	using UnityEngine;

	/// <summary>
	/// Makes several test for game analytics events system
	/// </summary>
	[IntegrationTest.DynamicTest("TestAnalyticsController")]
	[IntegrationTest.Timeout(2)]
	public class TestAppsFlyer : MonoBehaviour
	{
		/// <summary>
		/// Resolved from the scene container, so the scene needs a SceneContext that binds this
		/// provider.
		/// </summary>
		private AppsFlyerAnalyticsProvider _analyticsProvider;


		private void Start()
		{
			// The test runs once, on the first frame this object is active.
			this.DoTest();
		}


		/// <summary>
		/// Makes the test.
		/// </summary>
		private void DoTest()
		{
			SceneContext scene = FindObjectOfType<SceneContext>();

			DiContainer container = scene.Container;

			_analyticsProvider = container.Resolve< AppsFlyerAnalyticsProvider >();
			_analyticsProvider.Initialize();

			// The test passes as long as resolving and initializing the provider do not throw
			// within the 2-second timeout.
			IntegrationTest.Pass();
		}
	}
}

/*
 * Builds the TestAnalyticsController scene in code: a Zenject SceneContext running
 * DIAnalyticsInstaller plus the three analytics test components. It loads the scene and checks the
 * results those components add to IntegrationTest.Results. The results are cleared first so that
 * only this run's entries are compared.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zaltanix.Assets.Tests.Analytics;
using Zaltanix.Game.Installers;
using Zaltanix.Tests.Analytics;
using Zenject;

namespace Zaltanix.Tests.Platform
{
    [Collection("Engine")]
    public class AnalyticsTests
    {
        [Fact]
        public void TheAnalyticsTestSceneReportsPassForResourceNamesEventsAndAppsFlyer()
        {
            Engine.Reset();
            IntegrationTest.Results.Clear();
            Engine.RegisterScene("TestAnalyticsController", () =>
            {
                var context = Engine.CreateSceneObject<SceneContext>();
                context.Installers = new MonoInstaller[] { Engine.CreateSceneObject<DIAnalyticsInstaller>() };
                Engine.CreateSceneObject<TestGameAnalyticsResourceNames>();
                Engine.CreateSceneObject<TestGameAnalytics>();
                Engine.CreateSceneObject<TestAppsFlyer>();
            });
            SceneManager.LoadScene("TestAnalyticsController");

            // Two frames give the test components time to start and report.
            Engine.Run(2);

            // Each entry becomes Test:Passed followed by its message, so any message text makes
            // the string differ; sorting removes the order in which the tests reported.
            Assert.Equal(
                new[] { "TestAppsFlyer:True", "TestGameAnalytics:True", "TestGameAnalyticsResourceNames:True" },
                IntegrationTest.Results.Select(r => r.Test + ":" + r.Passed + r.Message).OrderBy(s => s));
        }
    }
}

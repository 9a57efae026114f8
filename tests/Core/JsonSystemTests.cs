/*
 * Runs the TestSerializeJson integration test in a scene whose context binds IJsonSystem to
 * JsonSystem, and checks that it recorded the only result and passed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using zaltanix.json;
using Zenject;

[Collection("Engine")]
public class JsonSystemTests
{
    [Fact]
    public void TheFirstCommitsTestSerializeJsonPasses()
    {
        Engine.Reset();
        // Results is static, so it is cleared first; otherwise Single would also see earlier runs.
        IntegrationTest.Results.Clear();
        SceneContext context = null;
        Engine.RegisterScene("TestJson", () =>
        {
            context = Engine.CreateSceneObject<SceneContext>();
            Engine.CreateSceneObject<TestSerializeJson>();
        });

        SceneManager.LoadScene("TestJson");
        context.Container.Bind<IJsonSystem>().To<JsonSystem>().AsSingle();
        Engine.Step();

        var result = IntegrationTest.Results.Single();
        Assert.Equal("TestSerializeJson", result.Test);
        Assert.True(result.Passed);
    }
}

/*
 * Builds a "TestMVC" scene with an animal controller, a cat controller, a by-type controller
 * routing "Cat" models to the cat controller, and a Zenject installer, then runs
 * TestPooledController twice. After the first run it gathers the active views that hold a model
 * and checks their texts. After the second run the number of view objects must be unchanged, so
 * the pooled views are reused rather than created again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zaltanix.Frameworks.MVC;
using Zaltanix.Test.MVC;
using Zenject;

[Collection("Engine")]
public class PooledControllerTests
{
    [Fact]
    public void TestPooledControllerShowsInjectedViewsAndReusesThemOnTheNextRun()
    {
        Engine.Reset();
        TestPooledController test = null;
        AnimalsController cats = null;
        Engine.RegisterScene("TestMVC", () =>
        {
            Engine.CreateSceneObject<LaserController>("LaserController");
            Engine.CreateSceneObject<AnimalsController>("AnimalsController").prefab = Engine.CreateSceneObject<AnimalView>("AnimalView");
            cats = Engine.CreateSceneObject<AnimalsController>("CatsController");
            cats.prefab = Engine.CreateSceneObject<CatView>("CatView");
            var byType = Engine.CreateSceneObject<PooledByTypeController>("ByType");
            byType.controllers = new[] { new PooledByTypeController.ControllerByType { type = "Cat", controller = cats } };
            var installer = Engine.CreateSceneObject<DIAnimalsInstaller>("Installer");
            Engine.CreateSceneObject<SceneContext>("SceneContext").Installers = new MonoInstaller[] { installer };
            test = Engine.CreateSceneObject<TestPooledController>("Test");
            test.ByTypeControllers = new[] { byType };
            test.AnimalAmount = 2;
            test.CatAmount = 1;
        });
        SceneManager.LoadScene("TestMVC");
        Engine.Step();

        test.DoTest();
        var shown = Object.FindObjectsOfType<AnimalView>().Where(v => v.gameObject.activeInHierarchy && v.Model != null).ToArray();
        int views = Object.FindObjectsOfType<AnimalView>().Length;
        test.DoTest();

        // AnimalAmount 2 plus CatAmount 1 gives the three shown views.
        Assert.Equal(3, shown.Length);
        // Each label is a sound followed by a bracketed pair of single digits, such as
        // "Miau![1...3]".
        Assert.All(shown, v => Assert.Matches(@"^(~~|Miau!)\[\d\.\.\.\d\]$", v.Text.text));
        Assert.Equal("Purr", shown.OfType<CatView>().Single().ExtraText.text);
        Assert.Equal(views, Object.FindObjectsOfType<AnimalView>().Length);
    }
}

/*
 * Test MVC model and views. Each Animal owns a randomly colored Laser. AnimalView shows the
 * animal's Talk text plus an injected string and borrows a pooled LaserView for the laser,
 * returning it on Clean. CatView adds a purr line for Cat models.
 */
using Zaltanix.Frameworks.MVC;
using UnityEngine;
using Zenject;

namespace Zaltanix.Test.MVC {
    // Model
    public class Animal : IModel {
        public string Id { get; set; }
        public Laser Laser;

        /// <summary>
        /// Each animal gets its own Laser, so every shown animal takes its own LaserView.
        /// </summary>
        public Animal() {
            Laser = new Laser();
        }

        public virtual string Talk() {
            return "~~";
        }
    }

    public class AnimalView : View<Animal> {
        public UnityEngine.SpriteRenderer Renderer;
        public UnityEngine.TextMesh Text;
        [Inject]
        public LaserController LaserController;
        [Inject] private TestMvcInjectedSystem _testMvcInjectedSystem;
        
        public LaserView LaserView;

        protected override void Show(Animal model)
        {
            Text.text = model.Talk() + _testMvcInjectedSystem.GenerateString();
            // Kept so Clean can hand this view back to the laser controller.
            LaserView = LaserController.Show(model.Laser);
        }

        public override void Clean()
        {
            base.Clean();
            LaserController.FreeView(LaserView);
        }
    }

    public class CatView : AnimalView
    {
        public UnityEngine.TextMesh ExtraText;
        [Inject]
        public PurrController PurrController;

        protected override void Show(Animal model)
        {
            base.Show(model);

            // Only Cat models get the purr text; for other models ExtraText is left as it was.
            if (model is Cat cat)
            {
                ExtraText.text = PurrController.GeneratePurr();
            }
        }
    }
}

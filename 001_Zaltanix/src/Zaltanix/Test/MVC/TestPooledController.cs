/*
 * Test driver for pooled MVC controllers. Start initializes every assigned controller. DoTest
 * frees any earlier views, then lays out plain animals through AnimalsController and cats, dogs
 * and monkeys through the by-type Controller, placing each view and its laser view on a grid.
 * FreeAllViews frees views in the animal, by-type and laser controllers. DoTest depends on Start
 * having created the animal list.
 */
using System.Collections.Generic;
using Zaltanix.Frameworks.MVC;
using UnityEngine;
using Zenject;

namespace Zaltanix.Test.MVC {
    public class TestPooledController : MonoBehaviour
    {
        public PooledByTypeController Controller;
        public AnimalsController AnimalsController;
        public LaserController LaserController;
        public string Message = "Extra!";
        public GenericPooledController[] GenericControllers;
        public PooledByTypeController[] ByTypeControllers;
        public int AnimalAmount;
        public int CatAmount;
        public int DogAmount;
        public int MonkeyAmount;

        /// <summary>
        /// Models shown in the current run. The list is null until Start runs and is cleared at the
        /// start of each DoTest.
        /// </summary>
        private List<Animal> _animals;

        void Start()
        {
            _animals = new List<Animal>();
            LaserController.Initialize();

            AnimalsController.Initialize();

            foreach (var generic in GenericControllers) {
                generic.Initialize();
            }

            foreach (var type in ByTypeControllers) {
                type.Initialize();
            }
        }

        public void DoTest()
        {
            FreeAllViews();
            _animals.Clear();

            // Test: create all views
            for (var i = 0; i < AnimalAmount; i++) {
                var animal = new Animal();
                _animals.Add(animal);
                var animalView = AnimalsController.Show(animal);
                // Views in a row sit 2 units apart along x, and each laser view is moved to the
                // same spot as its animal view.
                var position = transform.position + (Vector3.right * 2 * i);
                animalView.GameObject.transform.position = position;
                animalView.LaserView.transform.position = position;
            }

            for (var i = 0; i < CatAmount; i++) {
                var cat = new Cat();
                _animals.Add(cat);
                // Shown through the by-type controller with a string key rather than through
                // AnimalsController. The returned view is checked for AnimalView below before its
                // LaserView is touched.
                var animalView = Controller.Show("Cat", cat);
                // Rows are offset on y: plain animals at 0, cats at +2, dogs at +4 and monkeys at
                // -2. For example, the third dog (i = 2) sits at position + (4, 4, 0).
                var position = transform.position + (Vector3.right * 2 * i) + (Vector3.up * 2);
                animalView.GameObject.transform.position = position;
                if (animalView is AnimalView animalViewTyped) {
                    animalViewTyped.LaserView.transform.position = position;
                }
            }

            for (var i = 0; i < DogAmount; i++) {
                var dog = new Dog();
                _animals.Add(dog);
                var animalView = Controller.Show("Dog", dog);
                var position = transform.position + (Vector3.right * 2 * i) + (Vector3.up * 4);
                animalView.GameObject.transform.position = position;
                if (animalView is AnimalView animalViewTyped) {
                    animalViewTyped.LaserView.transform.position = position;
                }
            }

            for (var i = 0; i < MonkeyAmount; i++) {
                var monkey = new Monkey();
                _animals.Add(monkey);
                var animalView = Controller.Show("Monkey", monkey);
                var position = transform.position + (Vector3.right * 2 * i) + (Vector3.up * -2);
                animalView.GameObject.transform.position = position;
                if (animalView is AnimalView animalViewTyped) {
                    animalViewTyped.LaserView.transform.position = position;
                }
            }
        }

        /// <summary>
        /// Frees views in all three controllers this component shows through: AnimalsController,
        /// the by-type Controller and LaserController.
        /// </summary>
        public void FreeAllViews()
        {
            AnimalsController.FreeAll();
            Controller.FreeAll();
            LaserController.FreeAll();
        }
    }
}

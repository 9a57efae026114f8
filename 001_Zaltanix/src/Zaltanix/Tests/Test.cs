/*
 * Base for the integration tests. Start injects the scene's Zenject container into the component,
 * then runs SetupData, DoTest and CleanData in that order, all in one frame. Callbacks that DoTest
 * starts can therefore finish after CleanData.
 */
using UnityEngine;
using Zenject;

namespace Zaltanix.Tests
{
    public class Test : MonoBehaviour
    {
        private void Setup() {
            // Requires a SceneContext in the scene. Without one, the lookup yields null and
            // reading Container throws.
            var context = FindObjectOfType<SceneContext>();
            var container = context.Container;
            container.Inject(this);
            SetupData();
        }

        private void Clean() {
            CleanData();
        }

        /// <summary>
        /// An override that skips base.Start loses injection and the whole sequence.
        /// </summary>
        protected virtual void Start() {
            Setup();
            DoTest();
            Clean();
        }

        protected virtual void SetupData() {
        }

        protected virtual void DoTest() {
        }

        protected virtual void CleanData() {
        }
    }
}

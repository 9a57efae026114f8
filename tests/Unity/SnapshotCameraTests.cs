/*
 * Checks SnapshotCamera. On Awake it makes a render texture of the screen size divided by
 * resolutionDownsampling and gives it to its Camera. The camera stays disabled until TakeSnapshot
 * turns it on for exposureTime seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zaltanix.Core.Utils;

namespace Zaltanix.Tests.Unity
{
    [Collection("Engine")]
    public class SnapshotCameraTests
    {
        [Fact]
        public void SizesItsTextureOnAwakeThenRendersForTheExposureTimeOnly()
        {
            Engine.Reset();
            SnapshotCamera snapshot = null;
            Engine.RegisterScene("Snapshot", () =>
            {
                snapshot = Engine.CreateSceneObject<SnapshotCamera>();
                snapshot.resolutionDownsampling = 2;
                snapshot.exposureTime = 0.1f;
            });
            SceneManager.LoadScene("Snapshot");
            // Loading the scene runs Awake at once, so the texture exists before any frame is
            // stepped.
            var camera = snapshot.GetComponent<Camera>();

            // With downsampling 2, each side of the texture is half the screen's, using integer
            // division.
            Assert.Equal(Screen.width / 2, snapshot.targetTexture.width);
            Assert.Equal(Screen.height / 2, snapshot.targetTexture.height);
            Assert.Same(snapshot.targetTexture, camera.targetTexture);
            Assert.False(camera.enabled);

            snapshot.TakeSnapshot();
            // After three frames the camera is still rendering; two more pass the 0.1 s exposure
            // and it is off again.
            Engine.Run(3);
            Assert.True(camera.enabled);
            Engine.Run(2);
            Assert.False(camera.enabled);
        }
    }
}

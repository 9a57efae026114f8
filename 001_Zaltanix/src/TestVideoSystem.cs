/*
 * Button handlers that forward to the injected VideoAdSystem: preload with a null argument, and
 * show with "TEST" and a null second argument.
 */
using zaltanix.video;
using Zenject;
using UnityEngine;

public class TestVideoSystem : MonoBehaviour
{
    [Inject]
	private VideoAdSystem _videoAdSystem;

    public void OnPreloadVideoButtonClick()
    {
        _videoAdSystem.PreloadVideo(null);
    }

    public void OnShowVideoButtonClick()
    {
        _videoAdSystem.ShowVideo("TEST", null);
    }
}

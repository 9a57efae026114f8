/*
 * Keyboard test for AudioSystem: each frame it checks the keys a, b and m. Key a plays a random
 * numbered interface sound, key b a high-priority numbered sound, and key m a clip by name.
 */
using Zaltanix.Core.Game.Audio;
using UnityEngine;
public class TestAudioSystem : MonoBehaviour {

    /// <summary>
    /// Must be set before any of the three keys is pressed, since Update calls Play on it without a
    /// check.
    /// </summary>
    public  AudioSystem audioSystem;


    private void Update()
    {

      if (Input.GetKeyDown("a"))
      {
          /* this will pick a random number from 1 to 5 */
          int rand = UnityEngine.Random.Range(1, 6);
          string audioName = "interface" + rand;

          audioSystem.Play(audioName);

          Debug.Log("Playing low priority sound " + audioName);
      }

      if (Input.GetKeyDown("b"))
      {
          /* this will pick a random number from 2 to 4 */
          int rand = UnityEngine.Random.Range(2, 5);
          string audioName = "sword-unsheathe" + rand;

          audioSystem.Play(audioName, AudioSystem.EPriority.HIGH);

          Debug.Log("Playing high priority sound " + audioName);
      }

      if (Input.GetKeyDown("m"))
      {
          string audioName = "TestMusic";

          // Unlike key b, no priority is given, so this uses the same Play overload as key a.
          audioSystem.Play(audioName);
      }
    }
}

using UnityEngine.SceneManagement;

namespace zaltanix.taskmanager
{
  /// <summary>
  /// Unloads the scene named by sceneName, then completes.
  /// </summary>
  public class TaskUnloadScene : Task
  {
      public string sceneName;

      protected override void DoStart()
      {
          SceneManager.UnloadScene(sceneName);
          Complete();
      }
  }
}

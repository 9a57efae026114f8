using System;

namespace zaltanix.kernel
{
  [Serializable]
  public class KernelSettings
  {
      public SceneModel[] scenes;

      /// <summary>
      /// When set, the kernel starts the tasks of each scene it is in.
      /// </summary>
      public bool autoStartTasks = true;

      public SceneModel GetSceneById(int id)
      {
          foreach (SceneModel scene in scenes)
          {
              if (scene.id == id) return scene;
          }

          return null;
      }
  }
}

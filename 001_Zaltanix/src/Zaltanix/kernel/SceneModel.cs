using System;

namespace zaltanix.kernel
{
  /// <summary>
  /// A scene the kernel can enter: its id in the game and its name in the build.
  /// </summary>
  [Serializable]
  public class SceneModel
  {
      public int id;
      public string name;
  }
}

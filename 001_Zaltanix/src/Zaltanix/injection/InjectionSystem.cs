using Zenject;

namespace zaltanix.injection
{
  /// <summary>
  /// Gives code that Zenject does not build (PlayMaker actions, static helpers) the container of
  /// the current scene.
  /// </summary>
  public static class InjectionSystem
  {
      public static DiContainer Zenject { get; private set; }

      public static void UpdateContext(SceneContext context)
      {
          Zenject = context.Container;
      }
  }
}

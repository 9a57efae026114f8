namespace zaltanix.kernel
{
  /// <summary>
  /// Kernel that tests add from code, giving it its settings after AddComponent.
  /// </summary>
  public class KernelHack : Kernel
  {
  }
}

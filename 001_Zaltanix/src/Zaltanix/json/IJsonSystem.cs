/*
 * Turns any object into a JSON string for the caller.
 */
namespace zaltanix.json
{
  public interface IJsonSystem
  {
      string SerializeObject(object value);
  }
}

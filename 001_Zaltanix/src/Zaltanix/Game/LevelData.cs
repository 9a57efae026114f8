/*
 * Plain MVC model holding a text string and a settable Id.
 */
using Zaltanix.Frameworks.MVC;

namespace zaltanix.game
{
  public class LevelData : IModel
  {
    public string text;

    public string Id { get; set; }
  }
}

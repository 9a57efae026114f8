/*
 * A model that views show, identified by a string Id.
 */
namespace Zaltanix.Frameworks.MVC
{
    public interface IModel
    {
        string Id { get; }
    }
}

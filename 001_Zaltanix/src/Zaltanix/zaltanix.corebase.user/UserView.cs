using Zaltanix.Frameworks.MVC;

namespace zaltanix.corebase.user
{
    /// <summary>
    /// Holds the user model its controller shows; the game's widgets read it through the controller.
    /// </summary>
    public class UserView : View<UserModel>
    {
        protected override void Show(UserModel model)
        {
        }
    }
}

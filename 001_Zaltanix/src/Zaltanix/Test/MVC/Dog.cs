/*
 * Animal subtype overriding Talk with a fixed string.
 */
namespace Zaltanix.Test.MVC {
    public class Dog : Animal {
        public override string Talk() {
            return "Guau!";
        }
    }
}

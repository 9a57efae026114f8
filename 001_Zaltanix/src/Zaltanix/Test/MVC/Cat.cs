/*
 * Animal subtype whose Talk returns its own fixed text.
 */
namespace Zaltanix.Test.MVC {
    public class Cat : Animal {
        public override string Talk() {
            return "Miau!";
        }
    }
}

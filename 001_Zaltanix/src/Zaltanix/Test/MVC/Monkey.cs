/*
 * Animal subtype whose Talk override returns a fixed string.
 */
namespace Zaltanix.Test.MVC {
    public class Monkey : Animal {
        public override string Talk() {
            return "Ihn!";
        }
    }
}

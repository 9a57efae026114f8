// A namespace TestAssertions imports that holds none of the types it uses.
namespace Zaltanix.Frameworks.Analytics.Systems { }

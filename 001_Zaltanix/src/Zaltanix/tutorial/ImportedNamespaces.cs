// Namespaces the tutorial actions import that hold none of the types they use.
namespace zaltanix.tutorial.playmakeractions { }
namespace zaltanix.input.actions.touch { }
namespace ZaltanixAddons { }

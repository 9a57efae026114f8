// Namespaces the calls import that hold none of the types they use.
namespace zaltanix.corebase.time { }
namespace Zaltanix.ZombieWar.Utils { }
namespace zaltanix.coreserver.emitter { }
namespace zaltanix.coreserver.content { }
namespace zaltanix.coreserver.definition.models { }

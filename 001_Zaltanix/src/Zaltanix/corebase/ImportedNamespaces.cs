// Namespaces the data layer's files import that hold none of the types they use.
namespace zaltanix.core.json { }
namespace zaltanix.core.model.crafting { }
namespace zaltanix.server.model { }
namespace zaltanix.inapp { }
namespace Zaltanix.ZombiesWar.Systems { }

// Namespaces the data layer's files import that hold none of the types they use.
namespace zaltanix.core.json { }
namespace zaltanix.core.model.crafting { }
namespace zaltanix.server.model { }
namespace zaltanix.inapp { }
namespace Zaltanix.ZombiesWar.Systems { }
namespace Zaltanix.ZombiesWar.Base { }
namespace Zaltanix.ZombiesWar.Calls { }
namespace Zaltanix.ZombiesWar.Content.Analytics { }
namespace NotificationsCenter.Data { }
namespace zaltanix.corebase.encounters { }
namespace zaltanix.corebaseserver.user.content { }

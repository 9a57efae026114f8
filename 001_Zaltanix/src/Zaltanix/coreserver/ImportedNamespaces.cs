// Namespaces the game's files import from the server side that hold none of the types they use.
namespace zaltanix.corebase.time { }
namespace zaltanix.coreserver.emitter { }
namespace zaltanix.coreserver.content { }
namespace zaltanix.coreserver.definition.models { }

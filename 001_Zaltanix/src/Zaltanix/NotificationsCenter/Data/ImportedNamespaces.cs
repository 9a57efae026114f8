// A namespace ZombiesWarUserModel imports that holds none of the types it uses.
namespace NotificationsCenter.Data { }

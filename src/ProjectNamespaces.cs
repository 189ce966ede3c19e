// The project's own namespaces whose usings remain in src; no type of theirs is used, so they are
// declared empty for those usings to resolve.
namespace _1_Core.ActionEvents.MessageData { }
namespace DesignPattern.EventManager { }
namespace ShadowState.Utils { }
namespace Sybevik.SystemDesign.EntitySystem { }

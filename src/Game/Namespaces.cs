// Namespaces that AMenu and SuperspeedIndicator import and that hold none of this project's types.
namespace Game.Data.Xml { }
namespace Game.Entities { }
namespace Game.Level { }
namespace Game.Materials { }
namespace Game.Models.Ragdoll { }
namespace Game.Physics { }
namespace Game.UI.Entities { }
namespace Game.Character.Vehicle { }
namespace Game.Character.Player { }
namespace Game.MyType { }

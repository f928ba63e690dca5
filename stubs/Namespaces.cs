// Stand-in for the game framework's namespaces (FFramework, FLib, AppDto) and the project's
// ResConfig namespace: several files import them without calling anything in them, and an empty
// declaration is enough for those usings inside this one compilation.
namespace FFramework { }
namespace FFramework.Utl { }
namespace FFramework.Core { }
namespace FFramework.Tools { }
namespace FLib { }
namespace AppDto { }
namespace BattleSystem.ResConfig { }

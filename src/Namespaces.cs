// Namespaces the files import that hold nothing they use; an empty declaration only counts in the project that imports it.
namespace Zaltanix.IdleMarket.Core { }
namespace Zaltanix.IdleMarket.Core.Model { }
namespace Zaltanix.IdleMarket.I18N { }
namespace Zaltanix.IdleMarket.Sales.Commands { }
namespace Zaltanix.IdleMarket.Shop.Buildable { }
namespace Zaltanix.Core.Game.Base.Common { }
namespace Zaltanix.Core.Game.Base.Commands { }
namespace Zaltanix.Core.Game.Base.Model.Requirements { }
namespace Zaltanix.Core.Game.Base.Model.Rewards { }
namespace Zaltanix.Commons.Extensions { }
namespace Code.Library.Core.Game { }
namespace zaltanix.coreserver.calls.gamedata { }
namespace UnityEngine.EventSystems { }
namespace UnityEngine.AI { }
namespace UnityEngine.TextCore { }
namespace Facebook.Unity { }
namespace ConditionalExpression { }

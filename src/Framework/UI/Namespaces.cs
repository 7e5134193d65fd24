// Namespaces (UI, quests, achievements) that usings of the module name but from which nothing is used.
namespace ElleLia.Core.UI.Layout.Data { }
namespace ElleLia.Core.UI.Primitives.Data { }
namespace ElleLia.Core.Quests.Data { }
namespace ElleLia.VF.UI.Buttons { }
namespace ElleLia.VF.UI.Data { }
namespace ElleLia.VF.UI.Definition { }
namespace ElleLia.VF.UI.Logic { }
namespace ElleLia.VF.Inventory.UI { }
namespace ElleLia.VF.Quests { }
namespace ElleLia.VF.Quests.Logic { }
namespace ElleLia.VF.Achievement.Logic { }

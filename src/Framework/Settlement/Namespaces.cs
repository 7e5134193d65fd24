// Namespaces that usings of the module name but from which nothing is used.
namespace ElleLia.VF.Settlement.UI.Data { }
namespace ElleLia.VF.Settlement.Presentation { }
namespace ElleLia.VF.Features.Interaction.Data { }
namespace ElleLia.Features.Interaction.Data.Elements { }

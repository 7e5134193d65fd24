// Namespaces that usings of the module name but from which nothing is used.
namespace ElleLia.Core.Architecture.Logic.Containers { }
namespace ElleLia.Core.Log { }
namespace ElleLia.Core.Input.Data { }
namespace ElleLia.Core.SceneFlow.Data { }
namespace ElleLia.Core.Events.Data { }
namespace ElleLia.Core.Utils { }
namespace ElleLia.Core.Detection.Data { }
namespace ElleLia.Core.Structure.Helpers { }
namespace ElleLia.Services.Logic { }
namespace ElleLia.VF.ApiModels { }
namespace ElleLia.VF.AudioManagement.Presentation { }
namespace ElleLia.VF.Save.Data { }
namespace ElleLia.VF.Movement.Data { }

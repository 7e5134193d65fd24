// Namespaces that usings of the module name but from which nothing is used.
namespace ElleLia.VF.Items.Inventory.Data { }
namespace ElleLia.VF.Items.Logic { }

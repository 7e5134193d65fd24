// Namespaces named by usings of the first commit from which nothing is used.
namespace ElleLia.VF.Items.Inventory.Data { }
namespace ElleLia.VF.Items.Logic { }

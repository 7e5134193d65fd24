/*
 * Sort orders for workbench lists, implicitly numbered 0 (Name) to 3 (Default).
 */
namespace ElleLia.VF.Production
{
    public enum WorkbenchSortingType
    {
        Name,
        Weight,
        Value,
        Default
    }
}

/*
 * Sort orders for tool assembly lists, numbered implicitly from 0 (Name) to 4 (Default).
 */
namespace ElleLia.VF.Production
{
    public enum ToolAssemblySortingType
    {
        Name,
        Type,
        Weight,
        Value,
        Default
    }
}

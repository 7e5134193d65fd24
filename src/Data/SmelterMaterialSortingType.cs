/*
 * Sort orders for a smelter material list, with explicit values 0 to 3.
 */
namespace ElleLia.VF.Production.Data
{
    public enum SmelterMaterialSortingType
    {
        Name = 0,
        Cost = 1,
        Time = 2,
        Default = 3
    }
}

/*
 * Flags for workbench kinds, one bit each from 1 (Undefined) to 512 (RunesCrafting), so several
 * kinds combine in one value and zero matches none.
 */
using System;

namespace ElleLia.VF.Production
{
    [Flags]
    public enum WorkbenchType
    {
        Undefined        = 1 << 0,
        Workbench        = 1 << 1,
        SpinningWheel    = 1 << 2,
        Loom             = 1 << 3,
        Quern            = 1 << 4,
        Oven             = 1 << 5,
        OilPress         = 1 << 6,
        TailoringTable   = 1 << 7,
        FortifyingStation = 1 << 8,
        RunesCrafting    = 1 << 9
    }
}

/*
 * Flags for assembly kinds; Undefined is 1, so a zero value matches no named member.
 */
using System;

namespace ElleLia.VF.Production
{
    [Flags]
    public enum ToolAssemblyType
    {
        Undefined             = 1 << 0,
        ToolAssembly          = 1 << 1,
        ArmorAssembly         = 1 << 2
    }
}

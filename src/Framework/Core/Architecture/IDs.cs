/*
 * Two ID value types that are compared and hashed by their numeric value alone and printed as
 * hexadecimal. UlongID packs two 32-bit halves, so an item ID carries the ID of its scheme.
 */
using System;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>ID of a database element (a scheme, a definition, ...).</summary>
    [Serializable]
    public struct UintID : IEquatable<UintID>
    {
        public uint Value;

        public UintID(uint p_value)
        {
            Value = p_value;
        }

        /// <summary>
        /// Uppercase hex without padding: 3054 gives BEE.
        /// </summary>
        public string ToHex() => Value.ToString("X");

        /// <summary>
        /// Lets a plain uint be passed wherever a UintID is expected.
        /// </summary>
        public static implicit operator UintID(uint p_value) => new UintID(p_value);

        public bool Equals(UintID p_other) => Value == p_other.Value;
        public override bool Equals(object p_obj) => p_obj is UintID other && Equals(other);
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => ToHex();

        public static bool operator ==(UintID p_a, UintID p_b) => p_a.Value == p_b.Value;
        public static bool operator !=(UintID p_a, UintID p_b) => p_a.Value != p_b.Value;
    }

    /// <summary>ID of an item: the scheme's ID in the upper half (Uint1), an instance number in the lower (Uint2, 0 for new items).</summary>
    [Serializable]
    public struct UlongID : IEquatable<UlongID>
    {
        public ulong Value;

        /// <summary>
        /// The high 32 bits.
        /// </summary>
        public uint Uint1 => (uint)(Value >> 32);
        public uint Uint2 => (uint)Value;

        public UlongID(ulong p_value)
        {
            Value = p_value;
        }

        public UlongID(uint p_uint1) : this(p_uint1, 0u)
        {
        }

        public UlongID(uint p_uint1, uint p_uint2)
        {
            // Example: (0x2A, 5) gives 0x0000002A00000005, whose Uint1 is 0x2A and Uint2 is 5.
            Value = ((ulong)p_uint1 << 32) | p_uint2;
        }

        /// <summary>
        /// Drops the instance number and keeps only the scheme's ID.
        /// </summary>
        public UintID GetUintID() => new UintID(Uint1);

        public string ToHex() => Value.ToString("X");

        public bool Equals(UlongID p_other) => Value == p_other.Value;
        public override bool Equals(object p_obj) => p_obj is UlongID other && Equals(other);
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => ToHex();

        public static bool operator ==(UlongID p_a, UlongID p_b) => p_a.Value == p_b.Value;
        public static bool operator !=(UlongID p_a, UlongID p_b) => p_a.Value != p_b.Value;
    }
}

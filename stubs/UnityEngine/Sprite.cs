// Stand-in for UnityEngine's Sprite (the engine is not rebuilt): an asset reference with a name.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }
}

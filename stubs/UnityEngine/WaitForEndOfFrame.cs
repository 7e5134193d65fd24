// Stand-in for UnityEngine's WaitForEndOfFrame (the engine is not rebuilt): a marker yielded by coroutines.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}

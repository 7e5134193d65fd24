// Stand-in for UnityEngine.Assertions (the engine is not rebuilt): the modules import the namespace but call nothing of it.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}

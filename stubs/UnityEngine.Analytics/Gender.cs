// Stand-in for UnityEngine.Analytics' Gender (the engine is not rebuilt).
namespace UnityEngine.Analytics
{
    public enum Gender
    {
        Male,
        Female,
        Unknown
    }
}

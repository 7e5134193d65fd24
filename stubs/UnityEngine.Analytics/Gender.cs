// Stand-in for UnityEngine.Analytics' Gender (the engine is not rebuilt).
namespace UnityEngine.Analytics
{
    // Unity's values: Male (0) is not used here, and a default Gender is still not Female.
    public enum Gender
    {
        Female = 1,
        Unknown = 2
    }
}

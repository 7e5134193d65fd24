// Stand-in for Unity Localization's Smart Format extensions namespace (the package is not rebuilt): only imported by the module, no member is called.
namespace UnityEngine.Localization.SmartFormat.Extensions
{
    public class PersistentVariablesSource
    {
    }
}

// Stand-in for Zenject's ModestTree helpers (the package is not rebuilt): the modules import the namespace but call nothing of it.
namespace ModestTree
{
    public static class MiscExtensions
    {
    }
}

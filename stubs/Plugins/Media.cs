// Stand-in for Plugin.Media (Xam.Plugin.Media): the app only names its namespaces (using directives),
// so each holds one empty type for the namespace to exist.
namespace Plugin.Media
{
    public static class CrossMedia
    {
    }
}

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
    }
}

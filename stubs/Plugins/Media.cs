// Stand-in for Plugin.Media (Xam.Plugin.Media): the app only names its namespaces Plugin.Media and
// Plugin.Media.Abstractions (using directives, no member), so one empty type makes both exist.
namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
    }
}

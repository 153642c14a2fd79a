/*
 * Two empty static Marker classes, one in SceneLoader.From and one in SceneLoader.To.
 */
namespace SceneLoader.From
{
    static class Marker { }
}

namespace SceneLoader.To
{
    static class Marker { }
}

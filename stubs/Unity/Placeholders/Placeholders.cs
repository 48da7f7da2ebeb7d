// Stand-in for namespaces the first commit imports but never calls into (UI, _2DGameKit from outside kits, UnityEngine.Pool from Unity): one empty type each so the using lines compile.
namespace UI
{
    public static class Placeholder { }
}

namespace _2DGameKit
{
    public static class Placeholder { }
}

namespace UnityEngine.Pool
{
    public static class Placeholder { }
}

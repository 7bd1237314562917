// Stand-ins for libraries the scripts only name: the story runtime (Ink.Runtime) and TinyRget appear
// in using directives alone; SplineMesh.ListChangedEventArgs is only named by a delegate.
namespace Ink.Runtime
{
    // A namespace exists for a using directive only while it holds a type.
    internal static class Namespace
    {
    }
}

namespace TinyRget
{
    internal static class Namespace
    {
    }
}

namespace SplineMesh
{
    public class ListChangedEventArgs<T> : System.EventArgs
    {
    }
}

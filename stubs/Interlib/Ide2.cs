// Stands in for: Ide2, a vendor namespace that two files of the program import but use nothing
// from. A namespace exists in a compiled library only through a type in it, so it holds one
// empty internal class; that lets those using directives resolve.

namespace Ide2
{
    internal static class NamespaceMarker
    {
    }
}

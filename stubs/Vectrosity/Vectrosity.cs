// Stand-in for the Vectrosity line-drawing library: src only imports the namespace and uses
// nothing from it.
namespace Vectrosity
{
    // C# has no empty namespaces: this placeholder type is what makes `using Vectrosity;` compile.
    internal static class VectrosityPlaceholder
    {
    }
}

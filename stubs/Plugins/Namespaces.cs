// Stand-ins for the Vectrosity and VectorCore.Extensions namespaces, which src imports and takes nothing from.
namespace Vectrosity
{
    internal static class VectrosityNamespace { }
}

namespace VectorCore.Extensions
{
    internal static class VectorCoreExtensionsNamespace { }
}

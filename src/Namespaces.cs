// Namespaces the game's files import without using a name from them.
namespace LinqTools
{
}

namespace Bitwise
{
}

namespace Phosphor.Shared
{
}

namespace Phosphor.Client
{
}

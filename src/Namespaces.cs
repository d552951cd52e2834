// Namespaces imported by the screen managers and the map manager; nothing is declared in them.
namespace Controllers
{
}

namespace Core
{
}

namespace Data
{
}

namespace Scripts.Core.Tools.UIShapes
{
}

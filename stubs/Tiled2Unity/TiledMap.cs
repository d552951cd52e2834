// Stand-in for Tiled2Unity's TiledMap component (the root of an imported Tiled map), written for this project.
using UnityEngine;

namespace Tiled2Unity
{
    /// <summary>
    /// Marks the root object of a room map; the game reaches its children through the component's
    /// gameObject and transform only.
    /// </summary>
    public class TiledMap : MonoBehaviour
    {
    }
}

/*
 * A volume that can be tested against a ray and has a shadow caster.
 */
using UnityEngine;

namespace Raytrace2D
{
    public interface IVolume
    {
        bool Raycast(Ray ray);

        ShadowCaster Caster { get; }
    }
}

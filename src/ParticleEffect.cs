/*
 * Provides shared helpers for effects built from child ParticleSystems. Each helper finds the
 * systems under a given object and plays, pauses or resizes them. The play, pause and resize
 * helpers do nothing when given null. Subclasses look up groups by child name and keep them paused
 * until needed.
 */
using UnityEngine;

public abstract class ParticleEffect : MonoBehaviour {
    protected void setParticleNumbers(GameObject particleGo, float radius, int max) {
        if (particleGo) {
            var particles = particleGo.GetComponentsInChildren<ParticleSystem>();
            foreach (var particle in particles) {
                // A max of zero or less leaves the system's own particle limit, while the radius
                // is always applied.
                if (max > 0) {
                    particle.maxParticles = max;
                }
                // The shape module is a handle to the system, so setting its radius changes the
                // system directly.
                var shape = particle.shape;
                shape.radius = radius;
            }
        }
    }

    protected void pauseParticles(GameObject particleGo) {
        if (particleGo == null) {
            return;
        }
        var particles = particleGo.GetComponentsInChildren<ParticleSystem>();
        foreach (var particle in particles) {
            // Only systems that are playing get paused.
            if (particle.isPlaying) {
                particle.Pause();
            }
        }
    }

    protected void playParticles(GameObject particleGo) {
        if (particleGo == null) {
            return;
        }
        var particles = particleGo.GetComponentsInChildren<ParticleSystem>();
        foreach (var particle in particles) {
            particle.Play();
        }
    }

    /// <summary>
    /// Returns the game object of the transform that Utils.FindTransform finds under parent by
    /// name, or null when none is found.
    /// </summary>
    protected GameObject findParticleTransform(Transform parent, string name) {
        var particleTransform = Utils.FindTransform(parent, name);
        if (particleTransform != null) {
            return particleTransform.gameObject;
        }
        return null;
    }
}

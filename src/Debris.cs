/*
 * Plays one of three child particle groups when destructible cover takes a hit: one for destroyed,
 * one for a damage milestone, and one for a plain hit. Awake finds the groups by child name and
 * pauses them, so none plays until ShowDebris is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Debris : ParticleEffect {
    GameObject damagedParticles;
    GameObject destroyedParticles;
    GameObject hitParticles;

    void Awake() {
        damagedParticles = findParticleTransform(transform, "damaged");
        pauseParticles(damagedParticles);

        destroyedParticles = findParticleTransform(transform, "destroyed");
        pauseParticles(destroyedParticles);

        hitParticles = findParticleTransform(transform, "hit");
        pauseParticles(hitParticles);
    }

    public void ShowDebris(DestructibleCover.Phase phase) {
        StartCoroutine(showDebris(phase));
    }

    IEnumerator showDebris(DestructibleCover.Phase phase) {
        if (phase == DestructibleCover.Phase.Destroyed) {
            playParticles(destroyedParticles);
        } else if (phase == DestructibleCover.Phase.Milestone) {
            playParticles(damagedParticles);
        } else {
            playParticles(hitParticles);
        } 
        yield return new WaitForSeconds(1);
    }
}

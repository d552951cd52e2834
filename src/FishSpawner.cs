/*
 * Fills a water area with fish. Awake merges the renderer bounds of the bounding objects into one
 * box and removes existing children. SetWindow spawns 3 to 9 random fish prefabs from the window
 * on the box's edge and hands each fish the box through SetBounds.
 */
using UnityEngine;

public class FishSpawner : MonoBehaviour {
    [SerializeField] GameObject[] boundingObjects;
    Bounds bounds;

    void Awake() {
        // Bounds starts as a zero-size box at the origin, so each Encapsulate also keeps the
        // origin inside the merged box.
        if (boundingObjects != null && bounds.extents == Vector3.zero) {
            foreach (var obj in boundingObjects) {
                if (obj == null) continue;
                var rend = obj.GetComponent<Renderer>();
                if (rend != null) {
                    bounds.Encapsulate(rend.bounds);
                }
            }

            foreach (Transform child in transform) {
                Destroy(child.gameObject);
            }
        }
    }

    void Start() {
    }

    public void SetWindow(Window window) {
        // Existing children are destroyed first, so a later call replaces the fish instead of
        // adding to them.
        foreach (Transform child in transform) {
            Destroy(child.gameObject);
        }

        if (bounds.extents != Vector3.zero) {
            // Integer Random.Range excludes 10, so between 3 and 9 fish spawn.
            var fishCount = UnityEngine.Random.Range(3, 10);
            for (var i = 0; i < fishCount; i++) {
                var fish = UIUtils.InstantiatePrefab(Utils.GetRandom(window.FishPrefabs), transform, Utils.GetRandomEdgePoint(bounds));
                fish.SendMessage("SetBounds", bounds);
            }
        }
    }
}

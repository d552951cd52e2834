/*
 * Fires a set of IProjectile paths, one per child transform, staggered by 0.1 seconds. The paths
 * are instantiated from pathPrefab the first time paths is read and stay hidden until they are
 * fired. pathGameObjects and _paths are filled together, so the same index refers to the same path
 * in both.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectilePathGroup:MonoBehaviour, IProjectile
{
    [SerializeField]
    private GameObject pathPrefab;

    List<GameObject> pathGameObjects;

    private List<IProjectile> _paths;
    private List<IProjectile> paths
    {
        get
        {
            // The lists are rebuilt whenever they are empty, so with no child transforms every
            // access scans again and still finds nothing.
            if (_paths == null || _paths.Count == 0)
            {
                pathGameObjects = new List<GameObject>();
                _paths = new List<IProjectile>();
                foreach (Transform child in transform)
                {
                    addPath(child);
                }
            }
            return _paths;
        }
    }

    void Awake()
    {

    }

    /// <summary>
    /// Earlier paths run without being awaited, and Fire ends when the last path's Fire does. For
    /// example, three paths start at 0, 0.1 and 0.2 seconds, and only the third is waited on.
    /// </summary>
    public System.Collections.IEnumerator Fire(Vector3 target, float duration)
    {
        // Each path fires in turn; the last one is awaited.
        for(int i=0;i<paths.Count;i++)
        {
            pathGameObjects[i].SetActive(true);

            // show the last path always
            if (i + 1 == paths.Count)
            {
                yield return StartCoroutine(paths[i].Fire(target, duration));
            }
            else
            {
                StartCoroutine(paths[i].Fire(target, duration));
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
    /// <summary>
    /// Reading paths here creates the path instances if they don't exist yet, and every path gets
    /// the same entity.
    /// </summary>
    public void SetEntity(IEntity entity)
    {
        foreach (var p in paths)
        {
            p.SetEntity(entity);
        }
    }
    public void SetEquipment(IEquipment equipment)
    {
        foreach (var p in paths)
        {
            p.SetEquipment(equipment);
        }
    }

    private void addPath(Transform parent)
    {
        var newObject = UIUtils.InstantiatePrefab(pathPrefab, parent, Vector3.zero);
        pathGameObjects.Add(newObject);
        // The prefab must carry an IProjectile component; otherwise GetComponent returns null and
        // a null entry is stored.
        _paths.Add(newObject.GetComponent<IProjectile>());
        newObject.gameObject.SetActive(false);
    }
}

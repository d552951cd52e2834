using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps ready-made copies of often used prefabs so they can be handed out and given back instead
/// of being created and destroyed. The pools are filled when the scene starts; PoolPopulated says
/// they are ready.
/// </summary>
public class PoolManager : MonoBehaviour
{
    public enum Object
    {
        None,
        SelectionOutline,
        InteractionButton
    }

    [Serializable]
    public class Pool
    {
        public Object Type;
        public GameObject Prefab;
        public int Count;
    }

    [SerializeField] private Pool[] pools = new Pool[0];

    private static PoolManager instance;

    private static readonly Dictionary<Object, Stack<GameObject>> available = new Dictionary<Object, Stack<GameObject>>();

    public static bool PoolPopulated { get; private set; }

    private void Awake()
    {
        instance = this;
        PoolPopulated = false;
        available.Clear();
    }

    private void Start()
    {
        foreach (Pool pool in pools)
        {
            for (int i = 0; i < pool.Count; i++)
            {
                GiveBack(UnityEngine.Object.Instantiate(pool.Prefab, transform), pool.Type);
            }
        }
        PoolPopulated = true;
    }

    /// <summary>
    /// A copy of the prefab under the parent: taken from the pool of that type when it has one,
    /// otherwise newly made (always for None).
    /// </summary>
    public static GameObject Instantiate(GameObject prefab, Object type, Transform parent)
    {
        Stack<GameObject> stack;
        if (type != Object.None && available.TryGetValue(type, out stack))
        {
            while (stack.Count > 0)
            {
                GameObject pooled = stack.Pop();
                if (pooled != null)
                {
                    pooled.transform.SetParent(parent, false);
                    pooled.SetActive(true);
                    return pooled;
                }
            }
        }
        return UnityEngine.Object.Instantiate(prefab, parent);
    }

    /// <summary>
    /// Returns the object to the pool of that type, inactive; objects of type None, or when no
    /// pool manager is in the scene, are destroyed instead.
    /// </summary>
    public static void GiveBack(GameObject obj, Object type)
    {
        if (type == Object.None || instance == null)
        {
            Destroy(obj);
            return;
        }
        obj.SetActive(false);
        obj.transform.SetParent(instance.transform, false);
        Stack<GameObject> stack;
        if (!available.TryGetValue(type, out stack))
        {
            stack = new Stack<GameObject>();
            available[type] = stack;
        }
        stack.Push(obj);
    }
}

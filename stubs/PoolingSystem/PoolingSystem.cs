// Stand-in for the pooling asset: inactive copies of named prefabs, handed out active and taken back inactive.
using System.Collections.Generic;
using UnityEngine;

public class PoolingSystem : MonoBehaviour
{
    [System.Serializable]
    public class PoolItem
    {
        public GameObject Prefab;
        public int Count;
    }

    public static PoolingSystem Instance;

    public List<PoolItem> Items;

    readonly Dictionary<string, List<GameObject>> copies = new Dictionary<string, List<GameObject>>();

    void Awake()
    {
        Instance = this;
    }

    /// <summary>Makes Count inactive copies of each prefab, under the pool.</summary>
    public void Init()
    {
        foreach (var item in Items)
            for (int i = 0; i < item.Count; i++) AddCopy(item.Prefab);
    }

    GameObject AddCopy(GameObject prefab)
    {
        var copy = Instantiate(prefab);
        copy.name = prefab.name;
        copy.transform.SetParent(transform);
        if (!copies.TryGetValue(prefab.name, out var list)) copies[prefab.name] = list = new List<GameObject>();
        list.Add(copy);
        return copy;
    }

    /// <summary>A free copy, or a new one when none is free.</summary>
    GameObject Free(string itemName)
    {
        copies.TryGetValue(itemName, out var list);
        return list?.Find(o => !o.activeSelf) ?? AddCopy(Items.Find(i => i.Prefab.name == itemName).Prefab);
    }

    public GameObject InstantiateAPS(string itemName)
    {
        var obj = Free(itemName);
        obj.SetActive(true);
        return obj;
    }

    public GameObject InstantiateAPS(string itemName, Vector3 position, Quaternion rotation, GameObject parent)
    {
        var obj = Free(itemName);
        obj.transform.SetParent(parent == null ? null : parent.transform);
        obj.transform.position = position;
        obj.transform.rotation = rotation;
        obj.SetActive(true);
        return obj;
    }

    /// <summary>Deactivates the object; backToPool also puts it back under the pool.</summary>
    public static void DestroyAPS(GameObject obj, bool backToPool = false)
    {
        obj.SetActive(false);
        if (backToPool) obj.transform.SetParent(Instance.transform);
    }
}

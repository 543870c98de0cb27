using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Hands out every pooled prefab: an inactive copy when one is kept, else a new one from the prefab at
/// Resources path TAG/NAME. A returned object is reset through its IReset parts and deactivated.
/// </summary>
public class GeneralPool : Singleton<GeneralPool>
{
    private readonly Dictionary<string, List<GameObject>> pool = new Dictionary<string, List<GameObject>>();
    private readonly HashSet<GameObject> pooled = new HashSet<GameObject>();
    private readonly HashSet<GameObject> free = new HashSet<GameObject>();

    public GameObject getItemFromPool(Tags.GameTags tag, string itemName)
    {
        return getItemFromPool(Tags.TagValues[(int)tag], itemName);
    }

    public GameObject getItemFromPool(string tag, string itemName)
    {
        string path = tag + "/" + itemName;
        List<GameObject> items;
        if (!pool.TryGetValue(path, out items))
        {
            items = new List<GameObject>();
            pool.Add(path, items);
        }
        items.RemoveAll(i => i == null);
        pooled.RemoveWhere(i => i == null);
        free.RemoveWhere(i => i == null);
        GameObject item = items.FirstOrDefault(i => free.Contains(i));
        if (item != null)
        {
            free.Remove(item);
            item.SetActive(true);
            return item;
        }
        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null)
        {
            return null;
        }
        item = Instantiate(prefab);
        item.name = itemName;
        item.tag = tag;
        items.Add(item);
        pooled.Add(item);
        return item;
    }

    public void returnItemToPool(GameObject item)
    {
        if (item == null || free.Contains(item))
        {
            return;
        }
        ResetParts(item.transform);
        item.SetActive(false);
        if (pooled.Contains(item))
        {
            free.Add(item);
        }
    }

    /// <summary>
    /// Resets the object's own parts and its children's, but not those of pooled objects inside it.
    /// </summary>
    private void ResetParts(Transform t)
    {
        foreach (IReset part in t.gameObject.GetComponents<IReset>())
        {
            part.ResetToDefaults();
        }
        foreach (Transform child in t)
        {
            if (!pooled.Contains(child.gameObject))
            {
                ResetParts(child);
            }
        }
    }
}

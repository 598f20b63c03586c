using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clones the template under this transform for each entry and keeps the entries in order.
/// </summary>
public class TemplateRecycler : MonoBehaviour
{
    public GameObject template;
    private List<Transform> entries = new List<Transform>();

    public Transform CreateEntry()
    {
        GameObject entry = Instantiate(template, transform);
        entry.SetActive(true);
        entries.Add(entry.transform);
        return entry.transform;
    }

    public T CreateEntry<T>() where T : Component
    {
        return CreateEntry().GetComponent<T>();
    }

    public Transform GetItem(int index)
    {
        return entries[index];
    }

    public T GetItem<T>(int index) where T : Component
    {
        return entries[index].GetComponent<T>();
    }

    public int Size()
    {
        return entries.Count;
    }

    /// <summary>
    /// The entries are destroyed at the end of the frame.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < entries.Count; i++)
        {
            Destroy(entries[i].gameObject);
        }
        entries.Clear();
    }

    /// <summary>
    /// Destroys the entries at once, for use outside the frame loop.
    /// </summary>
    public void Editor_Clear()
    {
        for (int i = 0; i < entries.Count; i++)
        {
            DestroyImmediate(entries[i].gameObject);
        }
        entries.Clear();
    }
}

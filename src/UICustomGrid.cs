using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A grid whose rows hold different numbers of items (the shop's rows): itemMaxPerLineList gives
/// the count of each row. Children are laid out, sorted by name when asked, on the frame after
/// repositionNow is set.
/// </summary>
public class UICustomGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted;
    public bool repositionNow;
    public List<int> itemMaxPerLineList = new List<int>();

    private void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    private void Reposition()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                children.Add(child);
            }
        }
        if (sorted)
        {
            children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        }

        int row = 0;
        int column = 0;
        foreach (Transform child in children)
        {
            int perLine = row < itemMaxPerLineList.Count ? itemMaxPerLineList[row] : int.MaxValue;
            if (column >= perLine)
            {
                row++;
                column = 0;
            }
            child.localPosition = new Vector3(column * cellWidth, -row * cellHeight, child.localPosition.z);
            column++;
        }
    }
}

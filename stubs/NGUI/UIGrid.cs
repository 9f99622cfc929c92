// Stand-in for NGUI: UIGrid, which lays its active children out in cells.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places its active children in rows or columns of cellWidth by cellHeight, from its origin
/// to the right and down.
/// </summary>
public class UIGrid : MonoBehaviour
{
    /// <summary>
    /// Direction in which the cells follow each other.
    /// </summary>
    public enum Arrangement
    {
        Horizontal,
        Vertical
    }

    /// <summary>
    /// Direction in which the cells follow each other.
    /// </summary>
    public Arrangement arrangement = Arrangement.Horizontal;

    /// <summary>
    /// Cells per line before the next line starts; 0 for one line.
    /// </summary>
    public int maxPerLine;

    /// <summary>
    /// Width of a cell.
    /// </summary>
    public float cellWidth = 200f;

    /// <summary>
    /// Height of a cell.
    /// </summary>
    public float cellHeight = 200f;

    /// <summary>
    /// Set to lay the children out again on the next frame.
    /// </summary>
    public bool repositionNow;

    /// <summary>
    /// Whether the children are laid out in the order of their names.
    /// </summary>
    public bool sorted;

    private bool _started;

    private void Start()
    {
        _started = true;
        Reposition();
    }

    private void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    /// <summary>
    /// Lays the active children out now (or, before the grid has started, once it starts).
    /// </summary>
    public void Reposition()
    {
        if (!_started)
        {
            repositionNow = true;
            return;
        }
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
                children.Add(child);
        }
        if (sorted)
            children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        int x = 0;
        int y = 0;
        foreach (Transform child in children)
        {
            float depth = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                : new Vector3(cellWidth * y, -cellHeight * x, depth);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets up the SplineInterpolator on this object with a spline through the children of SplineRoot,
/// in order, run over Duration seconds.
/// </summary>
public class SplineController : MonoBehaviour
{
    public enum OrientationModes
    {
        Node,
        Tangent
    }

    #region Attributes
    public GameObject SplineRoot;
    public float Duration = 10f;
    public OrientationModes OrientationMode = OrientationModes.Node;
    public SplineInterpolator.WrapModes WrapMode = SplineInterpolator.WrapModes.Once;
    /// <summary>
    /// The spline also runs from the last node back to the first.
    /// </summary>
    public bool AutoClose;
    /// <summary>
    /// The interpolation starts as soon as the spline is set up.
    /// </summary>
    public bool AutoStart = true;
    /// <summary>
    /// The nodes are hidden once the spline is set up.
    /// </summary>
    public bool HideOnExecute = true;
    public Color SplineColor = Color.white;

    private SplineInterpolator _splineInterpolator;
    #endregion Attributes

    public SplineInterpolator SplineInterpolator
    {
        get
        {
            if (_splineInterpolator == null)
            {
                _splineInterpolator = GetComponent<SplineInterpolator>();
            }
            return _splineInterpolator;
        }
    }

    /// <summary>
    /// Reads the nodes under SplineRoot and hands them to the interpolator.
    /// </summary>
    public void Start()
    {
        if (SplineRoot == null || SplineInterpolator == null)
        {
            return;
        }

        List<Vector3> positions = new List<Vector3>();
        foreach (Transform node in SplineRoot.transform)
        {
            positions.Add(node.position);
        }
        if (AutoClose && positions.Count > 0)
        {
            positions.Add(positions[0]);
        }

        SplineInterpolator.SetNodes(positions, positions.Count > 1 ? Duration / (positions.Count - 1) : 0f);
        SplineInterpolator.SetupInterpolator(null, OrientationMode == OrientationModes.Tangent);
        if (HideOnExecute)
        {
            SplineRoot.SetActive(false);
        }
        if (AutoStart)
        {
            SplineInterpolator.StartInterpolation(WrapMode);
        }
    }
}

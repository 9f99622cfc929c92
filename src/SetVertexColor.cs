/*
 * Stores a vertex colour and a saved copy, both opaque white; it also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetVertexColor : MonoBehaviour 
{
    private Mesh mesh;

    public Color32 color = new Color32(255, 255, 255, 255);
    private Color32 savedColor = new Color32(255, 255, 255, 255);
}

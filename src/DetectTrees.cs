/*
 * Makes trees standing between the camera and a set of trajectory points see-through, and restores
 * them once they stop blocking. Callers supply points through SetVertexCount and SetPosition, and
 * each call advances a timer that allows a refresh at most once per interval. A refresh casts a
 * ray from every nonzero point back toward the camera and maps each hit to a main tree transform.
 * New trees get replacement shaders and lower alpha, with their original shaders kept in
 * listOfTrees, while trees no longer hit are reverted and dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DetectTrees : MonoBehaviour {

    /// <summary>
    /// Holds the renderer materials changed on one tree and the shaders they had, so RevertTree can
    /// restore them; leavesMat and branchMat stay null when the tree has no sibling of that name.
    /// </summary>
    [System.Serializable]public class TreeData {
        public Transform treeObj;
        public Material leavesMat;
        public Material branchMat;
        public Material treeMat;
        public Shader originalTreeShader;
        public Shader originalLeavesShader;
        public Shader originalBranchShader;
    }

    public List<TreeData> listOfTrees = new List<TreeData>();
    /// <summary>
    /// World-space points; any point equal to Vector3.zero is skipped by the refresh, so slots
    /// added by SetVertexCount do nothing until SetPosition fills them.
    /// </summary>
    public List<Vector3> listOfPos = new List<Vector3>();

    public LayerMask mask;
    public Shader leavesShader;
    public Shader treesShader;

    private float timer;
    private Vector3 direction;
    private float dist;
    private Color color;
    private Ray ray;
    private RaycastHit hit;
    /// <summary>
    /// Minimum seconds between two refreshes.
    /// </summary>
    private float interval = 1f;

    void Start()
    {
        timer = interval + 1;	//Force the update on next update()
    }

    public void SetVertexCount(int count)
    {
        try
        {
            // Pads with zero vectors or trims from the end, e.g. count 5 with 3 points appends two
            // zero points.
            if (listOfPos.Count <= count)
            {
                int missing = count - listOfPos.Count;
                for (int i = 0; i < missing; i++)
                {
                    listOfPos.Add(new Vector3());
                }
            }
            else
            {
                while (listOfPos.Count > count)
                {
                    listOfPos.RemoveAt(listOfPos.Count - 1);
                }
            }
            UpdateTreesBlockingTrajectory();
        }
        catch (UnityEngine.UnityException e)
        {
            Debug.Log("<color=red>" + e.Message + "</color>");
        }
    }

    public void SetPosition(int index, Vector3 position)
    {
        try
        {
            // An index at or beyond Count is ignored and triggers no refresh.
            if (listOfPos.Count > index)
            {
                listOfPos[index] = position;
                UpdateTreesBlockingTrajectory();
            }
        }
        catch (UnityEngine.UnityException e)
        {
            Debug.Log("<color=red>" + e.Message + "</color>");
        }
    }

    void UpdateTreesBlockingTrajectory()
    {
        // If one frame lasts longer than the interval, the threshold becomes that frame's
        // deltaTime. The timer only advances when this method is called, and several calls in one
        // frame add deltaTime several times.
        float actualInterval = Mathf.Max(Time.deltaTime, interval);
        if (timer >= actualInterval)
        {
            RefreshTreesBlockingTrajectory();
            timer = 0;

        }
        timer += Time.deltaTime;   //increases the timer  
    }

    void RefreshTreesBlockingTrajectory()
    {
        List<TreeData> listOfTreesBlockingTrajectory = new List<TreeData>();
        List<TreeData> listOfTreesToRemove = new List<TreeData>();

        Vector3 true_origin = ManagerSingleton<CameraController>.Instance.CachedCamera.transform.position;
        foreach (Vector3 pos in listOfPos)
        {
            if (pos == Vector3.zero)
            {
                continue;
            }
            direction = (pos - true_origin).normalized;
            dist = Mathf.Abs(Vector3.Distance(true_origin, pos));

            // The ray starts at the point and runs toward the camera for exactly their distance,
            // so only colliders in mask lying between them are hit.
            ray = new Ray(pos, -direction);
            if (Physics.Raycast(ray, out hit, dist, mask))
            {
                Debug.DrawLine(ray.origin, hit.point, Color.red, 2f);
                Transform hitTransform = hit.transform;
                Transform mainTreeObject = null;
                // A hit without a Renderer, or named Branches or Leaves, is treated as part of a
                // tree whose main mesh is a sibling named Main_Tree or MainTree; a Palm hit is its
                // own main tree, and any other hit is ignored.
                if (hitTransform.GetComponent<Renderer>() == null || hitTransform.name.Contains("Branches") || hitTransform.name.Contains("Leaves"))
                {
                    mainTreeObject = hitTransform.parent.Find("Main_Tree");
                    if (mainTreeObject == null)
                    {
                        mainTreeObject =  hitTransform.parent.Find("MainTree");
                    }
                    
                }
                else if (hitTransform.name.Contains("Palm"))
                {
                    mainTreeObject = hitTransform;
                }
                if (mainTreeObject != null)
                {
                    bool newTreeFound = true;
                    // Matching by transform keeps an already transparent tree's TreeData, so it is
                    // not processed again, which would save the replacement shader as its
                    // original.
                    foreach (TreeData existingTree in listOfTrees)
                    {
                        if (existingTree.treeObj == mainTreeObject)    //existing tree is in the container
                        {
                            newTreeFound = false;
                            listOfTreesBlockingTrajectory.Add(existingTree);
                            break;
                        }
                    }

                    if (newTreeFound)
                    {
                        TreeData newTree =  MakeTreeTransparent(mainTreeObject);
                        listOfTrees.Add(newTree);
                        listOfTreesBlockingTrajectory.Add(newTree);
                    }
                }

            }
        }

        // Removal is deferred to a second pass because removing from listOfTrees while enumerating
        // it would throw.
        foreach (TreeData tree in listOfTrees)
        {
            if (!listOfTreesBlockingTrajectory.Contains(tree))
            {
                listOfTreesToRemove.Add(tree);
            }
        }

        foreach (TreeData tree in listOfTreesToRemove)
        {
            RevertTree(tree);
            listOfTrees.Remove(tree);
        }
    }

    TreeData MakeTreeTransparent(Transform mainTreeObject)
    {
        TreeData newTree = new TreeData();
        newTree.treeObj = mainTreeObject;
        // Renderer.material gives this renderer its own material instance, so the changes do not
        // spread to other objects sharing the asset.
        newTree.treeMat = mainTreeObject.GetComponent<Renderer>().material;
        newTree.originalTreeShader = newTree.treeMat.shader;
        newTree.treeMat.shader = treesShader;
        color = newTree.treeMat.color;
        color.a = .5f;
        newTree.treeMat.color = color;
        Transform leaves = mainTreeObject.parent.Find("Leaves");
        if (leaves != null)
        {
            newTree.leavesMat = leaves.GetComponent<Renderer>().material;
            newTree.originalLeavesShader = newTree.leavesMat.shader;
            newTree.leavesMat.shader = leavesShader;
            Transform mainObj = mainTreeObject.parent.parent;
            Transform climatezoneObj = mainObj.parent;

            // The names of the parent's parent and the next ancestor up pick the leaf look:
            // Ireland or Tree01_LOD/Tree03_LOD keeps leavesShader at alpha 0.7, while Quebec
            // switches to treesShader at alpha 0.45. Any other name only changes the shader.
            if (mainObj.name.Contains("Ireland") || climatezoneObj.name.Contains("Ireland") || mainObj.name.Contains("Tree01_LOD") || climatezoneObj.name.Contains("Tree01_LOD") || mainObj.name.Contains("Tree03_LOD") || climatezoneObj.name.Contains("Tree03_LOD"))
            {
                color = newTree.leavesMat.color;
                color.a = .7f;
                newTree.leavesMat.color = color;
            }
            else if (mainObj.name.Contains("Quebec") || climatezoneObj.name.Contains("Quebec"))
            {
                newTree.leavesMat.shader = treesShader;
                color = newTree.leavesMat.color;
                color.a = .45f;
                newTree.leavesMat.color = color;
            }

        }

        Transform branches = mainTreeObject.parent.Find("Branches");
        if (branches != null)
        {
            newTree.branchMat = branches.GetComponent<Renderer>().material;
            newTree.originalBranchShader = newTree.branchMat.shader;
            newTree.branchMat.shader = treesShader;
            color = newTree.branchMat.color;
            color.a = .5f;
            newTree.branchMat.color = color;
        }
        return newTree;
    }

    void RevertTree(TreeData tree)
    {
        // Alpha is set to 1 rather than to the value it had before MakeTreeTransparent.
        color = tree.treeMat.color;
        color.a = 1f;
        tree.treeMat.color = color;
        tree.treeMat.shader = tree.originalTreeShader;

        if (tree.leavesMat != null)
        {
            color = tree.leavesMat.color;
            color.a = 1f;
            tree.leavesMat.color = color;
            tree.leavesMat.shader = tree.originalLeavesShader;
        }

        if (tree.branchMat != null)
        {
            color = tree.branchMat.color;
            color.a = 1f;
            tree.branchMat.color = color;
            tree.branchMat.shader = tree.originalBranchShader;
        }
    }

    void OnDisable()
    {
        // Reverting every tracked tree leaves no material on a replacement shader while the
        // component is off. Clearing the list lets the next refresh treat all trees as new.
        foreach (TreeData tree in listOfTrees)
        {
            RevertTree(tree);
        }
        listOfTrees.Clear();
    }
}

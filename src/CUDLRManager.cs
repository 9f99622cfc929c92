/*
 * Destroys its own GameObject on Awake and never assigns the static instance field.
 */
using UnityEngine;

public class CUDLRManager : MonoBehaviour
{
    #region Singletone

    private static CUDLRManager _instance;
    #endregion

    void Awake()
    {
        Destroy(gameObject);
    }
}

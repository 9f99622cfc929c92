using UnityEngine;

using System.Collections.Generic;

public class MapMenuController: UnityService<MapMenuController>
{    
    #region Public methods

    /// <summary>
    /// The level list argument is not used.
    /// </summary>
    public void InitMapMenu(List<MapLevelController> levelList)
    {
        InitCourseInfos();
    }

    /// <summary>
    /// Same as init map menu, a debug tool 
    /// </summary>
    public void InitMapMenuDebug()
    {
        InitCourseInfos();
    }

    #endregion

    #region Private

    private void InitCourseInfos()
    {
        // Init holes on scroll
        ManagerSingleton<MapScrollingManager>.Instance.LoadMapImage();
        // Every component under the scrolling manager that has UpdateMapInfo gets called.
        FindObjectOfType<MapScrollingManager>().BroadcastMessage("UpdateMapInfo");
    }

    #endregion
}

/*
 * Singleton attached to the scrolling map. Each frame it uses a SpringPanel to hold the vertical
 * scroll inside the map's length. When a level is clicked, it hands that level to the level info
 * menu, which opens after the map menu has finished closing.
 */
using UnityEngine;

/// <summary>
/// Provides map related functionalities
/// </summary>
public class MapManager : ManagerSingleton<MapManager>
{
	/// <summary>
	/// Height of the map for each course; the scroll limit scales with the number of configured
	/// courses.
	/// </summary>
	private const int kMapSegmentHeight = 4096;
    private const int kMapTopOffset = 500;

    #region Members

    public System.Collections.Generic.List<MapLevelController> HolePrefabs;
    public System.Collections.Generic.List<MapPropController> PropPrefabs;

    private SpringPanel _cachedSpringPanel;
    #endregion

	#region Mono

	protected override void Awake()
	{
		base.Awake();

		_cachedSpringPanel = GetComponent<SpringPanel>();
	}

    private void Update()
    {
		// Scrolled past the top, so spring back to zero.
		if(transform.localPosition.y > 0f)
        {
            _cachedSpringPanel.target = Vector3.zero;
            _cachedSpringPanel.enabled = true;
        }
		else if(transform.localPosition.y < -kMapSegmentHeight * ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length + kMapTopOffset)
        {
            // Bottom limit: for example, 3 courses give -4096*3 + 500 = -11788.
            _cachedSpringPanel.target = new Vector3(0.0f, -kMapSegmentHeight * ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length + kMapTopOffset);
            _cachedSpringPanel.enabled = true;
        }
        else if (_cachedSpringPanel.enabled)
        {
			// Within range the spring is switched off so dragging moves the map freely.
			_cachedSpringPanel.enabled = false;
        }
    }

    #endregion

    #region Public Methods

    public void OnLevelButtonClicked(LevelInfo levelInfo)
    {
        UnityService<TransientDataManager>.Instance.CurrentLevelInfo = levelInfo;

        // Open level info menu on complete closing map menu
        NewLevelInfoMenu.Instance.Initialize(levelInfo);
        // Subscribed before Close so the completion event is not missed; the handler unsubscribes
        // itself, so it runs once per click.
        NewMapMenu.Instance.OnCompleteCloseEvent += OnOpenLevelInfoMenu;
        NewMapMenu.Instance.Close();
    }

    public void OnOpenLevelInfoMenu()
    {
        // Remove event listener
        NewMapMenu.Instance.OnCompleteCloseEvent -= OnOpenLevelInfoMenu;

        NewLevelInfoMenu.Instance.Open();
    }

    #endregion
}

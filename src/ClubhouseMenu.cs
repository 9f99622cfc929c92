/*
 * Shows the clubhouse screen for one course, with its name, its picture and either a progression
 * view or a leaderboard. Awake resolves the course and fills the screen. The back button or Escape
 * leaves for the map when a map menu exists, and otherwise for the main menu.
 */
using UnityEngine;

public class ClubhouseMenu : BaseMenu
{
    private CourseInfo        _courseInfo;
    private int               _courseIdx;

    public ClubHouseLeaderboard LeaderboardCH;
    public ClubHouseProgressionItem ProgressionItemCH;
    public UILabel CourseName;
    public CourseTextureSwitcher CoursePicture;
    public UILabel ClubhouseLabel;
    public UILabel BackButtonLabel;
    public GameObject BackButtonObject;

    #region Unity Methods
    void Awake()
    {
        // Takes the course from the map menu if there is one, else from the main menu, and falls
        // back to the transient current course when neither gives one.
        if (MapMenu.Instance != null)
            _courseInfo = MapMenu.Instance.GetCurrentSelectedCourseInfo();
        else if (MainMenu.Instance != null)
            _courseInfo = MainMenu.Instance.GetCurrentSelectedCourseInfo();

        if (_courseInfo == null) {
            _courseInfo = UnityService<TransientDataManager>.Instance.CurrentCourseInfo;
        }
        // Course numbers start at 1, so course 1 maps to index 0 for the picture lookup.
        _courseIdx = _courseInfo.CourseNumber - 1;

        ClubhouseLabel.text = Localization.instance.Get("id_clubhouse_clubhouse");

        CoursePicture.SetCourseTexture("GUI/Texture/ScreenCourseBig_", _courseIdx, false, false, true);
        CourseName.text = Localization.instance.Get(_courseInfo.CourseName);
        // Starts with the progression view shown and the leaderboard hidden.
        ToggleLeaderboard(false);

        UnityService<MarketingServices>.Instance.LogVisitMenu("ClubHouse");
        
        BackButtonLabel.text = Localization.instance.Get("id_common_back");
        BackButtonObject.SetActive(true);
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Escape is ignored while a message popup is showing.
            if(MessagePopup.Instance.IsShowing()==false) {
                OnBackSelected();
            }            
        }
    }

    void OnDestroy()
    {
        _courseInfo = null;
        CoursePicture = null;
    }
    #endregion //Unity Methods

    #region Events
    public void OnBackSelected()
    {
        // Does nothing unless InputSelected is set.
        if (InputSelected != null) {
            if (MapMenu.Instance != null) {
                RequestContextTransition(GameFlowContextGroup.ContextID.Map, true);
            } else {
                RequestContextTransition(GameFlowContextGroup.ContextID.Main, true);
            }
        }
    }

    public void OnCurrencySelected()
    {
        RequestContextTransition(GameFlowContextGroup.ContextID.IAPShop, true);
    }
    #endregion //Events

    public void ToggleLeaderboard(bool leaderboardIsActive) {
        // Shows exactly one of the two views at a time.
        LeaderboardCH.gameObject.SetActive(leaderboardIsActive);
        ProgressionItemCH.gameObject.SetActive(!leaderboardIsActive);
    }

    public CourseInfo CourseInfo { get { return _courseInfo; } }
    public int CourseIdx{ get{return _courseIdx;} }
}

/*
 * Two map sections, with MapNumber 1 and 2, leapfrog each other to make an endless vertical
 * scroll. MoveOnTop and MoveToBottom shift a section by two collider heights and its SectionNumber
 * by 2, then refresh the nine level prefabs of its half of the course. LoadMapImage picks the
 * upper or lower course image and loads it either from Resources or through the bundle download
 * manager. Both paths report through OnImageLoadCompleted, and a pending bundle request is matched
 * against _mapNumberRequested so that stale replies are dropped.
 */
using UnityEngine;
using System;

public class UIInfinitelyScrollingGridElement : MonoBehaviour
{
    public Transform OtherElement = null;
    public UIInfinitelyScrollingGridElement OtherSection;

    public MapMenu MapMenu;

    public int MapNumber;
    public UITexture Background;

    /// <summary>
    /// Static, so it is shared by all elements; only the element with MapNumber 1 writes it,
    /// through CourseIdx.
    /// </summary>
    private static int _courseIdx = 0;
    private int _sectionNumber;
    private BoxCollider _cachedCollider;

    private int _mapNumberRequested = -1; // Map number we try to load
    private Texture2D _loadedMapTexture; // The Texture2D from Resources in case we don't use the prefetcher
    private BundleInfo _courseTextureBundleInfo; // BundleInfo from the BundleAccessor used to access our Texture2D safely
    private bool _isUsingResourceTexture; // If we are using a texture from the resource folder

    public event System.Action<bool> OnImageLoadCompleted;

    public int SectionNumber
    {
        get
        {
            return this._sectionNumber;
        }

        set
        {
            this._sectionNumber = value;
        }
    }

    public int CourseIdx
    {
        get
        {
            if (MapNumber == 1)
            {
                return _courseIdx;
            }
            else
            {
                // The partner section returns the shared index when it sits above section 1, and
                // one less otherwise, floored at 0. For example, with _courseIdx 3, this section
                // at 2 and the other at 3, the result is 2.
                if (SectionNumber > OtherSection.SectionNumber)
                {
                    return _courseIdx;
                }
                else
                {
                    if (_courseIdx - 1 < 0)
                    {
                        return 0;
                    }
                    else
                    {
                        return _courseIdx - 1;
                    }
                }
            }
        }
        set
        {
            if (MapNumber == 1)
            {
                _courseIdx = value;
            }
        }
    }

    private void Awake()
    {
        // Sections start at 1 and 2 and always move by 2, so each keeps its parity.
        this.SectionNumber = MapNumber;

        this._cachedCollider = GetComponent<BoxCollider>();
        // Input on this section stays off until EnableCollider(true) is called.
        this._cachedCollider.enabled = false;
    }

    private void OnDestroy()
    {
        UnloadCourseTexture();
        OnImageLoadCompleted = null;
    }

    public void EnableCollider(bool enable)
    {
        this._cachedCollider.enabled = enable;
    }

    public void MoveOnTop()
    {
        this.SectionNumber += 2;

        // The jump is twice the collider height, so a 400-tall collider moves 800 up. x and z are
        // reset to 0.
        this.transform.localPosition = new Vector3(0, this.transform.localPosition.y + this._cachedCollider.size.y * 2, 0);
        UpdateMapInfo();
    }

    public void MoveToBottom()
    {
        this.SectionNumber -= 2;

        this.transform.localPosition = new Vector3(0, this.transform.localPosition.y - this._cachedCollider.size.y * 2, 0);
        UpdateMapInfo();
    }

    public void LoadMapImage()
    {
        CourseInfo courseInfo = UnityService<TransientDataManager>.Instance.CurrentCourseInfo;
        CourseIdx = courseInfo.CourseNumber;

        // IsInitialCourse is given CourseNumber minus one.
        int courseIndex = courseInfo.CourseNumber - 1;
        // An odd MapNumber takes the lower image, so section 1 is lower and section 2 is upper.
        string textureToLoad = (MapNumber + 1) % 2 == 0 ? courseInfo.LowerImageName : courseInfo.UpperImageName;
        // The texture comes from Resources for an initial course or when the first level is
        // flagged initial; otherwise it comes from a bundle.
        if (UnityService<LevelDownloader>.Instance.IsInitialCourse(courseIndex) || courseInfo.Levels[0].InitialLevel)
        {
            LoadCourseTextureFromResource(textureToLoad);
        }
        else
        {
            LoadCourseTextureFromBundle(MapNumber, textureToLoad.GetBundleName(), true);
        }
    }

    private void UpdateMapInfo()
    {
        CourseInfo courseInfo = UnityService<TransientDataManager>.Instance.CurrentCourseInfo;

        if (this.MapNumber == 1)
        {
            this.MapMenu.ClubHouse.EnableClubhouse(false);
        }

        // Update all levels for this course. We need to shift the required half (first or second)
        int baseIndex = ((this.MapNumber + 1) % 2) * 9;
        for (int levelIndex = baseIndex; levelIndex < baseIndex + 9; ++levelIndex)
        {
            LevelInfo levelInfo = courseInfo.Levels[levelIndex];
            levelInfo.CourseName = courseInfo.CourseName;
            levelInfo.FlagColor = courseInfo.FlagColor;
            if (MapMenu != null)
            {
                MapMenu.LevelPrefabs[levelIndex].UpdateLevelInfo(levelInfo);
                MapMenu.LevelPrefabs[levelIndex].UpdateHolePosition(levelInfo);
                MapMenu.LevelPrefabs[levelIndex].RefreshFriendsProgression();
            }
        }
    }

    /// <summary>
    /// Each source is released its own way: Resources.UnloadAsset for a Resources texture and
    /// UnloadBundle(true) for a bundle. Background is cleared in either case.
    /// </summary>
    private void UnloadCourseTexture()
    {
        // Unload previous texture if used
        if (_isUsingResourceTexture)
        {
            if (_loadedMapTexture != null)
            {
                Resources.UnloadAsset(_loadedMapTexture);
                _loadedMapTexture = null;
            }
        }
        else if (_courseTextureBundleInfo != null)
        {
            _courseTextureBundleInfo.UnloadBundle(true);
            _courseTextureBundleInfo = null; // We shouldn't need this anymore, but just in case
        }

        // Set default texture
        this.Background.mainTexture = null;
    }

    private void LoadCourseTextureFromResource(string courseTextureToLoad)
    {
        // Unload the previous texture, because we are assigning a new one
        UnloadCourseTexture();

        // This flag picks which release path the next UnloadCourseTexture takes.
        this._isUsingResourceTexture = true;

        // Use the right course texture from the Resources
        this._loadedMapTexture = Resources.Load<Texture2D>("Map/" + courseTextureToLoad);
		Background.mainTexture = _loadedMapTexture;

        if (OnImageLoadCompleted != null)
        {
            if (_loadedMapTexture != null)
            {
                // The event reports whether Resources.Load found the texture; on a miss,
                // Background is left holding null.
                OnImageLoadCompleted(true);
            }
            else
            {
                OnImageLoadCompleted(false);
            }
        }
    }

    private void LoadCourseTextureFromBundle(int mapNumber, string courseTextureName, bool updateIfAvailable)
    {
        UnloadCourseTexture();
        this._isUsingResourceTexture = false;

        // This records the pending request, and the success reply is accepted only if its custom
        // data carries the same map number.
        _mapNumberRequested = mapNumber;
        CourseTextureBundleInfo courseTextureBundleInfo = new CourseTextureBundleInfo(mapNumber, courseTextureName, updateIfAvailable);
        UnityService<BundleDownloadManager>.Instance.LoadBundle(courseTextureName, updateIfAvailable,
                OnLoadTextureSucceeded, OnLoadTextureFailed, courseTextureBundleInfo);
    }

    private void OnLoadTextureSucceeded(BundleInfo bundleInfo, System.Object customData)
    {
        CourseTextureBundleInfo courseTextureBundleInfo = customData as CourseTextureBundleInfo;

        // If this texture isn't the one the user wants to see anymore, just skip it
        if (bundleInfo != null && bundleInfo.Asset != null && courseTextureBundleInfo != null &&
                courseTextureBundleInfo.MapNumber == _mapNumberRequested)
        {
            Texture2D texture = bundleInfo.Asset as Texture2D;
            if (texture != null)
            {
                Background.mainTexture = texture;
            }

            // The bundle is kept so that UnloadCourseTexture can release it later.
            _courseTextureBundleInfo = bundleInfo;

            if (OnImageLoadCompleted != null)
            {
                OnImageLoadCompleted(true);
            }
        }
        else
        {
            // A reply that isn't shown is unloaded, unless it is the bundle already shown.
            if (bundleInfo != null && bundleInfo != _courseTextureBundleInfo)
            {
                bundleInfo.UnloadBundle(true);
            }
            if (OnImageLoadCompleted != null)
            {
                OnImageLoadCompleted(false);
            }
        }
        // Clearing the request after any reply means further replies to it fail the check and are
        // unloaded.
        _mapNumberRequested = -1;
    }

    private void OnLoadTextureFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string errorMsg, System.Object customData)
    {
        if (OnImageLoadCompleted != null)
        {
            OnImageLoadCompleted(false);
        }

        // A failure clears the pending request too, so a later success reply for it is rejected.
        _mapNumberRequested = -1;
    }

    /// <summary>
    /// This object is passed to LoadBundle as custom data and comes back in the reply, which is how
    /// a reply is matched to its request.
    /// </summary>
    public class CourseTextureBundleInfo
    {
        public int MapNumber;
        public string CourseTextureName;
        public bool UpdateIfAvailable;

        public CourseTextureBundleInfo(int mapNumber, string courseTextureName, bool updateIfAvailable)
        {
            this.MapNumber = mapNumber;
            this.CourseTextureName = courseTextureName;
            this.UpdateIfAvailable = updateIfAvailable;
        }
    }
}

/*
 * Shows course artwork on the UITexture of the same GameObject, drawing textures from a
 * TextureBuffer. SetupCourseTextureBuffer registers one entry per course found in
 * GameProgressionConfigReader and configures the buffer. LoadCourseTexture then selects an index:
 * a loaded texture is assigned at once, otherwise the material is cleared and Update polls each
 * frame until the texture is ready. Each LoadCourseTexture also restarts a short timer that
 * CanSwitchTexture reads, so callers can throttle how fast the course changes.
 */
using UnityEngine;

public class CourseTextureBufferSwitcher : MonoBehaviour
{
    /// <summary>
    /// Seconds after each LoadCourseTexture during which CanSwitchTexture returns false.
    /// </summary>
    const float kCourseTextureSwitchDelay = 0.35f;

    /// <summary>
    /// Passed to the buffer only at the end of SetupCourseTextureBuffer; changing this or
    /// BufferLoop later does not reach the buffer.
    /// </summary>
    public int BufferCountOnEachDirection = 3;
    public bool BufferLoop = false;

    private string _courseTexturePrefix = string.Empty;

    /// <summary>
    /// True while the selected texture is still loading; Update assigns it and clears the flag once
    /// the buffer reports it loaded.
    /// </summary>
    private bool _uiDirty;

    private UITexture _courseUITexture;
    /// <summary>
    /// Fetches the UITexture on first use, so LoadCourseTexture works even if no earlier call has
    /// looked it up.
    /// </summary>
    private UITexture CourseUITexture
    {
        get
        {
            if (_courseUITexture == null)
            {
                Init();
            }

            return _courseUITexture;
        }
    }

    private TextureBuffer _courseTextureBuffer = new TextureBuffer();
    private float _courseTextureSwitchDelayTimer;

    private void Init()
    {
        _courseUITexture = GetComponent<UITexture>();
    }

    private void Update()
    {
        if (_uiDirty)
        {
            if (_courseTextureBuffer.IsCurrentBufferLoaded())
            {
                _uiDirty = false;
                CourseUITexture.material.mainTexture = _courseTextureBuffer.GetCurrentBufferTexture();
            }
        }

        // The timer stops at or below zero; at 60 fps, 0.35 s runs out after about 21 frames.
        if (_courseTextureSwitchDelayTimer > 0)
        {
            _courseTextureSwitchDelayTimer -= Time.deltaTime;
        }
    }

    private void OnDestroy()
    {
        _courseTextureBuffer.UnloadAllTextures();
        // Reads the field, not the property, so teardown never calls GetComponent.
        if (_courseUITexture != null)
        {
            _courseUITexture.material.mainTexture = null;
        }
        _courseUITexture = null;
    }

    // NOTE! This assumes we setup once and don't change the textures around much. If that changes, this needs to be updated so that it doesn't break anything.
    public void SetupCourseTextureBuffer(string prefix)
    {
        _courseTexturePrefix = prefix;


        var courseCount = GameProgressionConfigReader.Instance.GetCourseCount();
        // Courses whose info is null are skipped and add no buffer entry.
        for (int i = 0; i < courseCount; ++i)
        {
            var courseInfo = GameProgressionConfigReader.Instance.GetCourseInfoByCourseIndex(i);
            if (courseInfo == null)
            {
                continue;
            }

            // Initial courses load from the game's resources; the others come from downloaded bundles.
            var texInfo = new TextureInfo(_courseTexturePrefix + courseInfo.CourseThemeName, courseInfo.InitialCourse ? TextureInfo.AssetLocation.Resource : TextureInfo.AssetLocation.Bundle);

            _courseTextureBuffer.AddBuffer(texInfo);
        }

        _courseTextureBuffer.SetLoop(BufferLoop);
        _courseTextureBuffer.SetPreloadCountOnEachDirection(BufferCountOnEachDirection);
    }

    public void LoadCourseTexture(int courseIndex)
    {
        _courseTextureSwitchDelayTimer = kCourseTextureSwitchDelay;

        _courseTextureBuffer.SetCurrentBufferIndex(courseIndex);

        if (_courseTextureBuffer.IsCurrentBufferLoaded())
        {
            CourseUITexture.material.mainTexture = _courseTextureBuffer.GetCurrentBufferTexture();
            _uiDirty = false;
        }
        else
        {
            CourseUITexture.material.mainTexture = null; // set to null so that the UITexture does not hold stall references to the buffer.
            _uiDirty = true;
        }
    }

    /// <summary>
    /// Also true if LoadCourseTexture was never called, since the timer starts at zero.
    /// </summary>
    public bool CanSwitchTexture()
    {
        return _courseTextureSwitchDelayTimer <= 0;
    }
}

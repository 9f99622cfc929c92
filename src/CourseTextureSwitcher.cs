/*
 * Shows a course background on the UITexture of the same GameObject and drives a loading icon and
 * an error label while it loads. SetCourseTexture hides the object, stores the prefix and
 * requested course index, optionally unloads the current texture, then loads either synchronously
 * from Resources (initial courses, unless bundle-only is asked) or asynchronously through
 * BundleDownloadManager. Bundle replies come back to OnLoadTextureSucceeded or
 * OnLoadTextureFailed, which compare against _courseIndexRequested so only the latest request is
 * applied. _isDestroyed, set in OnDestroy, makes the public entry points return early, and
 * _forceRequestUnload, set by UnloadTexture(true), makes a pending bundle reply be discarded.
 */
using Holoville.HOTween;
using UnityEngine;

public class CourseTextureSwitcher : MonoBehaviour
{
	public GameObject		LoadingIcon ;
	public UILabel			DownloadErrorLabel ;

	private UITexture		_courseUITexture ;
	private Texture			_courseTextureResource ;
	private BundleInfo		_courseTextureBundleInfo ;
	/// <summary>
	/// Prepended to the theme name by GetCourseTextureName; the result is the Resources path or the
	/// source of the bundle name.
	/// </summary>
	private string			_courseTexturePrefix = string.Empty ;
	private bool			_isReady ;
	/// <summary>
	/// -1 means no pending request; set by SetCourseTexture and reset to -1 once a texture is
	/// applied.
	/// </summary>
	private int				_courseIndexRequested = -1 ;
	private bool			_isDestroyed ;

	/// <summary>
	/// Lazily runs Init when the cached component is null, which also resets the load state and
	/// shows the loading icon; after OnDestroy, Init returns early, so this yields null.
	/// </summary>
	private UITexture 		CourseUITexture
	{
		get
		{
			if ( _courseUITexture == null )
			{
				Init() ;
			}

			return _courseUITexture ;
		}
	}
	/// <summary>
	/// Reset to false at the start of each load; while true, a bundle reply that arrives is
	/// unloaded instead of shown.
	/// </summary>
	private bool 			_forceRequestUnload ;
	private bool 			_unloadTextureOnDestroy = true ;
	private Material		_specificMaterial ;

	public bool IsReady
	{
		get { return _isReady ; }
	}

	void Init()
	{
		if ( _isDestroyed )
		{
			return ;
		}

		_courseUITexture = GetComponent<UITexture>() ;
		
		_forceRequestUnload			= false ;
		_courseTextureResource 		= null ;
		_courseTextureBundleInfo 	= null ;
		_courseTexturePrefix 		= string.Empty ;
		_isReady 					= false ;
		_courseIndexRequested 		= -1 ;

		EnableLoadingIcon( true ) ;
		EnableDownloadErrorLabel( false ) ;
	}
    
    void OnDestroy()
    {
		if ( _unloadTextureOnDestroy )
		{
        	UnloadTexture() ;
		}

		_specificMaterial	= null ;
		_courseUITexture	= null ;
		_isReady			= false ;
		_isDestroyed		= true ;
    }
	
	public void UnloadTexture( bool forceRequestUnload = false )
	{
		// With the default false, any call also clears a force flag left by an earlier
		// UnloadTexture(true).
		_forceRequestUnload = forceRequestUnload ;

		if ( _courseTextureResource != null )
		{
			Resources.UnloadAsset( _courseTextureResource ) ;
			_courseTextureResource = null ;
		}
		
		if ( _courseTextureBundleInfo != null )
		{
			_courseTextureBundleInfo.UnloadBundle( true ) ;
			_courseTextureBundleInfo = null ;
		}
		
		// After destruction the property getter would return null, so the material is only touched
		// while alive.
		if ( !_isDestroyed )
		{
			CourseUITexture.material.mainTexture = null ;
		}
	}
	
	public void Activate( bool activate )
	{
		gameObject.SetActive( activate ) ;
	}
	
	public void SetCourseTexture( string texturePrefix, int courseIndex, bool fromBundleOnly, bool unloadTextureOnDestroy = true, bool forceUnload = true )
	{
		if ( _isDestroyed )
		{
			return ;
		}

		EnableLoadingIcon( true ) ;
		EnableDownloadErrorLabel( false ) ;

		_unloadTextureOnDestroy = unloadTextureOnDestroy ;
		
		// Kept hidden while loading; the resource loader and a successful bundle reply for the
		// current request show it again.
		Activate( false ) ;
		
		// Null when the GameObject has no UITexture component.
		if ( CourseUITexture == null )
		{
			return ;
		}

		CourseInfo courseInfo = GameProgressionMapSettings.Instance.GetCourseInfoByCourseIndex( courseIndex ) ;
		if ( courseInfo == null )
		{
			Activate( true ) ;
			return ;
		}

		// Specific material, to modify the stage shader without changing the source material
		if ( _specificMaterial == null )
		{
			_specificMaterial = new Material( _courseUITexture.material ) ;
			_courseUITexture.material = _specificMaterial ;
		}

		_courseTexturePrefix = texturePrefix ;
		// Recorded so a late bundle reply for an earlier course can be told apart from the one now
		// wanted.
		_courseIndexRequested = courseIndex ;

		// Unload current texture
		if ( forceUnload )
		{
			// With forceUnload false, the previous texture stays on screen until the new one
			// replaces it.
			UnloadTexture() ;
		}

		// Everything loaded from resources
		if ( UnityService<LevelDownloader>.Instance.IsInitialCourse( courseIndex ) && !fromBundleOnly )
		{
			LoadCourseTextureFromResource( courseInfo.CourseThemeName ) ;
		}
		else
		{
			// Bundle requests ask for updates (updateIfAvailable true); the bundle name comes from
			// prefix plus theme name.
			LoadCourseTextureFromBundle( courseIndex, GetCourseTextureName( courseInfo.CourseThemeName ).GetBundleName(), true ) ;
		}
	}
	
	void LoadCourseTextureFromResource( string themeName )
	{
		_forceRequestUnload = false ;
		// The path is prefix plus theme name, e.g. prefix "bg_" and theme "Forest" give
		// "bg_Forest".
		Texture backgroundTex = Resources.Load( GetCourseTextureName( themeName ), typeof( Texture ) ) as Texture ;
		if ( backgroundTex != null )
		{
			CourseUITexture.material.mainTexture = backgroundTex ;
			_courseTextureResource = backgroundTex ;
			EnableDownloadErrorLabel( false ) ;
		}
		else
		{
			EnableDownloadErrorLabel( true ) ;
		}
		
		// Marked ready even when the texture was not found; the error label is then the only sign
		// of failure.
		_isReady 				= true ;
		_courseIndexRequested 	= -1 ;
		
		EnableLoadingIcon( false ) ;
		
		Activate( true ) ;
	}
	
	void LoadCourseTextureFromBundle( int courseIndex, string themeName, bool updateIfAvailable )
	{
		_forceRequestUnload = false ;
		// Passed as customData so the reply says which course it was for.
		CourseTextureInfo backgroundInfo = new CourseTextureInfo( courseIndex, themeName, updateIfAvailable ) ;
		UnityService<BundleDownloadManager>.Instance.LoadBundle( themeName.GetBundleName(), updateIfAvailable, OnLoadTextureSucceeded, OnLoadTextureFailed, backgroundInfo ) ;
	}
	
	void OnLoadTextureSucceeded( BundleInfo bundleInfo, object customData )
	{
		// A reply after destruction or a forced unload is not shown, and its bundle is unloaded at
		// once.
		if ( _isDestroyed || _forceRequestUnload )
		{
			if ( bundleInfo != null )
			{
				bundleInfo.UnloadBundle( true ) ;
			}

			EnableLoadingIcon( false ) ;
			EnableDownloadErrorLabel( true ) ;
			return ;
		}

		CourseTextureInfo courseTextureInfo = customData as CourseTextureInfo ;
		if ( bundleInfo != null && bundleInfo.Asset != null && courseTextureInfo != null )
		{
			// A reply for a course other than the latest request is dropped and its bundle unloaded,
			// unless it is the bundle already shown.
			if ( courseTextureInfo.CourseIndex == _courseIndexRequested )
			{
				Texture backgroundTex = bundleInfo.Asset as Texture ;
				CourseUITexture.material.mainTexture = backgroundTex ;
				// Stored so a later UnloadTexture can release this bundle.
				_courseTextureBundleInfo = bundleInfo ;
				
				// Clearing the request makes any further reply for the same index count as stale.
				_courseIndexRequested = -1 ;
				
				EnableLoadingIcon( false ) ;
				EnableDownloadErrorLabel( false ) ;

				_isReady = true ;

				Activate( true ) ;
			}
			else if ( bundleInfo != _courseTextureBundleInfo )
			{
				bundleInfo.UnloadBundle( true ) ;
			}
		}
		else
		{
			EnableDownloadErrorLabel( true ) ;
			EnableLoadingIcon( false ) ;
		}
	}
	
	/// <summary>
	/// Only the indicators change; _isReady and the object's active state are left as they were.
	/// </summary>
	void OnLoadTextureFailed( BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string errorMsg, object customData )
	{
		EnableLoadingIcon( false ) ;
		EnableDownloadErrorLabel( true ) ;
	}
	
	string GetCourseTextureName( string themeName )
	{
		return _courseTexturePrefix + themeName;
	}
	
	public void FadeCourseTexture( float alpha )
	{
		if ( _isDestroyed )
		{
			return ;
		}

		if ( CourseUITexture != null )
		{
			// RGB stays at 1 and only alpha varies; once SetCourseTexture has run, this writes to
			// the per-instance material copy.
			CourseUITexture.material.SetVector( "_echoRGBA", new Vector4( 1.0f, 1.0f, 1.0f, alpha ) ) ;
		}
	}
	
	public void EnableLoadingIcon( bool enable )
	{
		if ( LoadingIcon != null )
		{
			LoadingIcon.SetActive( enable ) ;
		}
	}
	
	public void EnableDownloadErrorLabel( bool enable )
	{
		if ( DownloadErrorLabel != null )
		{
			DownloadErrorLabel.enabled = enable ;
		}
	}
	
	/// <summary>
	/// Request description carried through the bundle load as customData; only CourseIndex is read
	/// back in the success callback.
	/// </summary>
	public class CourseTextureInfo
	{
		public int		CourseIndex ;
		public string	ThemeName ;
		public bool		UpdateIfAvailable ;
		
		public CourseTextureInfo( int courseIndex, string themeName, bool updateIfAvailable )
		{
			CourseIndex 		= courseIndex ;
			ThemeName 			= themeName ;
			UpdateIfAvailable 	= updateIfAvailable ; 
		}
	}
}

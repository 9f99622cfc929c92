/*
 * Builds and drives the preview golfer in the customization menu: it spawns a preview camera, an
 * arrow object, a club and a body model under a menu root, then applies the chosen items'
 * textures. The body comes either synchronously from Resources or from a bundle whose completion
 * callbacks finish the same setup and report through OnBodyLoadedCB. Each frame, Update first
 * counts down a short delay after a spawn before moving the character onto its anchor, and then
 * turns it while a press that began on the "CharacterRotationPanel" object is dragged. Camera
 * focus is tweened with HOTween between global, hat, shoes and glove anchors, and
 * _inCameraTransition blocks rotation until a tween completes. InitCharacterCamera,
 * InitCharacterArrow and InitCharacterClub must run before a body loads, because the activation
 * and attach steps use those objects without null checks.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// <para>This class is the view controller for the preview character, in the Customization scene.</para>
/// <para>It spawns the preview character and all the control around this character (rotation and zoom in and out).</para>
/// </summary>
/// <see cref="CustomizeManager"/>
public class CharacterDisplay
{
	/// <summary>
	/// Delay in seconds that UpdateActivateCharacter counts after a body spawns before it calls
	/// ActivateCharacter(true); at 60 frames per second this is roughly six frames.
	/// </summary>
	private const float _timeToActivateCharacter	= 0.1f;
	/// <summary>
	/// Number of bundle loads in flight: InitBodyMesh resets it to 0 and raises it to 1, the bundle
	/// callbacks lower it, and each new value is reported to CustomizeManager.
	/// </summary>
	private int _loadingBundleItemCount;
	
	// Character rotation
	private const float _rotationRate	= 1f;
	/// <summary>
	/// True while waiting for the first frame of a new press; that frame does the raycast and
	/// clears it, and a release (or a press that hit something other than the panel) sets it back.
	/// </summary>
	private bool _checkStartPress       = true;
	/// <summary>
	/// Last mouse sample in screen pixels; each frame's drag is measured from it and it is then
	/// moved to the current position, so only new movement counts.
	/// </summary>
	private Vector2 pressStartPosition	= new Vector2();

	// Character zoom
	private const float _cameraZoomTime	= 0.5f;

	// Character joystick arrow speed
	private const float _normalCharacterMovingSpeed	= 0.004f;
	private const float _rightCharacterMovingSpeed	= 0.0025f;

	// Callback for loading bundle
	public delegate void OnBodyLoadedHandler(string bodyName, bool success);
	/// <summary>
	/// Handler for the body load in progress; InitBodyMesh replaces any earlier one, and the
	/// success and failure paths call it with the mesh name and true, or an empty name and false,
	/// and then set it to null.
	/// </summary>
	public OnBodyLoadedHandler OnBodyLoadedCB;

	private GameObject _menuRoot;
	private GameObject _characterArrowPrefab;
	private GameObject _customizationCameraPrefab;
	private GameObject _clubPrefab;

	/// <summary>
	/// Anchor whose world position the character and arrow are snapped to when the character is
	/// attached or activated.
	/// </summary>
	private Transform _characterTransfo;
	/// <summary>
	/// The global anchor is the camera's spawn and reset position; the others are tween targets for
	/// the focused views, and the hat view picks the male or female anchor from the profile gender.
	/// </summary>
	private Transform _globalCameraTransfo;
	private Transform _hatMaleCameraTransfo;
	private Transform _hatFemaleCameraTransfo;
	private Transform _shoesCameraTransfo;
	private Transform _gloveCameraTransfo;
	private Camera _characterCamera;

	/// <summary>
	/// Root of the spawned body model; InitBodyMesh destroys and replaces it, and it is parented
	/// under the menu root.
	/// </summary>
	private GameObject _character;
	private GameObject _characterArrow;
	private GameObject _characterClub;
	private GameObject _loadingIcon;
	
	private Camera _menuCamera;

	private Golfer _golfer;
	private GolferModelCustomization _golferModel;
	
	private Material[] _golferMaterials;
	private Material[] _hatMaterials;

	/// <summary>
	/// Gates UpdateBodyTexture so textures are applied only once _golferModel exists; it stays
	/// false while a bundle body downloads.
	/// </summary>
	private bool	_bodyIsLoaded				= false;
	/// <summary>
	/// Set by InitHatMesh; gates the hat and hair texture updates.
	/// </summary>
	private bool	_hatIsLoaded				= false;
	private float	_currentTimeToActivateCharacter = 0f;
	private bool	_startTimerToActivate			= false;
	/// <summary>
	/// True only while the current press started on the rotation panel.
	/// </summary>
	private bool	_canRotate						= false;
	/// <summary>
	/// True from the start of a camera tween until its OnComplete runs; rotation input is ignored
	/// meanwhile, and callers read it through InCameraTransition.
	/// </summary>
	private bool	_inCameraTransition				= false;

	/// <summary>
	/// The GoTo camera methods compare against this to skip a tween to the view that is already
	/// selected; ResetCameraPosition sets GLOBAL without tweening.
	/// </summary>
	private enum CameraState
	{
		GLOBAL = 0,
		HAT,
		SHOES,
		GLOVE,
		COUNT,
	}
	private CameraState _currentCameraState;
	
	/// <summary>
	/// The character and arrow base positions are rewritten to the anchor position whenever the
	/// character is attached or activated.
	/// </summary>
	private Vector3	_baseCharacterPosition;
	private Vector3 _baseArrowPosition;
	private Vector3 _basePanelRightPosition;
	private Vector3 _baseCharacterRightPosition;
	private Vector3 _baseArrowRightPosition;

	/// <summary>
	/// Viewport x and width of the spawned camera's rect, read once in InitCharacterCamera.
	/// </summary>
	private float	_baseCameraViewPortX;
	private float	_baseCameraViewPortWidth;


    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="menuRoot">root of the menu</param>
    /// <param name="menuOwner">menu owning this controller (for Preload)</param>
    /// <param name="customizationCameraPrefab">the camera used for the preview character</param>
    /// <param name="characterArrowPrefab">the joystick used for the preview character</param>
	public CharacterDisplay(	GameObject menuRoot, GameObject menuOwner,
								GameObject customizationCameraPrefab,
								Transform CharacterTransfo,
								Transform GlobalCameraTransfo,
								Transform HatMaleCameraTransfo,
								Transform HatFemaleCameraTransfo,
								Transform ShoesCameraTransfo,
                                Transform GloveCameraTransfo,
								Camera menuCamera,
								GameObject characterArrowPrefab,
								GameObject clubPrefab,
								GameObject loadingIcon)
	{
		// Only stores references; nothing is spawned until the Init and InitBodyMesh methods run.
		_menuRoot						= menuRoot;
		_customizationCameraPrefab		= customizationCameraPrefab;

		_characterTransfo				= CharacterTransfo;
		_globalCameraTransfo			= GlobalCameraTransfo;
		_hatMaleCameraTransfo			= HatMaleCameraTransfo;
		_hatFemaleCameraTransfo         = HatFemaleCameraTransfo;
        _shoesCameraTransfo				= ShoesCameraTransfo;
        _gloveCameraTransfo             = GloveCameraTransfo;

        _menuCamera = menuCamera;
		_characterArrowPrefab = characterArrowPrefab;
		_clubPrefab = clubPrefab;
		_loadingIcon = loadingIcon;
	}

    /// <summary>
    /// Lets callers wait for a camera tween to finish before acting.
    /// </summary>
    public bool InCameraTransition
	{
		get { return _inCameraTransition; }
	}

    /// <summary>
    /// The root of the preview character
    /// </summary>
    public GameObject Character
    {
        get { return _character; }
    }

    /// <summary>
    /// Called when this controller is discarded in the customization menu.
    /// </summary>
	public void OnDestroy()
	{
		// The golfer instance is torn down through its own method before the GameObjects are
		// destroyed.
		if(_golfer != null)
		{
			_golfer.DestroyGolferInstance();
			_golfer = null;
		}
		
		GameObject.Destroy(_characterClub);
		GameObject.Destroy(_characterArrow);
		GameObject.Destroy(_character);
		// Dereferences the camera, so InitCharacterCamera must have run before this.
		GameObject.Destroy(_characterCamera.gameObject);
		
		_characterClub = null;
		_characterArrow = null;
		_character = null;
		_characterCamera = null;
		_golferModel = null;
	}

	/// <summary>
	/// Called once per frame by the owner; runs the activation delay first and then the drag
	/// rotation.
	/// </summary>
	public void Update(bool isFocusInGlobalView)
	{
		UpdateActivateCharacter();
		UpdateCharacterRotation(isFocusInGlobalView);
	}

    /// <summary>
    /// checks how long to activate the character
    /// </summary>
    public void UpdateActivateCharacter()
	{
		// Accumulates Time.deltaTime; with frames of 0.04 s the total is 0.08 after two frames and
		// 0.12 after three, so the third frame resets the timer and activates the character.
		if(_startTimerToActivate == true)
		{
			_currentTimeToActivateCharacter += Time.deltaTime;
			if(_currentTimeToActivateCharacter >= _timeToActivateCharacter)
			{
				_startTimerToActivate = false;
				_currentTimeToActivateCharacter = 0f;
				// Activation only moves the character back when the preview camera is enabled;
				// otherwise it stays parked.
				ActivateCharacter(true);
			}
		}
	}

    /// <summary>
    /// update the rotation of the preview character
    /// </summary>
	public void UpdateCharacterRotation(bool isFocusInGlobalView)
	{
        // Rotation needs a spawned golfer, an enabled preview camera and no running camera tween.
        if(_golfer != null && _characterCamera != null && _characterCamera.enabled && !_inCameraTransition)
        {
            if(UnityService<InputController>.Instance.IsPressing)
            {
                Vector2 drag = new Vector2();
                // On the first frame of a press, a ray is cast from the menu camera through the
                // press start position for up to 100 units. If it hits nothing, the flags stay as
                // they are, so _canRotate keeps the false set at the last release.
                if (_checkStartPress == true)
                {
                    _checkStartPress = false;
                    pressStartPosition = UnityService<InputController>.Instance.PressStartPosition;
                    Ray touchRay = _menuCamera.ScreenPointToRay(pressStartPosition);
                    RaycastHit hitInfo;
                    if (Physics.Raycast(touchRay, out hitInfo, 100f))
                    {
                        if (hitInfo.transform.gameObject.name == "CharacterRotationPanel")
                        {
                            _canRotate = true;
                        }
                        else
                        {
                            // A hit on any other object sets _checkStartPress back to true, so the
                            // raycast is repeated on each frame of this press.
                            _canRotate = false;
                            _checkStartPress = true;
                            pressStartPosition = new Vector2();
                        }
                    }
                }
                // Mouse
                if (Input.GetMouseButton(0))
                {
                    Vector2 mousePos = Input.mousePosition;
                    // Example: the stored position has x 200 and the mouse is at x 230, so drag.x
                    // is 30 and the character turns -30 degrees about Y at rate 1; the next frame
                    // measures from 230.
                    drag = mousePos - pressStartPosition;
                    pressStartPosition = mousePos;
                }
                // Touches
                else if (Input.touchCount > 0)
                {
                    // Touch input uses Unity's own per-frame deltaPosition, so no stored position
                    // is needed.
                    Touch touch = Input.GetTouch(0);
                    drag = touch.deltaPosition;
                }

                // Rotate
                if(_canRotate)
                    _character.transform.Rotate(0f, -drag.x * _rotationRate, 0f);
            }
            else
            {
                // Release clears both flags so the next press starts with a fresh raycast.
                _canRotate = false;
                _checkStartPress = true;
                pressStartPosition = new Vector2();
            }
        }
	}

	public void ResetCharacterRotation()
	{
		// Does nothing when no body has been spawned.
		if(_character != null)
		{
			_character.transform.rotation = new Quaternion();
		}
	}

    /// <summary>
    /// Reattach the preview character to the menu root after a character instantiation
    /// It plays the idle animation for the character when reattaching.
    /// </summary>
	public void AttachCharacterToMenu()
	{
		_character.transform.parent = null;
		_character.transform.parent = _menuRoot.transform;
		// Position is set in world space after reparenting, so the character lands on the anchor
		// whatever the menu root's transform is.
		_character.transform.position = _characterTransfo.position;
		
		_character.transform.eulerAngles = new Vector3(0f, 0f, 0f);
		
		if(_golfer != null)
		{
			_golfer.EnableClubContainer(false);

			// The animator's Gender float is 0 for male and 1 otherwise, taken from the current
			// profile.
			if(UnityService<PersistentManager>.Instance.ProfileCustomization.Gender == GolferGender.Male)
			{
				_golfer.GolferAnimator.SetFloat("Gender", 0f);
			}
			else
			{
				_golfer.GolferAnimator.SetFloat("Gender", 1f);
			}
			
			_golfer.PlayAnim(Golfer.AnimState.CustomizationIdle, Golfer.AnimSubState.None);
		}
		
		// The arrow follows the character's position, the club is hidden and the arrow is shown.
		_characterArrow.transform.position = _character.transform.position;
		_baseArrowPosition = _character.transform.position;
		_baseCharacterPosition = _characterTransfo.position;

		EnableCharacterClub(false);
		_characterArrow.SetActive(true);
	}

    /// <summary>
    /// Active or deactive the preview character
    /// </summary>
    /// <param name="activate">do we active the character?</param>
	public void ActivateCharacter(bool activate)
	{
		// Deactivating parks the character at (0, -100, 0) and hides the arrow.
		if(activate == false)
		{
			_character.transform.position = new Vector3(0f, -100f, 0f);
			_characterArrow.SetActive(false);
		}
		else
		{
			if(_characterCamera.enabled)
			{
				_character.transform.position = _characterTransfo.position;
				_characterArrow.transform.position = _character.transform.position;
				_baseArrowPosition = _character.transform.position;
				_baseCharacterPosition = _characterTransfo.position;
				
				_characterArrow.SetActive(true);
			}
		}
	}

    /// <summary>
    /// Timer for activating the character
    /// </summary>
	public void StartTimerToActivateCharacter()
	{
		// Resetting the timer here makes a repeated call restart the full delay; the character is
		// parked until the delay ends.
		_startTimerToActivate = true;
		_currentTimeToActivateCharacter = 0f;
		
		_character.transform.position = new Vector3(0f, -100f, 0f);
		_characterArrow.SetActive(false);
	}

    /// <summary>
    /// Instantiate the preview camera 
    /// </summary>
	public void InitCharacterCamera()
	{
		// The camera spawns at the global anchor and stays disabled until
		// EnableCharacterCamera(true); if the cast yields null, no field is set.
		GameObject cameraGo = GameObject.Instantiate(_customizationCameraPrefab, _globalCameraTransfo.position, Quaternion.identity) as GameObject;
		if(cameraGo != null)
		{
			// Uses the legacy camera shortcut property to get the Camera component.
			_characterCamera = cameraGo.camera;
			_characterCamera.enabled = false;
          
			_characterCamera.transform.parent = _menuRoot.transform;
			
			_baseCameraViewPortWidth = _characterCamera.rect.width;
			_baseCameraViewPortX = _characterCamera.rect.x;
			
			_currentCameraState = CameraState.GLOBAL;
		}
	}
	
	public void InitCharacterArrow()
	{
		// The guard keeps an existing arrow, so repeated calls create it only once.
		if(_characterArrow == null)
		{
			_characterArrow = GameObject.Instantiate(_characterArrowPrefab, new Vector3(355f, -415f, 0f), Quaternion.identity) as GameObject;
			_characterArrow.transform.eulerAngles = new Vector3(-7.5f, 0f, 0f);
			_characterArrow.transform.parent = _menuRoot.transform;
        }
	}
	
	public void InitCharacterClub()
	{
		if (_characterClub == null)
		{
			// The club spawns hidden at the origin and is not parented until AttachClub runs.
			_characterClub = GameObject.Instantiate(_clubPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			_characterClub.SetActive(false);
		}
	}

	public void AttachClub()
	{
		// Needs a spawned body, because the joint "joint_WeaponLT_01" is looked up under
		// _character.
		Utilities.AttachObjectToTarget(_characterClub.transform, _character.FindChild("joint_WeaponLT_01"));
		// Scale is set back to one after attaching.
		_characterClub.transform.localScale = Vector3.one;
	}

	public void EnableCharacterClub(bool enable)
	{
		_characterClub.SetActive(enable);
	}
	
	public void EnableCharacterCamera(bool enabled, bool resetCameraPosition = true, bool resetCharacterRotation = true)
	{
        // Does nothing without a camera. Disabling can reset the camera position and the character
        // rotation; enabling hides the loading icon.
        if (_characterCamera != null)
        {
			_characterCamera.enabled = enabled;

			if(!enabled)
			{
				if(resetCameraPosition)
					ResetCameraPosition();
				if(resetCharacterRotation)
					ResetCharacterRotation();
			}
			else
			{
				_loadingIcon.SetActive(false);
			}
        }
	}

    /// <summary>
    /// Instantiate the preview character aka the GolferModelCustomization gameobject
    /// It loads the prefab from the Resources folder or from a bundle
    /// </summary>
    /// <param name="topItem">the top item to apply to the preview character</param>
    /// <param name="bottomItem">the bottom item to apply to the preview character</param>
    /// <param name="gloveItem">the glove item to apply to the preview character</param>
    /// <param name="shoeItem">the shoe item to apply to the preview character</param>
    /// <param name="headItem">the head item to apply to the preview character</param>
    /// <param name="callback">callback to call when the instantiation ends</param>
	public void InitBodyMesh(ItemInfo topItem, ItemInfo bottomItem, ItemInfo gloveItem, ItemInfo shoeItem, ItemInfo headItem, OnBodyLoadedHandler callback)
	{
		// Any earlier body is destroyed first, and _bodyIsLoaded is cleared so texture calls are
		// ignored until the new one is ready.
		if(_character != null && _golfer != null)
		{
			_bodyIsLoaded = false;
			_golfer.DestroyGolferInstance();
			_golfer = null;
			
			GameObject.Destroy(_character);
		}
		
		// Any earlier handler is dropped, so only this call's callback is notified.
		if(OnBodyLoadedCB != null)
		{
			OnBodyLoadedCB = null;
		}
		OnBodyLoadedCB += callback;

        // The mesh is chosen by profile gender and by the body-type support of the top and bottom
        // items; null means there is no matching mesh, so the load fails at once with an empty
        // name.
        SpecificMeshInfo specificMeshInfo = UnityService<CustomizeManager>.Instance.GetSpecificMeshInfoByBodyType(UnityService<PersistentManager>.Instance.ProfileCustomization.Gender, topItem.TopBodyTypeSupport, bottomItem.BottomBodyTypeSupport);
        if (specificMeshInfo == null)
		{
			OnBodyLoadedCB(string.Empty, false);
			OnBodyLoadedCB = null;
			return;
		}

        // Resources branch: it loads synchronously from a gender folder plus FullMeshName and
        // finishes before returning.
        if (specificMeshInfo.IsBundle == false)
		{
			string path = string.Empty;
			bool isMale = false;
		
			if(UnityService<PersistentManager>.Instance.ProfileCustomization.Gender == GolferGender.Male)
			{
				isMale = true;
				path = "Customization/Asset/Male/Prefabs/Body/";
			}
			else
			{
				isMale = false;
                path = "Customization/Asset/Female/Prefabs/Body/";
			}
            path += specificMeshInfo.FullMeshName;

			UnityEngine.Object resource = Resources.Load(path, typeof(GameObject));
			// The body spawns at the anchor, and StartTimerToActivateCharacter then parks it until
			// the delay passes.
			_character = GameObject.Instantiate(resource, _characterTransfo.position, Quaternion.identity) as GameObject;
			
			StartTimerToActivateCharacter();
			
			_character.transform.parent = _menuRoot.transform;
			_golfer = _character.GetComponent<Golfer>();
            _golferModel = _character.GetComponent<GolferModelCustomization>();
			
			if(_golfer != null)
			{
				_golfer.EnableClubContainer(false);
			
				if(isMale == true)
				{
					_golfer.GolferAnimator.SetFloat("Gender", 0f);
				}
				else
				{
					_golfer.GolferAnimator.SetFloat("Gender", 1f);
				}
				
				_golfer.PlayAnim(Golfer.AnimState.CustomizationIdle, Golfer.AnimSubState.None);
			}
			
			// Set before the texture updates because UpdateBodyTexture checks it; the bundle path
			// applies the items in the same order.
			_bodyIsLoaded = true;
			
			UpdateBodyTexture(bottomItem);
			UpdateBodyTexture(shoeItem);
			UpdateBodyTexture(topItem);
			UpdateBodyTexture(headItem);
			UpdateBodyTexture(gloveItem);
			
			// The handler is called once and then cleared.
			OnBodyLoadedCB(specificMeshInfo.FullMeshName, true);
			OnBodyLoadedCB = null;
		}
		else
		{
			// Bundle branch: the count is reset and raised to 1, and the custom data carries the
			// items, gender and mesh info so OnLoadPrefabBundleSucceeded can finish the same setup
			// later.
			_bodyIsLoaded = false;
			_loadingBundleItemCount = 0;
			UnityService<CustomizeManager>.Instance.OnLoadingBundleItemCountChanged(++_loadingBundleItemCount);
			CustomizeManager.BundleBodyPrefabCustomData customData = new CustomizeManager.BundleBodyPrefabCustomData(
				null, bottomItem, shoeItem, topItem, headItem, gloveItem, null, null, UnityService<PersistentManager>.Instance.ProfileCustomization.Gender,
				specificMeshInfo, MeshType.Body, !WWWStashboard.IsServerNotReachable);
			UnityService<BundleDownloadManager>.Instance.LoadBundle(specificMeshInfo.FullMeshName, false, OnLoadPrefabBundleSucceeded, OnLoadPrefabBundleFailed, customData);
		}
	}

    /// <summary>
    /// Instantiate the hat and the hair on the preview character
    /// It loads the hat outside the GolferModellCustomization instantiation
    /// </summary>
    /// <param name="hatItem">the hat item to instantiate</param>
    /// <param name="hairItem">the hair item to instantiate</param>
    public void InitHatMesh(ItemInfo hatItem, HairItemInfo hairItem)
    {
		// Both branches set _hatIsLoaded and use _golferModel, so a body must already be loaded.
		// The non-bundle branch destroys the hat when CustomizeManager returns an empty path; the
		// bundle branch passes an empty name.
		if(hatItem.IsBundle == false)
        {
            _hatIsLoaded = true;

            string fullMeshName = UnityService<CustomizeManager>.Instance.GetHatPrefabPath(hatItem, GolferGender.COUNT);
			
			if(!string.IsNullOrEmpty(fullMeshName))
			{
                _golferModel.SetHat(fullMeshName, hatItem, hairItem, UnityService<PersistentManager>.Instance.ProfileCustomization.Gender);
			}
			else
			{
				_golferModel.DestroyHat();
			}
		}
		else
		{
            _hatIsLoaded = true;
            _golferModel.SetHat(string.Empty, hatItem, hairItem, UnityService<PersistentManager>.Instance.ProfileCustomization.Gender);
        }
    }

    /// <summary>
    /// a dynamic version from the body
    /// </summary>
	private void OnLoadPrefabBundleSucceeded(BundleInfo assetInfo, System.Object customData)
    {
        if (assetInfo != null)
        {
            // Compares exact types, so a subclass of BundleBodyPrefabCustomData would not match.
            if (customData.GetType() == typeof(CustomizeManager.BundleBodyPrefabCustomData))
            {
                CustomizeManager.BundleBodyPrefabCustomData data = customData as CustomizeManager.BundleBodyPrefabCustomData;
                // A missing asset or missing data is reported as a failure and lowers the count.
                if (assetInfo.Asset == null || data == null)
                {
                    OnBodyLoadedCB(string.Empty, false);
                    UnityService<CustomizeManager>.Instance.OnLoadingBundleItemCountChanged(--_loadingBundleItemCount);
                    return;
                }

                GameObject prefab = assetInfo.Asset as GameObject;
                if (prefab != null)
                {
                    if (data.MeshType == MeshType.Body)
                    {
						// The body uses the gender captured in the custom data when the load
						// began, not the profile's gender at completion.
						UnityService<CustomizeManager>.Instance.OnLoadingBundleItemCountChanged(--_loadingBundleItemCount);
                        // Spawned without a position; the activation timer later moves it to the
                        // anchor.
                        _character = GameObject.Instantiate(prefab) as GameObject;

                        StartTimerToActivateCharacter();

                        _character.transform.parent = _menuRoot.transform;
                        _golfer = _character.GetComponent<Golfer>();
                        _golferModel = _character.GetComponent<GolferModelCustomization>();

                        if (_golfer != null)
                        {
                            _golfer.EnableClubContainer(false);

                            if (data.InGender == GolferGender.Male)
                            {
                                _golfer.GolferAnimator.SetFloat("Gender", 0f);
                            }
                            else
                            {
                                _golfer.GolferAnimator.SetFloat("Gender", 1f);
                            }

                            _golfer.PlayAnim(Golfer.AnimState.CustomizationIdle, Golfer.AnimSubState.None);
                        }

                        _bodyIsLoaded = true;

                        UpdateBodyTexture(data.BottomItem);
                        UpdateBodyTexture(data.ShoeItem);
                        UpdateBodyTexture(data.TopItem);
                        UpdateBodyTexture(data.HeadItem);
                        UpdateBodyTexture(data.GloveItem);
						
						OnBodyLoadedCB(data.MeshInfo.FullMeshName, true);
                    }
                }
                else
                {
                    OnBodyLoadedCB(string.Empty, false);
                    UnityService<CustomizeManager>.Instance.OnLoadingBundleItemCountChanged(--_loadingBundleItemCount);
                }
            }
        }
        else
        {
            OnBodyLoadedCB(string.Empty, false);
            UnityService<CustomizeManager>.Instance.OnLoadingBundleItemCountChanged(--_loadingBundleItemCount);
        }

        // The handler is cleared after whichever branch ran.
        OnBodyLoadedCB = null;
    }

    /// <summary>
    /// a dynamic version for the body
    /// </summary>
	private void OnLoadPrefabBundleFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string errorMsg, System.Object customData)
    {
        // A failed bundle load reports failure, clears the handler and lowers the count.
        OnBodyLoadedCB(string.Empty, false);
        OnBodyLoadedCB = null;
        UnityService<CustomizeManager>.Instance.OnLoadingBundleItemCountChanged(--_loadingBundleItemCount);
    }
	
	/// <summary>
	/// Update the body texture and color of the preview character of the specified item. 
	/// </summary>
	/// <param name="item">the item to apply to the character's body</param>
	public void UpdateBodyTexture(ItemInfo item)
    {
        // Ignored until a body is loaded.
        if (_bodyIsLoaded)
        {
            _golferModel.UpdateSpecificBodyTexture(item, UnityService<PersistentManager>.Instance.ProfileCustomization.Gender);
        }
    }

	/// <summary>
	/// Update the hat texture and color of the preview character of the specified item.
	/// </summary>
	/// <param name="item">the hat item</param>
	public void UpdateHatTexture(ItemInfo item)
    {
        // Ignored until InitHatMesh has run.
        if (_hatIsLoaded)
        {
            _golferModel.UpdateHatTexture(item, UnityService<PersistentManager>.Instance.ProfileCustomization.Gender, true);
        }
    }

	/// <summary>
	/// Update the hat's hair texture and color of the preview character of the specified item.
	/// </summary>
	/// <param name="hairItem">the hair item</param>
	public void UpdateHairTexture(ItemInfo hatItem, HairItemInfo hairItem)
    {
        if (_hatIsLoaded)
        {
            _golferModel.UpdateHairTexture(hatItem, hairItem);
        }
    }
	
	/// <summary>
	/// Move back the preview camera at its original position
	/// </summary>
	public void ResetCameraPosition()
    {
        // Jumps instantly without tweening and records GLOBAL, so a later GoToGlobalCamera does
        // nothing.
        if (_characterCamera != null)
        {
			_characterCamera.transform.position = _globalCameraTransfo.position;

			_currentCameraState = CameraState.GLOBAL;
        }
    }

	/// <summary>
	/// Move the camera to the global view
	/// </summary>
	public void GoToGlobalCamera()
	{
		// Each GoTo camera method skips the request when that view is already selected. Otherwise
		// it records the new state and the transition flag, then tweens the camera position over
		// 0.5 s with EaseInOutExpo; the flag is cleared in OnComplete.
		if(_currentCameraState != CameraState.GLOBAL)
		{
			_currentCameraState = CameraState.GLOBAL;
			_inCameraTransition = true;

			HOTween.To(_characterCamera.transform, _cameraZoomTime, new TweenParms().Prop("position", _globalCameraTransfo.position).Ease(EaseType.EaseInOutExpo).OnComplete(
				delegate()
				{
					// Shows the arrow again when the tween completes, because GoToShoesCamera
					// hides it.
					if(!_characterArrow.activeSelf)
						_characterArrow.SetActive(true);
					_inCameraTransition = false;
				}));
		}
	}
	
	/// <summary>
	/// Move the camera to the hat focus
	/// </summary>
	public void GoToHatCamera()
	{
		if(_currentCameraState != CameraState.HAT)
		{
			_currentCameraState = CameraState.HAT;
			_inCameraTransition = true;

            Vector3 finalPosition = Vector3.zero;
            // The hat anchor is chosen by the profile gender at the time of the call.
            if (UnityService<PersistentManager>.Instance.ProfileCustomization.Gender == GolferGender.Male)
			    finalPosition = _hatMaleCameraTransfo.position;
            else
                finalPosition = _hatFemaleCameraTransfo.position;

            HOTween.To(_characterCamera.transform, _cameraZoomTime, new TweenParms().Prop("position", finalPosition).Ease(EaseType.EaseInOutExpo).OnComplete(
                delegate()
                {
					_inCameraTransition = false;
                }));
		}
	}
	
	/// <summary>
	/// Move the camera to the shoes focus
	/// </summary>
	public void GoToShoesCamera()
	{
		if(_currentCameraState != CameraState.SHOES)
		{
			// The arrow is hidden at the start; it is shown again by GoToGlobalCamera's
			// completion, or by AttachCharacterToMenu and ActivateCharacter.
			_characterArrow.SetActive(false);
			_currentCameraState = CameraState.SHOES;
			_inCameraTransition = true;

			HOTween.To(_characterCamera.transform, _cameraZoomTime, new TweenParms().Prop("position", _shoesCameraTransfo.position).Ease(EaseType.EaseInOutExpo).OnComplete(
				delegate()
				{
					_inCameraTransition = false;
                }));
		}
	}
	
	/// <summary>
	/// Works like the hat view but leaves the arrow as it is.
	/// </summary>
	public void GoToGloveCamera()
	{
		if(_currentCameraState != CameraState.GLOVE)
		{
			_currentCameraState = CameraState.GLOVE;
			_inCameraTransition = true;

			HOTween.To(_characterCamera.transform, _cameraZoomTime, new TweenParms().Prop("position", _gloveCameraTransfo.position).Ease(EaseType.EaseInOutExpo).OnComplete(
				delegate()
				{
					_inCameraTransition = false;
                }));
		}
	}
}

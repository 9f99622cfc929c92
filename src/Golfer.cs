/*
 * Drives the golfer character's Animator through per-state scripts that are found once in a
 * spawned animation prefab and keyed by AnimState. PlayAnim and its overloads call SetAnimState,
 * which exits the previous script and writes the new state's number to the AnimationID parameter,
 * and then they enter the new script. Each frame, Update feeds the current script the layer-0
 * state info and marks the state activated once the Animator really plays the expected clip. Timed
 * and completion callbacks are registered on the scripts, and the drive helpers pick a shot
 * animation from the distance between the ball and the target.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Golfer.cs
/// - Manages animation of the golfer character.
/// </summary>
public class Golfer : ManagerSingleton<Golfer>
{
	// This is the prefab that has all animation routed to a scene gameobject. The fuse model will get it's
	// animation data from this gameobject.
	public Transform GolferAnimPrefab;
	
	/// <summary>
	/// Animation State
	/// </summary>
	/// (Please add new states in chronological order since the position is serialized in the level data)
	public enum AnimState
	{
		/// <summary>
		/// Idle is -1 and has no script. Update, SetAnimState's exit step and the
		/// Register/Unregister methods skip it before they index _animStates.
		/// </summary>
		Idle = -1,
		/// <summary>
		/// Values are cast to int and written to the Animator's integer parameters, so renumbering
		/// changes what the controller receives. Members without a value continue from the previous
		/// one: DriveStand is 1, DriveStandIn is 2 and Swing is 3.
		/// </summary>
		DriveSetup = 0,
		DriveStand,
		DriveStandIn,
		Swing,
		StrongChip = 5,
		MediumChip,
		SmallChip,
		PuttSetup = 9,		// 9.   setup		idle, aim
		PuttStand,
		PuttIn,				// 11. execute		put
		PuttShort,
		PuttMedium,
		PuttLong,
		Emotion = 20,
		CustomizationIdle = 30,
		MainMenuPose = 40
	};

	/// <summary>
	/// Animation Sub State
	/// </summary>
	/// (Will be serialized in level files. Please always add new states at the end to keep serialization safe.)
	public enum AnimSubState
	{
		/// <summary>
		/// None (-1) is the default sub-state for PlayAnim. Members without a value continue from
		/// the previous one, so Victory03 is 1 and BadShot03 is 7.
		/// </summary>
		None = -1,
		Victory01 = 0,
		Victory03,
		Victory04,
		Failure01,
		Failure02,
		BadShot01,
		BadShot02,
		BadShot03,
		DriveWoodSlope = 22,
		DriveIronSlope,
		PuttStand = 25,
		PuttStandClose,
		PuttInAim = 30,
		PuttInLaunch,
	};
	
	private Transform _cachedTransform;
	private Transform _pelvisTransform;
	private Transform _leftFootTransform;
	private Transform _rightFootTransform;
	private Transform _clubsContainer;
	private Projector _blobShadowProjector;
	
	private Animator _animator;
	
	/// <summary>
	/// The state most recently requested through SetAnimState. JumpToNextState can reset it to Idle
	/// on its own.
	/// </summary>
	private AnimState _curAnimState = AnimState.Idle;
	
	// The one that has animation events right now
	private AnimState _activeAnimState = AnimState.Idle;
	
	
	// store all animation states
	private Dictionary<AnimState, BaseAnimState> _animStates = new Dictionary<AnimState, BaseAnimState>();
	
	
	// store all animation hashes
	private Dictionary<AnimState, int> _animNameHash = new Dictionary<AnimState, int>();
	
	// used to do a nicer feature: allow player to playing an emotion anim right before drive ball.
	private bool _animStateActivated = false;
	
	/// <summary>
	/// Speed saved by PauseAnim. A value of 0 means no speed is saved, and ResumeAnim then falls
	/// back to 1.
	/// </summary>
	private float _prePauseAnimatorSpeed = 0.0f;

	public GolferModelCustomization customization;

	public Transform CachedTransform
	{
		get
		{
			if (_cachedTransform == null)
			{
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}

	public Transform PelvisTransform
	{
		get
		{
			return _pelvisTransform;
		}
	}
	
	public Transform LeftFootTransform
	{
		get
		{
			return _leftFootTransform;
		}
	}
	
	public Transform RightFootTransform
	{
		get
		{
			return _rightFootTransform;
		}
	}

	/// <summary>
	/// Looked up lazily among the children. If no Projector exists, the field stays null and the
	/// lookup runs again on each access.
	/// </summary>
	Projector BlobShadowProjector
	{
		get
		{
			if(_blobShadowProjector == null)
			{
				_blobShadowProjector = CachedTransform.GetComponentInChildren<Projector>();
			}
			return _blobShadowProjector;
		}
	}
	
	public AnimState CurAnimState
	{
		get { return _curAnimState; }
	}
	
	public AnimState ActiveAnimState
	{
		get { return _activeAnimState; }
	}
	
	public bool IsAnimStateActivated
	{
		get { return _animStateActivated; }
	}
	
	/// <summary>
	/// These typed accessors throw if no script was registered for the state, and they return null
	/// if the registered script is of another type.
	/// </summary>
	public DriveStandInAnimState DriveStandInAnim
	{
		get 
		{
			return GetAnim<DriveStandInAnimState>(AnimState.DriveStandIn); 
		}
	}

	public SmallChipAnimState SmallChipAnim
	{
		get
		{
			return GetAnim<SmallChipAnimState>(AnimState.SmallChip);
		}
	}
	
	public MediumChipAnimState MediumChipAnim
	{
		get
		{
			return GetAnim<MediumChipAnimState>(AnimState.MediumChip);
		}
	}
	
	public StrongChipAnimState StrongChipAnim
	{
		get
		{
			return GetAnim<StrongChipAnimState>(AnimState.StrongChip);
		}
	}
	
	public SwingAnimState SwingAnim
	{
		get
		{
			return GetAnim<SwingAnimState>(AnimState.Swing);
		}
	}
	

	
	public PuttInAnimState PuttInAnim
	{
		get 
		{
			return GetAnim<PuttInAnimState>(AnimState.PuttIn);
		}
	}
	

	
	public EmotionAnimState EmotionAnim
	{
		get 
		{
			return GetAnim<EmotionAnimState>(AnimState.Emotion);
		}
	}
	
	/// <summary>
	/// The animator component of the golfer character
	/// </summary>
	public Animator GolferAnimator
	{
		get { return _animator; }
	}
	
	GolferAnimSetting _animSetting;
	
	public GolferAnimSetting AnimSetting
	{
		get { return _animSetting; }
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		_animator = GetComponent<Animator>();
		
		// Each Golfer spawns its own copy of the animation prefab. The state scripts, the
		// settings, the cameras and the clubs are all taken from this copy.
		Transform anim = (Transform)GameObject.Instantiate(GolferAnimPrefab);
		anim.AttachToParent(CachedTransform);
		
		// Load all anime state scripts
		BaseAnimState[] allAnimStates = anim.gameObject.GetComponentsInChildren<BaseAnimState>();
		foreach(BaseAnimState animState in allAnimStates)
		{
			// Dictionary.Add throws if two scripts in the prefab report the same AnimState, so
			// each state needs exactly one script.
			_animStates.Add(animState.AnimState, animState);
			_animNameHash.Add(animState.AnimState, Animator.StringToHash(animState.AnimName));
			// Every script gets the shared Animator and this Golfer before any PlayAnim call can
			// reach it.
			animState.Init(_animator, this);
		}

		// Load anim settings
		
		_animSetting = anim.gameObject.GetComponentInChildren<GolferAnimSetting>();
		
		// Set fuse model camera root
		Transform char_transform = base.gameObject.FindChild("joint_Char");
		// The prefab's Cameras node is moved under the character joint only when that joint
		// exists. Otherwise it stays under the spawned prefab.
		if(char_transform != null)
		{
			Transform animCamera = anim.FindChild("Cameras");
			animCamera.parent = char_transform;
		}
		
		Transform lt_01 = base.gameObject.FindChild("joint_WeaponLT_01");
		if(lt_01 != null)
		{
			// EnableClubContainer relies on this assignment. When the left weapon joint is absent,
			// _clubsContainer stays null.
			_clubsContainer = anim.FindChild("Clubs");
			_clubsContainer.AttachToParent(lt_01);
		}
		
		_pelvisTransform = gameObject.FindChild("joint_Pelvis_01");
		_leftFootTransform = gameObject.FindChild("joint_ToeLT_01");
		_rightFootTransform = gameObject.FindChild("joint_ToeRT_01");
	}
	
	protected override void OnDestroy ()
	{		
		customization = null;
	}


	public void Update()
	{

		if(_curAnimState!= AnimState.Idle)
		{
			// Layer 0 is the only layer read. The script receives the state info before Execute
			// runs, so Execute sees this frame's Animator state.
			_animStates[_curAnimState].AnimStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
			_animStates[_curAnimState].Execute();
			
			// Check current animation id has switched to our desired animation
			// Check heeting to animation state that use the current state.
			if(_animStates[_curAnimState].AnimStateInfo.nameHash == _animNameHash[_curAnimState])
			{
				
				_animator.SetInteger("CurrentAnimationID", (int)_curAnimState);
				
				// Try to execute anim notification
				_animStates[_curAnimState].AnimNotification();
				
				_animStateActivated = true;
			}
		}
		
		// ActiveExecute can keep running after JumpToNextState sets the current state to Idle,
		// because _activeAnimState and the flag are left untouched there.
		if(_animStateActivated && _activeAnimState != AnimState.Idle)
		{
			_animStates[_activeAnimState].ActiveExecute();
		}
	}
		
	/// <summary>
	/// When playing an anim have to follow all the rules in anim state entrance guard in base anim state.
	/// And make sure quit old animation state properly.
	/// </summary>
	public void PlayAnim(AnimState state, AnimSubState subState = AnimSubState.None)
	{
		// SetAnimState returns early when the state is unchanged, yet OnEnter still runs.
		// Replaying the same state re-enters its script without OnExit, without a new AnimationID
		// write and without clearing the activation flag.
		SetAnimState(state, subState);
		_animStates[state].OnEnter(subState);
	}
	
	
	public void PlayAnim(AnimState state, AnimSubState subState, float desireRatio, Vector3 forward)
	{
		SetAnimState(state, subState);
		_animStates[state].OnEnter(subState, desireRatio, forward);
	}
	
	public void PlayAnim(AnimState state, AnimSubState subState, 
	                     BaseAnimState.OnAnimHandler event1Callback, 
	                     BaseAnimState.OnAnimHandler event2Callback)
	{
		SetAnimState(state, subState);
		_animStates[state].OnEnter(subState, event1Callback, event2Callback);
	}
	
	void SetAnimState(AnimState state, AnimSubState subState, float normalizedTime = 0)
	{
		if(_curAnimState == state)
		{
			return;
		}
		
		// The old script is exited before the Animator parameter changes. It is skipped for Idle
		// because Idle has no script.
		if(_curAnimState != AnimState.Idle)
		{
			_animStates[_curAnimState].OnExit();
		}
		    
		_animator.SetInteger("AnimationID", (int)state);
		_curAnimState = state;
		
		_activeAnimState = state;
		// The flag is cleared so that Update waits until the Animator reaches the new clip before
		// it calls ActiveExecute again.
		_animStateActivated = false;
	}
	
	/// <summary>
	/// Add the possibility that allow do to another anim during the last anim is done.
	/// </summary>
	/// <param name='nextState'>
	/// Next anim state.
	/// </param>
	public void JumpToNextState(AnimState nextState, AnimSubState nextSubState)
	{
		// Does nothing while the current state is Idle. Moving to Idle exits the current script
		// but leaves AnimationID and _activeAnimState unchanged.
		if(_curAnimState != AnimState.Idle)
		{
			if(nextState != AnimState.Idle)
			{
				PlayAnim(nextState, nextSubState);
			}
			else
			{
				if(_curAnimState != AnimState.Idle)
				{
					_animStates[_curAnimState].OnExit();
				}
				
				_curAnimState = AnimState.Idle;
			}
		}
	}

	public void PauseAnim()
	{
		// Example: at speed 1.5, PauseAnim saves 1.5 and sets 0, and ResumeAnim restores 1.5. A
		// second PauseAnim before resuming saves 0, so ResumeAnim then falls back to 1.
		_prePauseAnimatorSpeed = _animator.speed;
		_animator.speed = 0.0f;
	}

	public void ResumeAnim()
	{
		if (_prePauseAnimatorSpeed != 0.0f)
		{
			_animator.speed = _prePauseAnimatorSpeed;
		}
		else
		{
			_animator.speed = 1.0f;
		}

		// Clearing the saved speed makes a later ResumeAnim without a pause set the speed to 1.
		_prePauseAnimatorSpeed = 0.0f;
	}

	public void Reset()
	{
		foreach (KeyValuePair<AnimState, BaseAnimState> state in _animStates)
		{
			state.Value.Reset();
		}
	}

	public void Restart()
	{
		// The scripts are reset before playback resumes. The setup animation then goes through the
		// normal PlayAnim path.
		Reset();
		ResumeAnim();
		PlaySetupAnim();
	}

	// The heart of animation events --
	public void RegisterCurAnimTimeReach(float normalizedTime, BaseAnimState.OnAnimHandler onTimeReach)
	{
		// These Cur* wrappers read _curAnimState when they are called, so they must come after the
		// PlayAnim call whose state they target.
		RegisterAnimTimeReach(_curAnimState, normalizedTime, onTimeReach);
	}
	
	
	public void RegisterCurAnimDone(BaseAnimState.OnAnimHandler onDone)
	{
		RegisterAnimDone(_curAnimState, onDone);
	}
	
	public void UnregisterCurAnimTimeReach(float nomalizeTime)
	{
		UnregisterAnimTimeReach(_curAnimState, nomalizeTime);
	}
	
	public void UnregisterCurAnimDone(BaseAnimState.OnAnimHandler onDone)
	{
		UnregisterAnimDone(_curAnimState, onDone);	
	}
	
	public void RegisterAnimTimeReach(AnimState state, float normalizedTime, BaseAnimState.OnAnimHandler onTimeReach)
	{
		// Requests for Idle are ignored silently, because Idle has no script to hold callbacks.
		if(state != AnimState.Idle)
		{
			_animStates[state].RegisterOnAnimTimeReach(normalizedTime, onTimeReach);
		}
	}
	
	
	public void RegisterAnimDone(AnimState state, BaseAnimState.OnAnimHandler onDone)
	{
		if(state != AnimState.Idle)
		{
			_animStates[state].RegisterOnAnimDone(onDone);
		}
	}

	public void UnregisterAnimTimeReach(AnimState state, float normalizedTime)
	{
		if(state != AnimState.Idle)
		{
			// Time-reach callbacks are removed by their normalized time, not by the delegate.
			_animStates[state].UnregisterOnAnimTimeReach(normalizedTime, false);
		}
	}
	
	
	public void UnregisterAnimDone(AnimState state, BaseAnimState.OnAnimHandler onDone)
	{
		if(state != AnimState.Idle)
		{
			_animStates[state].UnregisterOnAnimDone(onDone);
		}
	}
	
	public void UnregisterAnimCallbacks()
	{
		foreach(BaseAnimState animState in _animStates.Values)
		{
			animState.UnregisterAllCallbacks();
		}
	}

	public T GetAnim<T>(AnimState state) where T : BaseAnimState 
	{
		return _animStates[state] as T;
	}
	
	public BaseAnimState GetAnim(AnimState state)
	{
		return _animStates[state];
	}

	public void PlayDriveAnim(BaseAnimState.OnAnimHandler onHitBall, BaseAnimState.OnAnimHandler onDone)
	{
		// Picks the first animation whose MaxDistance covers the ball-to-target distance, checked
		// in the order small, medium, strong, with Swing as the fallback. With limits of 5, 15 and
		// 30, a distance of 12 plays MediumChip.
		float dist = (GolfTarget.Instance.GetPosition() - Ball.Instance.CachedTransform.position).magnitude;
		if(dist <= SmallChipAnim.MaxDistance)
		{
			this.PlayAnim(AnimState.SmallChip);

			// The hit sound is registered at the hit time plus the tuning delay. With the default
			// of -0.02, it is registered 0.02 before onHitBall. SmallChip registers no swing
			// sound.
			RegisterCurAnimTimeReach(SmallChipAnim.HitBallTime + AnimSetting.HitBallSfxDelay,
			                         InGameSound.Instance.PlayHitSFX);
			RegisterCurAnimTimeReach(SmallChipAnim.HitBallTime, onHitBall);
			RegisterAnimDone(AnimState.SmallChip, onDone);
		}
		else if(dist <= MediumChipAnim.MaxDistance)
		{
			this.PlayAnim(AnimState.MediumChip);

			this.RegisterCurAnimTimeReach(MediumChipAnim.SwingClubTime,
			                              InGameSound.Instance.PlaySwingSFX);
			RegisterCurAnimTimeReach(MediumChipAnim.HitBallTime + AnimSetting.HitBallSfxDelay,
			                              InGameSound.Instance.PlayHitSFX);

			RegisterCurAnimTimeReach(MediumChipAnim.HitBallTime, onHitBall);
			RegisterAnimDone(AnimState.MediumChip, onDone);
		}
		else if(dist <= StrongChipAnim.MaxDistance)
		{
			this.PlayAnim(AnimState.StrongChip);
			
			this.RegisterCurAnimTimeReach(StrongChipAnim.SwingClubTime,
				                          InGameSound.Instance.PlaySwingSFX);
			RegisterCurAnimTimeReach(StrongChipAnim.HitBallTime + AnimSetting.HitBallSfxDelay,
			                         InGameSound.Instance.PlayHitSFX);

			RegisterCurAnimTimeReach(StrongChipAnim.HitBallTime, onHitBall);
			RegisterAnimDone(AnimState.StrongChip, onDone);
		}
		else
		{
			PlayAnim(AnimState.Swing);

			RegisterCurAnimTimeReach (SwingAnim.SwingClubTime, 
			                         InGameSound.Instance.PlaySwingSFX);
			RegisterCurAnimTimeReach (SwingAnim.HitBallTime + AnimSetting.HitBallSfxDelay, 
			                          InGameSound.Instance.PlayHitSFX);
			RegisterCurAnimTimeReach (SwingAnim.HitBallTime, onHitBall);
			RegisterAnimDone (AnimState.Swing, onDone);
		}
	}

	public void PlayDriveAnim(AnimState animation, BaseAnimState.OnAnimHandler onHitBall, BaseAnimState.OnAnimHandler onDone)
	{
		// The caller chooses the animation. Any value other than the three chips gets SwingAnim's
		// timings on the current state, and onDone is registered on Swing.
		PlayAnim(animation);

		if(animation == AnimState.SmallChip)
		{
			RegisterCurAnimTimeReach(SmallChipAnim.HitBallTime + AnimSetting.HitBallSfxDelay,
			                         InGameSound.Instance.PlayHitSFX);
			
			RegisterCurAnimTimeReach(SmallChipAnim.HitBallTime, onHitBall);
			RegisterAnimDone(AnimState.SmallChip, onDone);
		}
		else if(animation == AnimState.MediumChip)
		{
			RegisterCurAnimTimeReach(MediumChipAnim.SwingClubTime,
			                         InGameSound.Instance.PlaySwingSFX);
			RegisterCurAnimTimeReach(MediumChipAnim.HitBallTime + AnimSetting.HitBallSfxDelay,
			                         InGameSound.Instance.PlayHitSFX);
			
			RegisterCurAnimTimeReach(MediumChipAnim.HitBallTime, onHitBall);
			RegisterAnimDone(AnimState.MediumChip, onDone);
		}
		else if(animation == AnimState.StrongChip)
		{
			RegisterCurAnimTimeReach(StrongChipAnim.SwingClubTime,
			                         InGameSound.Instance.PlaySwingSFX);
			RegisterCurAnimTimeReach(StrongChipAnim.HitBallTime + AnimSetting.HitBallSfxDelay,
			                         InGameSound.Instance.PlayHitSFX);
			
			RegisterCurAnimTimeReach(StrongChipAnim.HitBallTime, onHitBall);
			RegisterAnimDone(AnimState.StrongChip, onDone);
		}
		else
		{
			RegisterCurAnimTimeReach (SwingAnim.SwingClubTime, 
			                          InGameSound.Instance.PlaySwingSFX);
			RegisterCurAnimTimeReach (SwingAnim.HitBallTime + AnimSetting.HitBallSfxDelay, 
			                          InGameSound.Instance.PlayHitSFX);
			RegisterCurAnimTimeReach (SwingAnim.HitBallTime, onHitBall);
			RegisterAnimDone (AnimState.Swing, onDone);
		}
	}

	public void PlaySetupAnim()
	{
		// Putting decides between the putt and the drive setup pose.
		if(ManagerSingleton<SimulationManager>.Instance.IsPutting())
		{
			this.PlayAnim(Golfer.AnimState.PuttSetup);
		}
		else
		{
			PlayAnim(AnimState.DriveSetup);
		}
	}
	
	public void EnableClubContainer(bool enable)
	{
		// Requires the Clubs node that Awake found under the left weapon joint.
		_clubsContainer.gameObject.SetActive(enable);
	}

	public void DestroyGolferInstance()
	{
		// Needs customization to still be set. OnDestroy nulls it, so this must run before the
		// object is destroyed.
		customization.UnloadEverything();
		
		// Clears the singleton reference so that later Instance lookups do not return this golfer.
		ManagerSingleton<Golfer>.Instance = null;
	}

	public void EnableBlobShadow(bool enabled)
	{
		if (BlobShadowProjector != null)
		{
			BlobShadowProjector.enabled = enabled;
		}
	}
}

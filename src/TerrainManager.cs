/*
 * Classifies the golf course ground under and ahead of each ball and turns contact changes into
 * collision, ground-enter, stay, touch, exit and effect notifications. Awake builds the per-type
 * property and event lists, and StartTerrainManager must run afterwards, because it reads the
 * terrain mesh's vertex colors into a per-triangle ground type table and collects the hole and
 * vegetation-penalty triggers. Each physics step, the ball calls FixedUpdateCurrentGround. It
 * raycasts down and forward, looks up the hit triangle or layer, and updates that ball's
 * CurrentGroundInfo. Static helpers answer ground height, normal, terrain-relative position and
 * spawn queries through the same downward ray.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class TerrainManager : MonoBehaviour
{
	public delegate void OnFallOutsideHandler(bool isBelow, int continousFallOutsideCount);
	public delegate void OnCollisionHandler(RaycastHit hit);
	public delegate void NoParameterHandler();
	public delegate void OnEnterHandler(float distanceToGround);
	public delegate void OnStayHandler(float distanceToGround);
	public delegate void OnTouchHandler();
	public delegate void OnEffectHandler(Vector3 effectPos);
	public delegate void OnExitHandler();

	/// <summary>
	/// Values from Green to Pin double as indices into _groundProperties and _groundData, so their
	/// order must match InitGroundProperties; COUNT sizes those lists and Unknown marks a failed
	/// lookup.
	/// </summary>
	public enum GroundType
	{
		Unknown		= -1,
		Green		= 0,
		Fringe		= 1,
		Fairway		= 2,
		LightRough	= 3,
		Rough		= 4,
		HeavyRough	= 5,
		Bunker		= 6,
		Water		= 7,
		OutOfBound	= 8,
		Tee			= 9,
		Path		= 10,
		Vegetation	= 11,
		Pin			= 12,
		
		COUNT		= 13
	};

	public enum GroundDetail
	{
		None = -1,
		WaterSurface = 0,
		DecorCollision = 1,
		CupZone = 2,
		UnavailableZone = 3
	}

	/// <summary>
	/// Bounds of the normalized terrain space produced by ConvertToLocalPos, where the terrain box
	/// spans -0.5 to 0.5 on each axis.
	/// </summary>
	public const float kLocalPosMin						= -0.5f;
	public const float kLocalPosMax						= 0.5f;
	private const float kPrecision						= 0.01f;
	/// <summary>
	/// A ball's downward ray is cast up to six times, the start moving back by 2 units each try (2,
	/// 4, ... 12); a forward ball ray starts 20 units back and any ray with no ball starts 50 units
	/// back.
	/// </summary>
	private const int   kMaxRetryOnBallRayCast			= 5;
	private const float kBallRayStartOffsetWithRetry	= 2f;
	private const float kBallRayStartOffsetWithoutRetry = 20f;
	private const float kOthersRayStartOffset			= 50f;
	/// <summary>
	/// Largest per-channel difference, on the 0-255 scale, at which a mesh vertex color still
	/// counts as a ground property's color.
	/// </summary>
	private const float kColorTolerance					= 19f;
	private const float kVegetationNonPlayableZoneSize	= 2f;
	private const float kVegetationPenaltyMinDistance	= 10f;

	public Collider		  TerrainCollider;
	/// <summary>
	/// The ball counts as touching ground when the downward hit distance is below this value plus
	/// the ball radius.
	/// </summary>
	public float		  MinPenetration      = 0.05f;
	public float		  WaterEffectDistance = 0.5f;
	public GroundProperty GreenProperty;
	public GroundProperty FringeProperty;
	public GroundProperty FairwayProperty;
	public GroundProperty LightRoughProperty;
	public GroundProperty RoughProperty;
	public GroundProperty HeavyRoughProperty;
	public GroundProperty BunkerProperty;
	public GroundProperty WaterProperty;
	public GroundProperty OutOfBoundProperty;
	public GroundProperty TeeProperty;
	public GroundProperty PathProperty;
	public GroundProperty VegetationProperty;
	public GroundProperty PinProperty;

	/// <summary>
	/// Built in GroundType order so that (int)type indexes it directly.
	/// </summary>
	private List<GroundProperty>				_groundProperties;
	private List<GroundData>					_groundData;
	/// <summary>
	/// One entry per mesh triangle, indexed by RaycastHit.triangleIndex, filled by
	/// SetupGroundTypeMap.
	/// </summary>
	private GroundType[]						_meshTrisGroundTypeMap;
	private CurrentGroundInfo					_activeCurrentGround;
	/// <summary>
	/// Per-ball ground state keyed by the ball GameObject's instance ID, created on first request.
	/// </summary>
	private Dictionary<int, CurrentGroundInfo>	_currentGroundData = new Dictionary<int, CurrentGroundInfo>();
	private Transform							_terrainColliderTransform;
	/// <summary>
	/// Previous step's downward distance; the same-ground branch uses it to detect the step on
	/// which the ball comes down to the ground.
	/// </summary>
	private float								_lastHitDistance = 100f;
	private bool								_wasColliding;
	/// <summary>
	/// These collision flags belong to the manager and are not kept per ball, so they carry over
	/// between whatever balls call UpdateCurrentGround.
	/// </summary>
	private bool								_wasFowardColliding;
	private bool								_isColliding;
	private bool								_firstUpdate = true;
	private Bounds								_terrainBound;
	private Collider							_holeEntryTrigger;
	private Collider							_holeInteriorTrigger;
	/// <summary>
	/// Filled once by StartTerrainManager; _enterTriggers holds the subset the ball is currently
	/// inside.
	/// </summary>
	private List<Collider>						_vegetationPenaltyTriggers = new List<Collider>();
	private List<Collider>						_enterTriggers = new List<Collider>();
	private bool								_isPlayground;

	private static TerrainManager _instance = null;

	/// <summary>
	/// Static so listeners can subscribe before any instance exists; raised at the end of Awake and
	/// cleared in OnDestroy.
	/// </summary>
	public static event NoParameterHandler OnReady;
	public event NoParameterHandler OnFirstUpdate;
	public event OnFallOutsideHandler OnFallOutside;
	public event OnCollisionHandler OnCollisionEnter;
	public event OnCollisionHandler OnCollisionStay;
	public event OnCollisionHandler OnCollisionExit;
	public event Action<GroundType> OnAnyEnter;
	public event Action<GroundType> OnAnyTouch;
	public event Action<GroundType> OnAnyExit;

	public  static	TerrainManager	Instance
	{
		get { return _instance; }
	}

	public	CurrentGroundInfo	CurrentGround
	{
		get { return _activeCurrentGround; }
	}

	public	Transform	TerrainColliderTransform
	{
		get
		{
			if (_terrainColliderTransform == null)
			{
				_terrainColliderTransform = TerrainCollider.transform;
			}

			return _terrainColliderTransform;
		}
	}

	public	Bounds	TerrainBound
	{
		get { return _terrainBound; }
	}

	public	bool	IsPlayground
	{
		get { return _isPlayground; }
	}

	public	List<GroundProperty>	GroundProperties
	{
		get { return _groundProperties; }
	}

	public	float	PlayableGroundMaxFriction
	{
		// Heavy rough is taken as the highest-friction ground that is still playable.
		get { return HeavyRoughProperty.Setting.Friction; }
	}

	/// <summary>
	/// Sets the singleton, then builds the property and event lists before OnReady listeners run,
	/// so they can register ground handlers at once.
	/// </summary>
	public void Awake()
	{
		_instance = this;

		InitGroundProperties();
		InitGroundData();

		try
		{
			if (OnReady != null)
			{
				OnReady();
			}
		}
		catch(Exception e)
		{
		}
	}

	private void OnDestroy()
	{
		OnReady  = null;
		_instance = null;
	}

	public void StartTerrainManager()
	{
		// The normalized-position helpers divide by these bounds, so ConvertToLocalPos returns
		// zero and logs a warning until this line has run.
		_terrainBound = TerrainCollider.renderer.bounds;
		SetupGroundTypeMap();

		// Scans every scene GameObject with a collider and sorts it by layer; if several share the
		// hole entry or interior layer, the last one found is kept.
		GameObject[] gameObjects = FindObjectsOfType(typeof (GameObject)) as GameObject[];
		if (gameObjects != null)
		{
			foreach (GameObject gameObject in gameObjects)
			{
				if (gameObject.collider == null)
				{
					continue;
				}

				if (gameObject.layer == GameConst.kHoleEntryLayerMask)
				{
					_holeEntryTrigger = gameObject.collider;
				}
				else if(gameObject.layer == GameConst.kHoleInteriorLayerMask)
				{
					_holeInteriorTrigger = gameObject.collider;
				}
				else if (gameObject.layer == GameConst.kVegetationPenaltyLayerMask)
				{
					_vegetationPenaltyTriggers.Add(gameObject.collider);
				}
			}
		}

		// setup vegetation penalty non playable zone to prevent ball fly to penalty trigger
		foreach (var penaltyTrigger in _vegetationPenaltyTriggers)
		{
			// Each penalty trigger gets a sibling trigger sphere of radius 2 on the non-playable
			// layer, placed under the trigger's parent.
			var nonPlayableZone = new GameObject("NonPlayableZone");
			nonPlayableZone.transform.AttachToParent(penaltyTrigger.gameObject.transform.parent, true);
			nonPlayableZone.gameObject.layer = GameConst.kVegetationNonPlayableLayerMask;
			var sphereCollider = nonPlayableZone.AddComponent<SphereCollider>();
			sphereCollider.radius = kVegetationNonPlayableZoneSize;
			sphereCollider.isTrigger = true;
		}
	}
	
	private void InitGroundProperties()
	{
		_groundProperties = new List<GroundProperty>();
		_groundProperties.Add(GreenProperty);
		_groundProperties.Add(FringeProperty);
		_groundProperties.Add(FairwayProperty);
		_groundProperties.Add(LightRoughProperty);
		_groundProperties.Add(RoughProperty);
		_groundProperties.Add(HeavyRoughProperty);
		_groundProperties.Add(BunkerProperty);
		_groundProperties.Add(WaterProperty);
		_groundProperties.Add(OutOfBoundProperty);
		_groundProperties.Add(TeeProperty);
		_groundProperties.Add(PathProperty);
		_groundProperties.Add(VegetationProperty);
		_groundProperties.Add(PinProperty);
	}

	private void InitGroundData()
	{
		_groundData = new List<GroundData>();
		// Adds one GroundData per playable type, Green through Pin, thirteen entries in all.
		for (GroundType type = GroundType.Green; type < GroundType.COUNT; type++)
		{
			_groundData.Add(new GroundData());
		}
	}

	/// <summary>
	/// Returns without building the table when the collider isn't a MeshCollider with a mesh, in
	/// which case GetHitGroundInfo falls back to Unknown for terrain hits.
	/// </summary>
	private void SetupGroundTypeMap()
	{
		if (TerrainCollider == null)
		{
			return;
		}

		MeshCollider	meshCollider = TerrainCollider as MeshCollider;
		if (meshCollider == null || meshCollider.sharedMesh == null)
		{
			return;
		}

		TerrainPlayground	playground = meshCollider.GetComponent<TerrainPlayground>();
		// A TerrainPlayground component supplies the fallback ground type for triangles whose
		// colors match no property.
		_isPlayground = playground != null;

		Mesh	mesh			 = meshCollider.sharedMesh;
		int[]	triangles		 = mesh.triangles;
		Color32[] colors		 = mesh.colors32;
		Color32[] vertexColors	 = new Color32[3];
		int		numTriangles	 = triangles.Length / 3;
		_meshTrisGroundTypeMap	 = new GroundType[numTriangles];

		int tri = 0;
		// i counts triangles while tri steps through the index buffer three at a time; triangle i
		// uses vertex indices tri, tri+1 and tri+2.
		for (int i = 0; tri < triangles.Length; ++i)
		{
			// Skips color lookup when any of the three vertices lies beyond the color array, for
			// example when the mesh has no vertex colors at all.
			if (colors.Length > triangles[tri] &&
				colors.Length > triangles[tri + 1] &&
				colors.Length > triangles[tri + 2])
			{
				vertexColors[0] = colors[triangles[tri]];
				vertexColors[1] = colors[triangles[tri + 1]];
				vertexColors[2] = colors[triangles[tri + 2]];
				GroundType groundType = FindGroundTypeByVertexColor(vertexColors);
				if (IsValidGroundType(groundType))
				{
					_meshTrisGroundTypeMap[i] = groundType;
				}
				else if (playground != null && IsValidGroundType(playground.GroundType))
				{
					_meshTrisGroundTypeMap[i] = playground.GroundType;
				}
				else
				{
					_meshTrisGroundTypeMap[i] = GroundType.Unknown;
				}
			}
			else if (playground != null && IsValidGroundType(playground.GroundType))
			{
				// When colors are missing and there is no usable playground type, the entry keeps
				// its array default of 0, which is Green.
				_meshTrisGroundTypeMap[i] = playground.GroundType;
			}

			tri += 3;
		}
	}

	/// <summary>
	/// Gives each of the triangle's three vertex colors one vote for the first property, in list
	/// order, that matches it, and returns the type with the most votes, or Unknown when none
	/// match.
	/// </summary>
	private GroundType FindGroundTypeByVertexColor(Color32[] vertexColor)
	{
		GroundType groundType = GroundType.Unknown;
		if (vertexColor == null || vertexColor.Length < 3)
		{
			return groundType;
		}

		// vertexColor including 3 vertex color, we need to match them
		int[]	triangleColorMatching = new int[(int)GroundType.COUNT];
		// Example: votes of Fairway 1, Rough 1 and one unmatched vertex give Fairway, because a
		// tie only replaces the leader on a strictly higher count and lower indices are checked
		// first.
		for (int i = 0; i < 3; ++i)
		{
			int groundIndex = _groundProperties.FindIndex(
			(GroundProperty ground) =>
			{
				if (ground.VertexColors != null)
				{
					for (int j = 0; j < ground.VertexColors.Length; ++j)
					{
						if (IsColorMatched(vertexColor[i], ground.VertexColors[j]))
						{
							return true;
						}
					}
				}

				return false;
			});
			if (groundIndex >= 0)
			{
				triangleColorMatching[groundIndex]++;
			}
		}

		int highestMatch = 0;
		for (int i = 0; i < triangleColorMatching.Length; ++i)
		{
			if (triangleColorMatching[i] > 0)
			{
				if (triangleColorMatching[i] > highestMatch)
				{
					groundType = (GroundType)i;
					highestMatch = triangleColorMatching[i];
				}
			}
		}

		return groundType;
	}

	/// <summary>
	/// Ignores alpha; for example, (100,150,60) matches (115,140,79), since every channel differs
	/// by at most 19.
	/// </summary>
	private bool IsColorMatched(Color32 vertexColor, Color32 terrainColor)
	{
		return Mathf.Abs(vertexColor.r - terrainColor.r) <= kColorTolerance &&
			   Mathf.Abs(vertexColor.g - terrainColor.g) <= kColorTolerance &&
			   Mathf.Abs(vertexColor.b - terrainColor.b) <= kColorTolerance;
	}

	/// <summary>
	/// The Register and Unregister pairs add or remove a handler on one ground type's GroundData
	/// and silently ignore Unknown or COUNT.
	/// </summary>
	public void	RegisterOnEnter(GroundType type, OnEnterHandler handler)
	{
		if (IsValidGroundType(type))
		{
			_groundData[(int)type].OnEnter += handler;
		}
	}

	public void	UnregisterOnEnter(GroundType type, OnEnterHandler handler)
	{
		if (IsValidGroundType(type))
		{
			_groundData[(int)type].OnEnter -= handler;
		}
	}

	public void RegisterOnEffect(GroundType type, OnEffectHandler handler)
	{
		if (IsValidGroundType(type))
		{
			_groundData[(int)type].OnEffect += handler;
		}
	}

	public void UnregisterOnEffect(GroundType type, OnEffectHandler handler)
	{
		if (IsValidGroundType(type))
		{
			_groundData[(int)type].OnEffect -= handler;
		}
	}

	public void	RegisterOnStay(GroundType type, OnStayHandler handler)
	{
		if (IsValidGroundType(type))
		{
			_groundData[(int)type].OnStay += handler;
		}
	}

	public void	UnregisterOnStay(GroundType type, OnStayHandler handler)
	{
		if (IsValidGroundType(type))
		{
			_groundData[(int)type].OnStay -= handler;
		}
	}

	public void	RegisterOnTouch(GroundType type, OnTouchHandler handler)
	{
		if (IsValidGroundType(type))
		{
			_groundData[(int)type].OnTouch += handler;
		}
	}

	public void	UnregisterOnTouch(GroundType type, OnTouchHandler handler)
	{
		if (IsValidGroundType(type))
		{
			_groundData[(int)type].OnTouch -= handler;
		}
	}

	public void	RegisterOnExit(GroundType type, OnExitHandler handler)
	{
		if (IsValidGroundType(type))
		{
			_groundData[(int)type].OnExit += handler;
		}
	}

	public void	UnregisterOnExit(GroundType type, OnExitHandler handler)
	{
		if (IsValidGroundType(type))
		{
			_groundData[(int)type].OnExit -= handler;
		}
	}

	/// <summary>
	/// Runs the full ground update with no notifications, hole checks or trigger checks, and keeps
	/// it from raising touch counters.
	/// </summary>
	public bool	ForceUpdateCurrentGround(BallPhysics ball, Vector3 pos)
	{
		return UpdateCurrentGround(ball, pos, true, false, false, false);
	}

	public bool	FixedUpdateCurrentGround(BallPhysics ball, Vector3 pos, bool sendNotify, bool detectHoleEntry, bool detectVegetationPenaltyTriggers)
	{
		return UpdateCurrentGround(ball, pos, false, sendNotify, detectHoleEntry, detectVegetationPenaltyTriggers);
	}

	/// <summary>
	/// Order matters: the downward ray decides ground and collision state, the forward ray is
	/// handled only when the downward state did not change, and the ground-change events follow.
	/// The contact data, shared flags and triggers are updated last. Returns false, changing
	/// nothing, when the ground under the ball is Unknown.
	/// </summary>
	private bool UpdateCurrentGround(BallPhysics ball, Vector3 pos, bool forceUpdate, bool sendNotify, bool detectHoleTriggers, bool detectVegetationPenaltyTriggers)
	{
		CurrentGroundInfo	currentGround = GetCurrentGroundOf(ball);
		RaycastHit			hit;
		// Example: with MinPenetration 0.05 and a ball radius of 0.02, the ball collides once the
		// ground is under 0.07 units below its center.
		float				minDistance	  = MinPenetration + (ball != null ? ball.Radius : 0f);
		GroundTypeInfo		hitGroundInfo;
		RaycastHit			terrainHit	  = DetectDownwardCollision(ball, currentGround, pos, out hitGroundInfo);
		
		if (!IsValidGroundType(hitGroundInfo.groundType))
		{
			return false;
		}

		hit				= terrainHit;
		_isColliding	= hit.distance < minDistance;

		// check forward collision
		bool colliding = false;
		GroundTypeInfo hitGroundInfoForward;
		RaycastHit	   forwardHit = DetectForwardCollision(ball, currentGround, pos, out hitGroundInfoForward);
		if (IsValidGroundType(hitGroundInfoForward.groundType))
		{
			// A forward hit counts only within the contact distance and less than 1 unit behind or
			// ahead of the ball, since ray distances are measured from pos and can be negative.
			colliding = forwardHit.distance < minDistance && Mathf.Abs(forwardHit.distance) < 1f;
		}
		
		// prevGroundTypeIndex holds the type just hit below the ball and currGroundTypeIndex the
		// type stored from the previous update.
		int prevGroundTypeIndex = (int)hitGroundInfo.groundType;
		int	currGroundTypeIndex = (int)currentGround.type;
		bool	notified = false;

		// Edge detection on the downward contact: entering, staying in or leaving contact gives
		// one matching ball callback and, when sendNotify is set, one event.
		if (!_wasColliding && _isColliding)
		{
			notified = true;
			if (ball != null)
				ball.OnTerrainCollisionEnter(hit, true, hitGroundInfo.groundType);
			if (sendNotify && OnCollisionEnter != null)
			{
				try
				{
					OnCollisionEnter(hit);
				}
				catch(Exception e)
				{
				}
			}
		}
		else if (_wasColliding && _isColliding)
		{
			if (ball != null)
				ball.OnTerrainCollisionStay(hit, true, hitGroundInfo.groundType);
			if (sendNotify && OnCollisionStay != null)
			{
				try
				{
					OnCollisionStay(hit);
				}
				catch(Exception e)
				{
				}
			}
		}
		else if (_wasColliding && !_isColliding)
		{
			notified = true;
			if (ball != null)
				ball.OnTerrainCollisionExit(hit, true, hitGroundInfo.groundType);
			if (sendNotify && OnCollisionExit != null)
			{
				try
				{
					OnCollisionExit(hit);
				}
				catch(Exception e)
				{
				}
			}
		}

		// The forward contact is processed only on steps with no downward enter or exit, so its
		// state and callbacks wait while the ball lands or lifts off.
		if (!notified)
		{
			if (colliding)
			{
				currentGround.forwardHit			    = forwardHit;
				currentGround.forwardColliding			= colliding;
				currentGround.forwardContactNormal		= forwardHit.normal;
				currentGround.forwardContactPos			= forwardHit.point;
				currentGround.forwardType				= hitGroundInfoForward.groundType;
				currentGround.forwardSetting			= _groundProperties[(int)hitGroundInfoForward.groundType].Setting;
			}
			else
			{
				currentGround.forwardColliding = false;
			}

			if (!_wasFowardColliding && colliding)
			{
				if (ball != null)
					ball.OnTerrainCollisionEnter(hit, false, hitGroundInfoForward.groundType);
			}
			else if (_wasFowardColliding && colliding)
			{
				if (ball != null)
					ball.OnTerrainCollisionStay(hit, false, hitGroundInfoForward.groundType);
			}
			else if (_wasFowardColliding && !colliding)
			{
				if (ball != null)
					ball.OnTerrainCollisionExit(hit, false, hitGroundInfoForward.groundType);
			}

			_wasFowardColliding = colliding;
		}


		bool waterEffectPlayed = false;
		// Only a real water-layer hit plays the splash; a successful splash suppresses the touch
		// events below for this step.
		if (hitGroundInfo.groundType == GroundType.Water && hitGroundInfo.groundDetail == GroundDetail.WaterSurface)
		{
			waterEffectPlayed = HandleWaterEffect(hit, sendNotify);
		}
		
		// When the ground type changed, the new type's GroundData is reset first. Exit then goes
		// to the old type if it was valid, enter goes to the new one, and touch follows only when
		// the ball is already in contact.
		if (currentGround.type != hitGroundInfo.groundType)
		{
			_groundData[prevGroundTypeIndex].Reset();
			if (IsValidGroundType(currentGround.type) && sendNotify)
			{
				_groundData[currGroundTypeIndex].ExecuteOnExit();
				try
				{
					if (OnAnyExit != null)
					{
						OnAnyExit(currentGround.type);
					}
				}
				catch(Exception e)
				{
				}
			}

			if (sendNotify)
			{
				_groundData[prevGroundTypeIndex].ExecuteOnEnter(hit.distance);
				try
				{
					if (OnAnyEnter != null)
					{
						OnAnyEnter(hitGroundInfo.groundType);
					}
				}
				catch(Exception e)
				{
				}
			}

			if (!waterEffectPlayed && _isColliding)
			{
				if (sendNotify)
				{
					_groundData[prevGroundTypeIndex].ExecuteOnTouch();
					try
					{
						if (OnAnyTouch != null)
						{
							OnAnyTouch(hitGroundInfo.groundType);
						}
					}
					catch(Exception e)
					{
					}
				}

				// Forced updates reposition the ball without counting as a bounce, so only regular
				// updates raise the touch counters.
				if (!forceUpdate)
				{
					_groundData[prevGroundTypeIndex].TouchCount++;
					currentGround.touchCountThisShot++;
				}
			}

			// The stored type is replaced only after the exit and enter calls, which still need
			// the previous value.
			currentGround.property = _groundProperties[prevGroundTypeIndex];
			currentGround.setting  = _groundProperties[prevGroundTypeIndex].Setting;
			currentGround.type =  hitGroundInfo.groundType;
		}
		else
		{
			if (sendNotify)
			{
				_groundData[currGroundTypeIndex].ExecuteOnStay(hit.distance);
			}

			// On unchanged ground a touch fires only on the step the ball reaches contact, that is
			// when the previous distance was at or above the threshold and the current one is
			// below it.
			if (!waterEffectPlayed && _lastHitDistance >= minDistance && _isColliding)
			{
				if (sendNotify)
				{
					_groundData[currGroundTypeIndex].ExecuteOnTouch();
					try
					{
						if (OnAnyTouch != null)
						{
							OnAnyTouch(hitGroundInfo.groundType);
						}
					}
					catch(Exception e)
					{
					}
				}

				if (!forceUpdate)
				{
					_groundData[prevGroundTypeIndex].TouchCount++;
					currentGround.touchCountThisShot++;
				}
			}
		}

		currentGround.hit			= terrainHit;
		currentGround.colliding		= _isColliding;
		// Tee contacts always report a flat normal, so floorAngle is zero on the tee whatever the
		// mesh slope.
		currentGround.contactNormal	= currentGround.type == GroundType.Tee ? Vector3.up : hit.normal;
		currentGround.contactPos	= hit.point;
		currentGround.localPos	    = ConvertToLocalPos(hit.point);
		currentGround.floorAngle	= Vector3.Angle(currentGround.contactNormal, Vector3.up);

		_wasColliding					= _isColliding;
		_lastHitDistance				= hit.distance;
		currentGround.insideHoleEntryTrigger  = false;
		currentGround.insideHoleInteriorTrigger = false;

		// Hole flags are cleared every update and only set again when the caller asks for hole
		// detection.
		if (detectHoleTriggers)
		{
			currentGround.insideHoleEntryTrigger  = IsInsideCollider(_holeEntryTrigger, pos);
			currentGround.insideHoleInteriorTrigger = IsInsideCollider(_holeInteriorTrigger, pos);
		}

		if (detectVegetationPenaltyTriggers)
		{
			// check trigger exit
			for (int i = _enterTriggers.Count - 1; i >= 0; --i)
			{
				bool isInside = IsInsideVegetationPenaltyTrigger(_enterTriggers[i], pos);
				if (!isInside)
				{
					if (ball != null)
					{
						ball.OnTerrainTriggerExit(_enterTriggers[i]);
					}

					_enterTriggers.RemoveAt(i);
				}
			}

			// check trigger enter
			for (int i = 0; i < _vegetationPenaltyTriggers.Count; ++i)
			{
				bool isInside = IsInsideVegetationPenaltyTrigger(_vegetationPenaltyTriggers[i], pos);
				if (isInside)
				{
					if (ball != null && !_enterTriggers.Contains(_vegetationPenaltyTriggers[i]))
					{
						ball.OnTerrainTriggerEnter(_vegetationPenaltyTriggers[i]);
						_enterTriggers.Add(_vegetationPenaltyTriggers[i]);
					}
					break;
				}
			}
		}
		else
		{
			// Turning the check off forgets entered triggers without sending exit callbacks.
			_enterTriggers.Clear();
		}

		// OnFirstUpdate fires on the first successful update after creation or after Reset.
		if (_firstUpdate)
		{
			_firstUpdate = false;
			try
			{
				if (OnFirstUpdate != null)
				{
					OnFirstUpdate();
				}
			}
			catch(Exception e)
			{
			}
		}

		return true;
	}

	public void SetActiveCurrentGround(BallPhysics ball)
	{
		_activeCurrentGround  = GetCurrentGroundOf(ball);
	}

	/// <summary>
	/// Creates and stores an empty CurrentGroundInfo the first time a ball asks, so the result is
	/// never null for a ball.
	/// </summary>
	public CurrentGroundInfo GetCurrentGroundOf(BallPhysics ball)
	{
		int					instanceID	  = ball.gameObject.GetInstanceID();
		CurrentGroundInfo	currentGround = null;

		if (_currentGroundData.TryGetValue(instanceID, out currentGround))
		{
			return currentGround;
		}

		currentGround = new CurrentGroundInfo();
		_currentGroundData.Add(instanceID, currentGround);

		return currentGround;
	}

	/// <summary>
	/// The stored layer chooses which floor layer the ball's downward ray hits, together with the
	/// water and decoration layers.
	/// </summary>
	public void		SetGroundLayer(BallPhysics ball, int layer)
	{
		CurrentGroundInfo	currentGround = GetCurrentGroundOf(ball);
		currentGround.layer				  = layer;
	}

	/// <summary>
	/// The ray starts behind pos along rayDir so ground slightly above the position is still found;
	/// distances are later shifted back so they are measured from pos.
	/// </summary>
	private bool FindRayCastHit(BallPhysics ball, Vector3 pos, Vector3 rayDir, int layerMask, bool retryRayCast, out RaycastHit hit, out float rayStartOffset)
	{
		rayStartOffset = 0;

		int		count = 0;
		bool	found = false;

		float	startOffset = GetRayStartOffset(ball, retryRayCast);
		do
		{
			rayStartOffset += startOffset;
			Vector3 rayStart = pos - rayDir * rayStartOffset;

			Ray ray = new Ray(rayStart, rayDir);
			found = Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask);
			++count;

		} while (!found && retryRayCast && (ball != null && count <= kMaxRetryOnBallRayCast));

		return found;
	}

	/// <summary>
	/// Pass a null ball and null currentGround for plain ground queries: the ray then uses the
	/// floor and water layers and raises no fall-outside events.
	/// </summary>
	public RaycastHit DetectDownwardCollision(BallPhysics ball, CurrentGroundInfo currentGround, Vector3 pos, out GroundTypeInfo hitGroundInfo)
	{
		hitGroundInfo	  = GroundTypeInfo.DefaultValue;
		RaycastHit hit;
		float	   rayStartOffset;
		bool	   found = FindRayCastHit(ball, pos, Vector3.down, GetDownwardLayerMask(currentGround), true, out hit, out rayStartOffset);
		// A miss is reported as out-of-bounds with infinite distance, which counts as a valid type
		// for UpdateCurrentGround but never as contact.
		if (!found)
		{
			if (ball != null && OnFallOutside != null)
			{
				int		fallOutsideCount = 0;
				bool	isBelow			 = IsBelowTerrain(pos);

				if (currentGround != null)
				{
					// Counts consecutive misses for this ball; any later hit resets the count to
					// zero.
					currentGround.continuouslyFallOutsideCount++;
					currentGround.outsideTerrain  = true;
					currentGround.belowTerrain	  = isBelow;
					fallOutsideCount			  = currentGround.continuouslyFallOutsideCount;
				}

				try
				{
					OnFallOutside(isBelow, fallOutsideCount);
				}
				catch (Exception e)
				{
				}
			}

			hitGroundInfo.groundType	 = GroundType.OutOfBound;
			hitGroundInfo.groundDetail = GroundDetail.UnavailableZone;
			hit.distance = Mathf.Infinity;

			return hit;
		}

		if (currentGround != null)
		{
			currentGround.continuouslyFallOutsideCount = 0;
			currentGround.outsideTerrain			   = false;
			currentGround.belowTerrain				  = false;
		}

		// Example: a hit 2.3 units from a start offset by 2 gives 0.3, the height of pos above the
		// ground.
		hit.distance -= rayStartOffset;

		hitGroundInfo = GetHitGroundInfo(hit);

		return hit;
	}

	/// <summary>
	/// Casts along the ball's movement direction against vegetation, pin and decoration layers
	/// only, with one try from 20 units back.
	/// </summary>
	private RaycastHit DetectForwardCollision(BallPhysics ball, CurrentGroundInfo currentGround, Vector3 pos, out GroundTypeInfo hitGroundInfo)
	{
		hitGroundInfo = GroundTypeInfo.DefaultValue;
		if (ball == null)
		{
			return new RaycastHit();
		}

		RaycastHit	hit;
		float		rayStartOffset;
		bool		found = FindRayCastHit(ball, pos, ball.MovementDirection, GetForwardLayerMask(), false, out hit, out rayStartOffset);
		if (!found)
		{
			return hit;
		}

		hit.distance -= rayStartOffset;

		hitGroundInfo = GetHitGroundInfo(hit);

		return hit;
	}

	/// <summary>
	/// Downward ray against floor, water and decoration layers regardless of the ball's stored
	/// layer; used when searching for a spawn point.
	/// </summary>
	private RaycastHit DetectDownwardRetreatCollision(BallPhysics ball, Vector3 pos, out GroundTypeInfo hitGroundInfo)
	{
		hitGroundInfo = GroundTypeInfo.DefaultValue;
		RaycastHit	hit;
		float		rayStartOffset;
		bool		found = FindRayCastHit(ball, pos, Vector3.down, GetRetreatLayerMask(), true, out hit, out rayStartOffset);
		if (!found)
		{
			return hit;
		}

		hit.distance -= rayStartOffset;

		hitGroundInfo = GetHitGroundInfo(hit);

		return hit;
	}

	/// <summary>
	/// Special layers map straight to a type and detail, for example the cup to Green plus CupZone.
	/// Any other hit is looked up by triangle index in the mesh table, and a failed or invalid
	/// lookup gives Unknown.
	/// </summary>
	private GroundTypeInfo GetHitGroundInfo(RaycastHit hit)
	{
		GroundTypeInfo	hitGroundInfo = GroundTypeInfo.DefaultValue;
		int				hitLayer	  = hit.transform.gameObject.layer;

		if (hitLayer == GameConst.kCupLayerMask)
		{
			hitGroundInfo.groundType	= GroundType.Green;
			hitGroundInfo.groundDetail = GroundDetail.CupZone;
		}
		else if (hitLayer == GameConst.kWaterLayerMask)
		{
			hitGroundInfo.groundType	= GroundType.Water;
			hitGroundInfo.groundDetail = GroundDetail.WaterSurface;
		}
		else if (hitLayer == GameConst.kDecorCollisionLayerMask)
		{
			hitGroundInfo.groundType	= GroundType.OutOfBound;
			hitGroundInfo.groundDetail = GroundDetail.DecorCollision;	
		}
		else if (hitLayer == GameConst.kVegetationLayerMask)
		{
			hitGroundInfo.groundType	= GroundType.Vegetation;
			hitGroundInfo.groundDetail = GroundDetail.None;
		}
		else if (hitLayer == GameConst.kPinLayerMask)
		{
			hitGroundInfo.groundType	= GroundType.Pin;
			hitGroundInfo.groundDetail = GroundDetail.None;
		}
		else
		{
			try
			{
				hitGroundInfo.groundType = _meshTrisGroundTypeMap[hit.triangleIndex];
				if (!IsValidGroundType(hitGroundInfo.groundType))
				{
					hitGroundInfo.groundType = GroundType.Unknown;
					hitGroundInfo.groundDetail = GroundDetail.None;
				}
			}
			catch (Exception e)
			{
				hitGroundInfo.groundType	= GroundType.Unknown;
				hitGroundInfo.groundDetail = GroundDetail.None;
			}
		}

		return hitGroundInfo;
	}

 	private int GetDownwardLayerMask(CurrentGroundInfo currentGround)
	{
		if (currentGround != null)
		{	
			// need to detect decoration because in some target time levels decorations are directly placed on the course floor
			// need to layer mask water as that layer will be included in the restriction area as well in target levels
			return 1 << currentGround.layer | 1 << GameConst.kWaterLayerMask | 1 << GameConst.kDecorCollisionLayerMask;
		}
		else
		{
			return 1 << GameConst.kFloorLayerMask | 1 << GameConst.kWaterLayerMask;
		}
	}

	private int GetForwardLayerMask()
	{
		return 1 << GameConst.kVegetationLayerMask | 1 << GameConst.kPinLayerMask | 1 << GameConst.kDecorCollisionLayerMask;
	}

	private int GetRetreatLayerMask()
	{
		return 1 << GameConst.kFloorLayerMask | 1 << GameConst.kWaterLayerMask | 1 << GameConst.kDecorCollisionLayerMask;
	}

	/// <summary>
	/// Ball rays with retries start close and step back, single ball rays start 20 back, and
	/// queries without a ball start 50 back to clear tall terrain.
	/// </summary>
	private float GetRayStartOffset(BallPhysics ball, bool retry)
	{
		if (ball != null)
		{
			return retry ? kBallRayStartOffsetWithRetry : kBallRayStartOffsetWithoutRetry;
		}
		else
		{
			return kOthersRayStartOffset;
		}
	}
	
	/// <summary>
	/// Plays the water effect when it is not yet marked played and the surface is closer than
	/// WaterEffectDistance; returns true in that case even if sendNotify suppressed the call.
	/// </summary>
	private bool HandleWaterEffect(RaycastHit hit, bool sendNotify)
	{
		var waterIndex = (int)GroundType.Water;
		if (!_groundData[waterIndex].IsEffectPlayed && hit.distance < WaterEffectDistance)
		{
			if (sendNotify)
			{
				_groundData[waterIndex].ExecuteOnEffect(hit.point);
			}

			return true;
		}

		return false;
	}

	public Vector3 GetAboveGroundPos(Vector3 pos, float yOffset)
	{
		return GetAboveGroundPos(pos, pos, yOffset);
	}

	public Vector3 GetAboveGroundPos(Vector3 pos, Vector3 rayPos, float yOffset)
	{
		RaycastHit	hit;
		GroundType	groundType;

		return GetAboveGroundPos(pos, rayPos, yOffset, out hit, out groundType);
	}

	public Vector3 GetAboveGroundPos(Vector3 pos, float yOffset, out GroundType groundType)
	{
		RaycastHit	hit;
		return GetAboveGroundPos(pos, pos, yOffset, out hit, out groundType);
	}

	/// <summary>
	/// Keeps the x and z of pos and sets y to the ground height under rayPos plus yOffset; if no
	/// usable ground is found, pos is returned unchanged and groundType stays Unknown.
	/// </summary>
	public Vector3	GetAboveGroundPos(Vector3 pos, Vector3 rayPos, float yOffset, out RaycastHit hit, out GroundType groundType)
	{
		Vector3	resultPos = pos;
		groundType	= GroundType.Unknown;

		Vector3	posOnGround = GetGroundPos(pos, rayPos, out groundType, out hit);
		if (IsValidGroundType(groundType))
		{
			resultPos = new Vector3(
				pos.x,
				posOnGround.y + yOffset,
				pos.z);
		}

		return resultPos;
	}

	public Vector3	GetGroundPos(Vector3 pos, Vector3 rayPos, out GroundType hitGroundType, out RaycastHit hit)
	{
		hitGroundType = GroundType.Unknown;
		GroundTypeInfo	hitGroundInfo;
		hit = DetectDownwardCollision(null, null, rayPos, out hitGroundInfo);

		// The collider check matters: a missed ray reports OutOfBound, a valid type, but leaves
		// the hit without a collider.
		if (IsValidGroundType(hitGroundInfo.groundType) && hit.collider != null)
		{
			hitGroundType = hitGroundInfo.groundType;
			return hit.point;
		}

		return pos;
	}

	public Vector3	GetGroundNormal(Vector3 rayPos)
	{
		GroundTypeInfo	hitGroundType;
		RaycastHit hit = DetectDownwardCollision(null, null, rayPos, out hitGroundType);

		if (IsValidGroundType(hitGroundType.groundType) && hit.collider != null)
		{
			return hit.normal;
		}

		return Vector3.up;
	}

	/// <summary>
	/// Maps world coordinates into the terrain bounds box; for example, with bounds min x 0 and
	/// size 100, world x 75 becomes 0.25.
	/// </summary>
	public Vector3 ConvertToLocalPos(Vector3 worldPos)
	{
		if (_terrainBound.size == Vector3.zero)
		{
			Debug.LogWarning("No terrain bounds set!");
			return Vector3.zero;
		}

		Vector3 localPos;
		localPos.x	= (worldPos.x - _terrainBound.min.x) / _terrainBound.size.x - 0.5f;
		localPos.y	= (worldPos.y - _terrainBound.min.y) / _terrainBound.size.y - 0.5f;
		localPos.z	= (worldPos.z - _terrainBound.min.z) / _terrainBound.size.z - 0.5f;

		return localPos;
	}

	public	Vector3	ConvertToWorldPos(Vector3 vertexPos)
	{
		return TerrainColliderTransform.TransformPoint(vertexPos);
	}

	public bool IsOutsideTerrainHorizontally(Vector3 pos)
	{
			Vector3		localPos = ConvertToLocalPos(pos);

			// Outside when x or z lies beyond ±0.5 in normalized space; height is ignored.
			return Mathf.Abs(localPos.x) - kLocalPosMax > 0 || Mathf.Abs(localPos.z) - kLocalPosMax > 0;
	}

	public bool	IsBelowTerrain(Vector3 pos)
	{
		Vector3		localPos = ConvertToLocalPos(pos);

		return localPos.y <= kLocalPosMin;
	}

	public bool IsInsideTerrain(Vector3 pos)
	{
		Vector3 localPos = ConvertToLocalPos(pos);

		// Inside requires x and z within ±0.5 and a height above the bottom of the bounds; there
		// is no upper height limit.
		return Mathf.Abs(localPos.x) - kLocalPosMax <= 0 && Mathf.Abs(localPos.z) - kLocalPosMax <= 0 && localPos.y > kLocalPosMin;
	}

	public bool	IsValidGroundType(GroundType type)
	{
		return type > GroundType.Unknown && type < GroundType.COUNT;
	}

	public bool	IsGroundTypePlayable(GroundType type)
	{
		// Every type except out-of-bounds and water is playable, including Unknown.
		return type != GroundType.OutOfBound && type != GroundType.Water;
	}

	public bool	IsCurrentGround(GroundType type)
	{
		return _activeCurrentGround != null ? _activeCurrentGround.type == type : false;
	}

	public bool IsCurrentGroundOf(BallPhysics ball, GroundType type)
	{
		CurrentGroundInfo	groundInfo = GetCurrentGroundOf(ball);
		return groundInfo != null ? groundInfo.type == type : false;
	}

	public bool	IsCurrentGroundPlayable()
	{
		return _activeCurrentGround != null ? IsGroundTypePlayable(_activeCurrentGround.type) && !_activeCurrentGround.belowTerrain : false;
	}

	/// <summary>
	/// Checks that the terrain under the ball is playable and that the ball's own layer mask hits a
	/// decoration there. If so, it tries four points spaced 2 units apart (2, 4, 6, 8) on the level
	/// line toward the golfer. The first playable point is stored on the ball.
	/// </summary>
	public bool	FindSpawnLocationNextToDecoration(BallPhysics ball)
	{
		GroundTypeInfo	hitGroundInfo;

		Vector3 touchDownPos = ball.CachedTransform.position;
		DetectDownwardCollision(null, null, touchDownPos, out hitGroundInfo);

		// The first ray, with no ground info, ignores decoration, so it sees the terrain below it.
		if (IsGroundTypePlayable(hitGroundInfo.groundType)) // there is decoration on the normal terrain
		{
			CurrentGroundInfo	currentGround = GetCurrentGroundOf(ball);
			DetectDownwardCollision(null, currentGround, touchDownPos, out hitGroundInfo);
			if (hitGroundInfo.groundDetail == GroundDetail.DecorCollision)
			{
				Vector3 golferPos	  = ManagerSingleton<Golfer>.Instance.CachedTransform.position;
				Vector3 spawnDir	  = (golferPos - touchDownPos);
				spawnDir.y			  = 0;
				spawnDir			  = spawnDir.normalized;

				bool	result		  = false;
				for (int retryCount = 1; retryCount <= 4; ++retryCount)
				{
					const float kNextLocationOffset = 2f;
					Vector3 nextLocation = touchDownPos + spawnDir * kNextLocationOffset * retryCount;
					GroundTypeInfo	nextLocationGroundInfo;
					DetectDownwardRetreatCollision(ball, nextLocation, out nextLocationGroundInfo);
					if (IsGroundTypePlayable(nextLocationGroundInfo.groundType))
					{
						result = true;
						ball.SpawnLocationNearDecoration	= nextLocation;
						ball.GroundTypeNearDecoration		= nextLocationGroundInfo.groundType;

						break;
					}
				}

				return result;
			}
		}

		return false;
	}

	/// <summary>
	/// True only when the given type has touches and no other type has any since the last Reset.
	/// </summary>
	public bool IsOnlyTouch(GroundType type)
	{
		int index = (int)type;
		for (int i = 0; i < _groundData.Count; ++i)
		{
			if (i != index && _groundData[i].TouchCount > 0)
			{
				return false;
			}
		}

		return _groundData[index].TouchCount > 0;
	}

	/// <summary>
	/// Clears touch counts and re-arms OnFirstUpdate, but leaves per-ball state alone; Restart
	/// combines this with the per-shot and per-ball resets.
	/// </summary>
	public void	Reset()
	{
		_firstUpdate  = true;

		foreach (var entry in _groundData)
		{
			entry.TouchCount = 0;
		}
	}

	/// <summary>
	/// Clears the per-shot counters and fall-outside flags on every ball and forgets entered
	/// penalty triggers.
	/// </summary>
	public void PrepareForNextShot()
	{
		foreach (var entry in _currentGroundData)
		{
			entry.Value.touchCountThisShot				= 0;
			entry.Value.outsideTerrain					= false;
			entry.Value.belowTerrain					= false;
			entry.Value.continuouslyFallOutsideCount    = 0;
		}

		_enterTriggers.Clear();
	}

	public void	ResetCurrentGroundData()
	{
		foreach (var entry in _currentGroundData)
		{
			entry.Value.Reset();
		}
	}

	public void	Restart()
	{
		Reset();
		PrepareForNextShot();
		ResetCurrentGroundData();
	}

	public bool IsInsideHoleEntryTrigger(Vector3 pos)
	{
		return IsInsideCollider(_holeEntryTrigger, pos);
	}

	public bool IsInsideVegetationPenaltyTrigger(Collider col, Vector3 point)
	{
		RaycastHit hit;
		return IsInsideCollider(col, point, kVegetationPenaltyMinDistance, out hit);
	}

	public bool IsInsideCollider(Collider col, Vector3 point)
	{
		RaycastHit hit;
		return IsInsideCollider(col, point, 0, out hit);
	}

	/// <summary>
	/// Casts from point toward the collider's bounds center; a surface hit on the way means the
	/// point is outside, and no hit is taken as inside. With minDistance above zero, points farther
	/// than that from the center count as outside without a cast.
	/// </summary>
	public bool IsInsideCollider(Collider col, Vector3 point, float minDistance, out RaycastHit hit)
	{
		hit = new RaycastHit();
		if (col == null)
		{
			return false;
		}

		Vector3 colCenter	= col.bounds.center;
		Vector3 dir			= colCenter - point;
		float distance		= dir.magnitude;
		if (minDistance > 0 && distance > minDistance)
		{
			return false;
		}

		Ray ray = new Ray(point, dir);
		bool overLap = col.Raycast(ray, out hit, distance);

		return !overLap;
	}

	public static bool IsFloor(Collision col)
	{
		return col.gameObject.layer == GameConst.kFloorLayerMask ||
			   col.gameObject.layer == GameConst.kCupLayerMask;
	}

	/// <summary>
	/// Returns the world position of the first vertex of the first triangle tagged with the given
	/// type, scanning triangles in mesh order.
	/// </summary>
	public bool FindPositionByGroundType(GroundType groundType, out Vector3 pos)
	{
		pos = Vector3.zero;

		MeshCollider	meshCollider = TerrainCollider as MeshCollider;
		if (meshCollider == null || meshCollider.sharedMesh == null)
		{
			return false;
		}

		Mesh	mesh			 = meshCollider.sharedMesh;
		int[]	triangles		 = mesh.triangles;

		for (int i = 0; i < _meshTrisGroundTypeMap.Length; ++i)
		{
			if(_meshTrisGroundTypeMap[i] == groundType)
			{
				pos = TerrainColliderTransform.TransformPoint(mesh.vertices[triangles[i * 3]]);
				return true;
			}
		}

		return false;
	}
}

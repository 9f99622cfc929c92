/*
 * Keeps a club model's head from sinking below, or floating above, the ball while the golfer is in
 * setup or stance animations. Start subscribes to ClubSet.OnChangeClub, builds a "Club Head"
 * marker from the mesh collider's bounds and records the initial local position. Each Update, the
 * head's height relative to the ball is stored in _destOffset, and AdjustClubPosition moves the
 * model toward it by at most kAdjustmentStep per frame, or all at once while unseen.
 * OnChangeClubModel shows only the models whose RepresentClubs list contains the new club type.
 */
using System.Collections.Generic;
using UnityEngine;

public class Club3D : MonoBehaviour
{
	/// <summary>
	/// Offsets below -0.001 cause a raise and offsets above 0.1 cause a lowering; offsets between
	/// them leave the club where it is.
	/// </summary>
	private const float					kUnderGroundThreshold		= 0.001f;
	private const float					kOverGroundThreshold		= 0.1f;
	/// <summary>
	/// Largest move per frame while visible: an offset of 0.01 takes four frames.
	/// </summary>
	private const float					kAdjustmentStep				= 0.0025f;

	private Transform					_cachedTransform;
	private Renderer					_cachedRenderer;

	private Transform					_clubHeadTransform;
	private bool						_initialized			= false;
	private bool						_isPutter				= false;
    private Vector3						_initialLocalPos        = Vector3.zero;
	/// <summary>
	/// Remaining height still to subtract from localPosition.y; a positive value moves the club
	/// down, a negative one up, and zero means no adjustment is pending.
	/// </summary>
	private float						_destOffset				= 0f;

	public List<Club.ClubTypes>			RepresentClubs			= new List<Club.ClubTypes>();
		
    // Cached Data
	private Transform CachedTransform
	{
		get
		{
			if (this._cachedTransform == null)
			{
				this._cachedTransform = this.transform;
			}
			return this._cachedTransform;
		}
	}
	
	private Renderer CachedRenderer
	{
		get
		{
			if (this._cachedRenderer == null)
			{
				this._cachedRenderer = this.gameObject.GetComponentInChildren<Renderer>();
			}
			
			return this._cachedRenderer;
		}
	}

#region Life cycle
	
	private void Start()
	{
		ClubSet.OnChangeClub += this.OnChangeClubModel;
		
		// Get Club Type
		this._isPutter = RepresentClubs.Contains(Club.ClubTypes.Putter);
			
		// Get Club Head
		var clubHead = this.GetComponentInChildren<MeshCollider>();
		if (clubHead != null)
		{
			var clubGo = new GameObject("Club Head");
			this._clubHeadTransform = clubGo.transform;
			
			this._clubHeadTransform.AttachToParent(this.transform, true);
			// The marker is placed at the collider's size x, negative size y and half size z in
			// local space, and its world y is what gets compared with the ball.
			this._clubHeadTransform.localPosition = new Vector3(clubHead.bounds.size.x, -clubHead.bounds.size.y, clubHead.bounds.size.z / 2f);
			
			// Disabled after measuring, so the collider no longer takes part in physics.
			clubHead.enabled = false;
		}
		
		// Recorded after the marker is attached; OnChangeClubModel restores it on reactivation,
		// and lowering never goes below it.
		this._initialLocalPos = CachedTransform.localPosition;
		this._initialized = true;
	}

	private void OnDestroy()
	{
		ClubSet.OnChangeClub -= this.OnChangeClubModel;
	}
	
#endregion

#region Callback

	public void OnChangeClubModel(Club.ClubTypes newClubType)
	{
		if (this.RepresentClubs.Contains(newClubType))
		{
			if (!this.gameObject.activeSelf)
			{
				this.gameObject.SetActive(true);
				
				// Before Start has run, _initialLocalPos is still zero, so it is not applied.
				if (this._initialized)
				{
					this.CachedTransform.localPosition = this._initialLocalPos;
				}
			}
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}

	private void OnEnable()
	{
		// Any pending adjustment is dropped whenever the model is shown or hidden.
		this.Reset();
	}

	private void OnDisable()
	{
		this.Reset();
	}

	private void Reset()
	{
		this._destOffset	= 0f;
	}
	
#endregion

#region Update
	
	private void Update()
	{	
        this.CalcuateClubOffsetBasedOnAnim();
		this.AdjustClubPosition();
	}

	private void CalcuateClubOffsetBasedOnAnim()
	{
		if (!Golfer.Instance.IsAnimStateActivated)
		{
			return;
		}
		
		// Drive states act only on non-putter models and putt states only on putters, so each
		// model reacts only to its own kind of stance.
		switch (Golfer.Instance.ActiveAnimState)
		{
			case Golfer.AnimState.DriveSetup:
				if (!this._isPutter)
				{
					this.CalculateClubOffset(true);
				}
				break;
				
			case Golfer.AnimState.PuttSetup:
				if (this._isPutter)
				{
					this.CalculateClubOffset(true);
				}
				break;

			case Golfer.AnimState.DriveStand:
			case Golfer.AnimState.DriveStandIn:
				if (!this._isPutter)
				{
					this.CalculateClubOffset(true);
				}
				break;

			case Golfer.AnimState.PuttStand:
			case Golfer.AnimState.PuttIn:
				if (this._isPutter)
				{
					this.CalculateClubOffset(true);
				}
				break;

			default:
				break;
		}
	}
			
	private void CalculateClubOffset(bool adjustOverGround)
	{
		if (this._clubHeadTransform == null)
		{
			return;
		}
		
		// Positive when the head is above the ball.
		var offset = _clubHeadTransform.position.y - Ball.Instance.CachedTransform.position.y;
				
		if (offset < -kUnderGroundThreshold)
		{
			// Need adjustment to push it up while under ground
			this._destOffset	= offset;	
		}
		else if (adjustOverGround && offset > kOverGroundThreshold)
		{
			// Need adjustment to pull down it while above ground
			// But it can't be lower than its initial offset
			offset = Mathf.Min(offset, this.CachedTransform.localPosition.y - this._initialLocalPos.y);
			
			// For example, a head 0.3 above the ball on a club already raised 0.2 from its start
			// gives 0.2, which returns the club exactly to its initial height.
			this._destOffset = offset;
		}
	}
	
	private void AdjustClubPosition()
	{
		// This exact zero test works because the step logic below clamps the remaining offset to
		// 0.
		if (this._destOffset == 0)
		{
			return;
		}
		
		float offset;
		
		// CachedRenderer must find a Renderer among the children, since it is dereferenced here.
		if (!this.CachedRenderer.isVisible)
		{
			// Snap position while it's invisible
			offset = this._destOffset;
			
			// Reset destination offset
			this._destOffset = 0;
		}
		else if (this._destOffset > 0)
		{
			// If dest is above current offset
			offset = Mathf.Min(this._destOffset, kAdjustmentStep);

			// Pull down offset by one step
			this._destOffset = Mathf.Max(this._destOffset - offset, 0);
		}
		else
		{
			// Dest position is below current offset
			offset = Mathf.Max(this._destOffset, -kAdjustmentStep);

			// Push up offset by one step
			this._destOffset = Mathf.Min(this._destOffset - offset, 0);
		}

		// Move club up or down
		this.CachedTransform.localPosition = new Vector3(this.CachedTransform.localPosition.x,
			                                             this.CachedTransform.localPosition.y - offset,
			                                             this.CachedTransform.localPosition.z);
	}

#endregion
}

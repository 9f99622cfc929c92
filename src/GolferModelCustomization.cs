using UnityEngine;

/// <summary>
/// Dresses one golfer model: swaps body textures per clothing slot, attaches hat or hair, glasses
/// and watch, and keeps a count of bundle loads still pending that it reports to CustomizeManager
/// after every change.
/// </summary>
public class GolferModelCustomization : MonoBehaviour
{
	public SkinnedMeshRenderer Body;
	public Texture             OpponentBody;
	public Texture             RegularBody;

	private GameObject _hat;                      // this is the instantiate gameobject of the loaded hat or hair prefab
	private GameObject _glasses;                  // then this is the instantiated gameobject of the glasses that's stored on the hat prefab
	private GameObject _watch;                    // same logic as above
	private Texture    _hatTexture;               // reference to the texture used for on the hat prefab or hair prefab
	private Texture    _hairTexture;              // reference to the texture used for the hair that's appended to the hat prefab

	// load counter to see if the hat textures and the body textures are done downloading
	private int _loadingBundleItemCount;

	/// <summary>
	/// Destroys only the spawned hat, glasses and watch instances; textures loaded through
	/// Resources are released by UnloadEverything, not here.
	/// </summary>
	public void OnDestroy()
	{
		if ( _hat != null )
		{
			GameObject.Destroy( _hat );
			_hat = null;
		}

		if ( _glasses != null )
		{
			GameObject.Destroy( _glasses );
			_glasses = null;
		}

		if ( _watch != null )
		{
			GameObject.Destroy( _watch);
			_watch = null;
		}
	}

	// ********************* customization changes
	public void ChangeTexture( SkinnedMeshRenderer target, Texture newTexture )
	{
		if ( target != null && newTexture != null )
		{
			// Accessing renderer.material gives this object its own material instance, so the
			// shirt swap does not touch other golfers sharing the material.
			target.renderer.material.SetTexture( "_MainTex", newTexture );
		}
	}

	/// <summary>
	/// True shows the opponent shirt and false restores the regular one; a null texture on either
	/// side leaves the current texture in place.
	/// </summary>
	public void SetOpponentShirt( bool shouldSwitchTo )
	{
		if ( shouldSwitchTo )
		{
			ChangeTexture( Body, OpponentBody );
		}
		else
		{
			ChangeTexture( Body, RegularBody );
		}
	}

	public void UpdateBodyAlpha( float alpha )
	{
		// Body.materials returns this renderer's instances, so editing the array elements changes
		// what is drawn without assigning the array back.
		Material[] materials = Body.materials;
		for ( int i = 0; i < materials.Length; ++i )
		{
			// Only alpha is replaced; RGB is kept, e.g. (0.8, 0.6, 0.4, 1) with alpha 0.5 becomes
			// (0.8, 0.6, 0.4, 0.5).
			materials[i].color = new Color( materials[i].color.r, materials[i].color.g, materials[i].color.b, alpha );
		}
	}

	// this is used to change the clothes on the body
	public void UpdateAllBodyTexture( GolferGender inGender, Customization.GolferParts inParts )
	{
		// The pending count restarts at zero for a full re-dress, so bundle loads still running
		// from an earlier call can drive it below zero when they finish.
		_loadingBundleItemCount = 0;

		// load top item
		ItemInfo itemInfoTop = UnityService<CustomizeManager>.Instance.GetItemInfo( inParts.TopId );

		// load bottom item
		ItemInfo itemInfoBottom = UnityService<CustomizeManager>.Instance.GetItemInfo( inParts.BottomId );

		// load glove item
		ItemInfo itemInfoGlove = UnityService<CustomizeManager>.Instance.GetItemInfo( inParts.GloveId );

		// load shoe item
		ItemInfo itemInfoShoe = UnityService<CustomizeManager>.Instance.GetItemInfo( inParts.ShoeId );

		// load head item
		ItemInfo itemInfoHead = UnityService<CustomizeManager>.Instance.GetItemInfo( inParts.HeadId );

		// Each part goes through the same path; a glove also respawns the watch inside
		// UpdateSpecificBodyTexture.
		UpdateSpecificBodyTexture( itemInfoTop, inGender );
		UpdateSpecificBodyTexture( itemInfoBottom, inGender );
		UpdateSpecificBodyTexture( itemInfoGlove, inGender );
		UpdateSpecificBodyTexture( itemInfoShoe, inGender );
		UpdateSpecificBodyTexture( itemInfoHead, inGender );
	}

	/// <summary>
	/// Replaces the texture in the body material slot that matches the item's category, either
	/// right away from Resources or later through a bundle callback.
	/// </summary>
	public void UpdateSpecificBodyTexture( ItemInfo item, GolferGender inGender )
	{
		// find which to replace in the texture
		int materialIndex = UnityService<CustomizeManager>.Instance.GetTextureIndexFromItemCategory( item );

		if ( !item.IsBundle )
		{
			Material[] materials = this.Body.materials;

			if ( !string.IsNullOrEmpty( item.OverideShader ) )
			{
				// An item can name its own shader; otherwise Mobile/Diffuse is used. Shader.Find
				// returns null for a name that is not in the build.
				materials[materialIndex].shader = Shader.Find( item.OverideShader );
			}
			else
			{
				materials[materialIndex].shader = Shader.Find( "Mobile/Diffuse" );
			}

			if ( materials[materialIndex].mainTexture != null )
			{
				// The old texture is unloaded before the new one is loaded so that two textures
				// for the same slot are never held in memory together.
				Resources.UnloadAsset( materials[materialIndex].mainTexture );
			}
			Texture texture = Resources.Load( UnityService<CustomizeManager>.Instance.GetModelTexturePath( item, inGender, 0 ), typeof( Texture ) ) as Texture;
			materials[materialIndex].mainTexture = texture;
		}
		else
		{ // its a bundle mode
			// The count goes up and is reported before LoadBundle, so a callback that fires
			// straight away decrements a value that has already been raised.
			++ _loadingBundleItemCount;
			LoadingBundleItemCountChanged( _loadingBundleItemCount );
			CustomizeManager.BundleItemCustomData customData = new CustomizeManager.BundleItemCustomData( item.Id, materialIndex, item, null, null, inGender, MeshType.Body, !WWWStashboard.IsServerNotReachable );
			UnityService<BundleDownloadManager>.Instance.LoadBundle( item.TextureNameOnBody[0], false, OnLoadTextureBundleSucceeded, OnLoadTextureBundleFailed, customData );
		}

		// check if we need to make a watch
		if ( item.ItemCategory == ItemCategory.Glove )
		{
			SpawnWatch( item, inGender );
		}
	}

	/// <summary>
	/// Set incrementBundle to false when the pending count already includes this hat texture, as
	/// SetHat does before the prefab callback calls back in here.
	/// </summary>
	public void UpdateHatTexture( ItemInfo hatItem, GolferGender inGender, bool incrementBundle = true )
	{
		// hat texture on hair is load at the SetHat function as the hair/hat using the same prefab
		if ( _hat != null )
		{
			// do texture change for glasses
			SpawnGlasses( hatItem, inGender );

			if ( !hatItem.IsBundle )
			{
				MeshRenderer meshRenderer = _hat.GetComponent<MeshRenderer>();
				if ( meshRenderer == null )
				{
					meshRenderer = _hat.GetComponentInChildren<MeshRenderer>();
				}
				Material[] hatMaterials = meshRenderer.materials;

				if ( _hatTexture != null )
				{
					Resources.UnloadAsset( _hatTexture );
				}

				// A single texture entry means the prefab ships with its own hat texture, so
				// nothing is loaded into the hat material.
				if ( hatItem.TextureNameOnBody.Count == 1 )
				{
					// If the hat item only have 1 texture, then we don't resource it as we set it in the setup
				}
				else
				{
					int matIndex = CustomizationConst.kHatTextureIndex;
					_hatTexture = Resources.Load( UnityService<CustomizeManager>.Instance.GetModelTexturePath( hatItem, inGender, matIndex ), typeof( Texture ) ) as Texture;

					hatMaterials[matIndex].mainTexture = _hatTexture;
				}
			}
			else
			{
				// If the hat item only have 1 texture, then we don't resource it as we set it in the setup /
				// hat item that doesn't have hair will only have 1 texturenameonbody
				if ( hatItem.TextureNameOnBody.Count == 1 )
				{
					// Just delete the existing texture
					if ( _hatTexture != null )
					{
						Resources.UnloadAsset( _hatTexture );
					}
				}
				else
				{
					if ( incrementBundle )
					{
						++_loadingBundleItemCount;
						LoadingBundleItemCountChanged( _loadingBundleItemCount );
					}

					CustomizeManager.BundleItemCustomData customData = new CustomizeManager.BundleItemCustomData( hatItem.Id, CustomizationConst.kHatTextureIndex, null, hatItem, null, inGender, MeshType.Hat, !WWWStashboard.IsServerNotReachable );
					UnityService<BundleDownloadManager>.Instance.LoadBundle( hatItem.TextureNameOnBody[0], false, OnLoadTextureBundleSucceeded, OnLoadTextureBundleFailed, customData );
				}
			}
		}
	}

	/// <summary>
	/// Returns 1 when the hat carries a separate hat texture that will load as its own bundle and 0
	/// otherwise; SetHat adds this number to the pending count in advance.
	/// </summary>
	private int GetHatTextureCountToLoad( ItemInfo hatItem )
	{
		int count = 0;

		if ( hatItem.TextureNameOnBody.Count > 1 )
		{
			count = 1;  // load the hat texture
		}

		return count;
	}

	/// <summary>
	/// Puts the hair colour texture into slot 0 for a hair-only item, or into slot
	/// kHairTextureIndex when the item has two textures and the mesh has two materials. In any
	/// other case the texture is loaded but not assigned.
	/// </summary>
	public void UpdateHairTexture( ItemInfo hatItem, HairItemInfo hairItem )
	{
		if ( _hat != null && (hairItem != null) )
		{
			if ( hatItem.TextureNameOnBody.Count > 0 )
			{
				MeshRenderer meshRenderer = _hat.GetComponent<MeshRenderer>();
				if ( meshRenderer == null )
				{
					meshRenderer = _hat.GetComponentInChildren<MeshRenderer>();
				}
				Material[] hatMaterials = meshRenderer.materials;

				int matIndex = -1;

				if ( hatItem.TextureNameOnBody.Count == 1 )
				{   // hat item that doesn't have hair only contain 1 texture for itself, so it will only have 1 texture count
					matIndex = 0;
				}
				else if ( (hatItem.TextureNameOnBody.Count == 2) &&
						  (hatMaterials.Length == 2) )
				{ // Hat item that have a hair will have 2 textures, one for the hat, and one for the hair
					// that's appended to the hat
					matIndex = CustomizationConst.kHairTextureIndex;
				}

				// Need to un-load the old textures to reduce memory loading
				if ( _hairTexture != null )
				{
					Resources.UnloadAsset( _hairTexture );
				}

				_hairTexture = Resources.Load( UnityService<CustomizeManager>.Instance.GetHairTexturePath( hairItem ), typeof( Texture ) ) as Texture;

				if ( matIndex >= 0 )
				{
					hatMaterials[matIndex].mainTexture = _hairTexture;
				}
			}
		}
	}

	// ********************************** load the body & clothes texture
	// called when succeed to load bundle
	void OnLoadTextureBundleSucceeded( BundleInfo assetInfo, object customData )
	{
		// Every branch below decrements the pending count exactly once, so one callback always
		// balances one earlier increment.
		if ( assetInfo != null )
		{
			if ( customData.GetType() == typeof( CustomizeManager.BundleItemCustomData ) )
			{
				CustomizeManager.BundleItemCustomData customize = customData as CustomizeManager.BundleItemCustomData;
				if ( assetInfo.Asset == null || customize == null )
				{
					--_loadingBundleItemCount;
					LoadingBundleItemCountChanged( _loadingBundleItemCount );
					return;
				}

				Texture texture = assetInfo.Asset as Texture;
				if ( texture != null  )
				{
					--_loadingBundleItemCount;
					LoadingBundleItemCountChanged( _loadingBundleItemCount );

					// its a body mesh
					int index = customize.TextureIndex;

					if ( customize.MeshType == MeshType.Body )
					{
						Material[] materials = this.Body.materials;
						if ( materials[index].mainTexture != null )
						{
							Resources.UnloadAsset( materials[index].mainTexture );
						}
						materials[index].mainTexture = texture;
					}
					// a hat/hair mesh
					else if ( customize.MeshType == MeshType.Hat && _hat != null )
					{
						// The root MeshRenderer is looked up first, then the children, as on the
						// local path.
						MeshRenderer meshRenderer = _hat.GetComponent<MeshRenderer>();
						if ( meshRenderer == null )
						{
							meshRenderer = _hat.GetComponentInChildren<MeshRenderer>();
						}
						Material[] hatMaterials = meshRenderer.materials;
						if ( _hatTexture != null )
						{
							Resources.UnloadAsset( _hatTexture );
						}
						_hatTexture = texture;
						hatMaterials[index].mainTexture = _hatTexture;
					}
				}
				else
				{
					--_loadingBundleItemCount;
					LoadingBundleItemCountChanged( _loadingBundleItemCount );
				}
			}
		}
		else
		{
			--_loadingBundleItemCount;
			LoadingBundleItemCountChanged( _loadingBundleItemCount );
		}
	}

	// called when failed to load bundle
	void OnLoadTextureBundleFailed( BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string errorMsg, object customData )
	{
		// A failed load still balances its increment, so the loading indicator can finish.
		--_loadingBundleItemCount;
		LoadingBundleItemCountChanged( _loadingBundleItemCount );

		CustomizeManager.BundleItemCustomData customize =  customData as CustomizeManager.BundleItemCustomData;
	}

	// ********************************** load the hat or hair prefab OR texture
	public void DestroyHat()
	{
		if ( _hat != null )
		{
			GameObject.Destroy( _hat );
			_hat = null;
		}
	}

	public void SetHat( string hatPath, ItemInfo hatItem, HairItemInfo hairItem, GolferGender inGender )
	{
		// The local path swaps the hat at once; the bundle path keeps the old hat until the prefab
		// has arrived.
		if ( !hatItem.IsBundle )
		{
			DestroyHat ();

			_hat = Resources.Load( hatPath, typeof( GameObject ) ) as GameObject;
			_hat = (GameObject)Instantiate( _hat );
			Utilities.AttachObjectToTarget( _hat.transform, gameObject.FindChild("joint_HeadTop_End01_01") );
			_hat.transform.localScale = Vector3.one;

			// Assume this is a hair item
			UpdateHatTexture( hatItem, inGender );
			UpdateHairTexture( hatItem, hairItem );
		}
		else
		{
			// The hat's own texture bundle is counted up front along with the prefab; its later
			// request passes incrementBundle=false, so the same load is not counted twice.
			_loadingBundleItemCount += GetHatTextureCountToLoad( hatItem );
			++_loadingBundleItemCount;
			LoadingBundleItemCountChanged( _loadingBundleItemCount );
			CustomizeManager.BundleItemCustomData customData = new CustomizeManager.BundleItemCustomData( hatItem.Id, CustomizationConst.kHatTextureIndex, null, hatItem, hairItem, inGender, MeshType.Hat, !WWWStashboard.IsServerNotReachable );
			UnityService<BundleDownloadManager>.Instance.LoadBundle( hatItem.PrefabNameHatToSpawn, false, OnLoadPrefabBundleSucceeded, OnLoadPrefabBundleFailed, customData );
		}
	}

	/// <summary>
	/// Glasses belong to the hat item and are always destroyed first, so changing to a hat without
	/// accessories removes them.
	/// </summary>
	private void SpawnGlasses( ItemInfo hatItem, GolferGender inGender )
	{
		if ( _glasses != null )
		{
			GameObject.Destroy( _glasses );
			_glasses = null;
		}

		if ( !string.IsNullOrEmpty( hatItem.PrefabNameAccessoriesToSpawn ) )
		{
			string glassesPath = UnityService<CustomizeManager>.Instance.GetAccessoriesPrefabPath( hatItem, inGender );
			_glasses = Resources.Load( glassesPath, typeof( GameObject ) ) as GameObject;
			_glasses = (GameObject)Instantiate( _glasses );
			Utilities.AttachObjectToTarget( _glasses.transform, gameObject.FindChild( "joint_HeadTop_End01_01" ) );
			_glasses.transform.localScale = Vector3.one;
		}
	}

	private void SpawnWatch( ItemInfo gloveItem, GolferGender inGender )
	{
		if ( _watch != null )
		{
			GameObject.Destroy( _watch );
			_watch = null;
		}

		if ( !string.IsNullOrEmpty( gloveItem.PrefabNameAccessoriesToSpawn ) )
		{
			string watchPath = UnityService<CustomizeManager>.Instance.GetAccessoriesPrefabPath( gloveItem, inGender );
			_watch = Resources.Load( watchPath, typeof( GameObject ) ) as GameObject;
			_watch = ( GameObject )Instantiate( _watch );
			// The watch attaches to the elbow joint and also takes on rotation, unlike the head
			// items.
			Utilities.AttachObjectToTargetAndApplyEulerAngles( _watch.transform, gameObject.FindChild( "joint_ElbowLT_01" ) );
			_watch.transform.localScale = Vector3.one;
		}
	}

	void OnLoadPrefabBundleSucceeded( BundleInfo assetInfo, object customData )
	{
		if ( assetInfo != null )
		{
			if ( customData.GetType() == typeof( CustomizeManager.BundleItemCustomData ) )
			{
				CustomizeManager.BundleItemCustomData customize = customData as CustomizeManager.BundleItemCustomData;
				if ( assetInfo.Asset == null || customize == null )
				{
					--_loadingBundleItemCount;
					if ( customize != null && customize.HatItem != null )
					{
						_loadingBundleItemCount -= GetHatTextureCountToLoad( customize.HatItem );
					}
					LoadingBundleItemCountChanged( _loadingBundleItemCount );
					return;
				}

				GameObject prefab = assetInfo.Asset as GameObject;
				if ( prefab != null )
				{
					// A prefab whose MeshType is not Hat does not decrement the pending count
					// here.
					if ( customize.MeshType == MeshType.Hat )
					{
						--_loadingBundleItemCount;
						LoadingBundleItemCountChanged( _loadingBundleItemCount );

						DestroyHat();
						_hat = (GameObject)Instantiate( prefab );
						Utilities.AttachObjectToTarget( _hat.transform, gameObject.FindChild( "joint_HeadTop_End01_01" ) );
						_hat.transform.localScale = Vector3.one;

						// Assume this is a hair item
						UpdateHatTexture( customize.HatItem, customize.InGender, false );
						UpdateHairTexture( customize.HatItem, customize.HairItem );
					}
				}
				else
				{
					--_loadingBundleItemCount;
					LoadingBundleItemCountChanged( _loadingBundleItemCount );
				}
			}
		}
		else
		{
			--_loadingBundleItemCount;
			LoadingBundleItemCountChanged( _loadingBundleItemCount );
		}
	}

	void OnLoadPrefabBundleFailed( BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string errorMsg, object customData )
	{
		CustomizeManager.BundleItemCustomData customize = customData as CustomizeManager.BundleItemCustomData;

		--_loadingBundleItemCount;
		if ( customize != null && customize.HatItem != null )
		{
			_loadingBundleItemCount -= GetHatTextureCountToLoad( customize.HatItem );
		}
		LoadingBundleItemCountChanged( _loadingBundleItemCount );
	}

	/// <summary>
	/// Unloads the textures used by the hat and body materials but destroys no GameObjects;
	/// OnDestroy or DestroyHat must do that.
	/// </summary>
	public void UnloadEverything()
	{
		// destroy hat
		if ( _hat != null )
		{
			MeshRenderer meshRenderer = _hat.GetComponent<MeshRenderer>();
			if ( meshRenderer == null )
			{
				meshRenderer = _hat.GetComponentInChildren<MeshRenderer>();
			}
			Material[] hatMaterials = meshRenderer.materials;

			for ( int i = 0; i < hatMaterials.Length; ++i )
			{
				if ( hatMaterials[i].mainTexture != null )
				{
					Resources.UnloadAsset( hatMaterials[i].mainTexture );
				}
			}
		}

		// destroy body
		Material[] materials = this.Body.materials;

		for ( int i = 0; i < materials.Length; ++i )
		{
			if ( materials[i].mainTexture != null )
			{
				Resources.UnloadAsset( materials[i].mainTexture );
			}
		}
	}

	public void LoadingBundleItemCountChanged( int count )
	{
		UnityService<CustomizeManager>.Instance.OnLoadingBundleItemCountChanged( count );
	}
}

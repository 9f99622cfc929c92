/*
 * Describes one texture by path and source location and owns its loaded copy. Load reads from
 * Resources synchronously or asks BundleDownloadManager for a bundle, so for bundles IsLoaded
 * turns true only after the success callback sets LoadedTexture. Unload releases the resource or
 * the bundle and clears LoadedTexture in every case.
 */
using UnityEngine;

public class TextureInfo
{
	public enum AssetLocation
	{
		Resource = 0,
		Bundle
	} ;
	
	public 			TextureInfo( string path, AssetLocation location )		{ Path = path ; Location = location ; LoadedTexture = null ; BundleAsset = null ; }
	
	public string 			Path 			{ get ; private set ; }
	public AssetLocation 	Location		{ get ; private set ; }
	public Texture 			LoadedTexture 	{ get ; private set ; }
	public BundleInfo		BundleAsset		{ get ; private set ; }
	
	public bool IsLoaded()
	{
		return LoadedTexture != null ;
	}
	
	public void Load()
	{
		switch ( Location )
		{
		case AssetLocation.Resource:
			LoadFromResource() ;
			break ;
		case AssetLocation.Bundle:
			LoadFromBundle() ;
			break ;
		}
	}
	
	void LoadFromResource()
	{
		LoadedTexture = Resources.Load( Path, typeof( Texture ) ) as Texture ;
	}
	
	void LoadFromBundle()
	{
		// The path is turned into a bundle name; the reply arrives later through the two
		// callbacks, with no customData.
		UnityService<BundleDownloadManager>.Instance.LoadBundle( Path.GetBundleName(), true, OnLoadTextureSucceeded, OnLoadTextureFailed, null ) ;
	}
	
	void OnLoadTextureSucceeded( BundleInfo bundleInfo, object customData )
	{
		if ( bundleInfo != null &&
		     bundleInfo.Asset != null )
		{
			LoadedTexture = bundleInfo.Asset as Texture ;
			// If the asset is not a Texture, BundleAsset stays unset and the entry remains
			// unloaded.
			if ( LoadedTexture == null )
			{
				return ;
			}
			BundleAsset = bundleInfo ;
		}
	}
	
	void OnLoadTextureFailed( BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string errorMsg, object customData )
	{
	}
	
	public void Unload()
	{
		switch ( Location )
		{
		case AssetLocation.Resource:
			if ( LoadedTexture != null )
			{
				Resources.UnloadAsset( LoadedTexture ) ;
			}
			break ;
		case AssetLocation.Bundle:
			// The bundle is released only if it is still loaded, and the reference is dropped only
			// then.
			if ( BundleAsset != null &&
			     BundleAsset.IsLoaded )
			{
				BundleAsset.UnloadBundle( true ) ;
				BundleAsset = null ;
			}
			break ;
		}

		LoadedTexture = null ;
	}

}

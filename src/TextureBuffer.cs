/*
 * Keeps an ordered list of TextureInfo entries and a window of loaded textures around a current
 * index, as for a swipeable gallery. SetPreloadCountOnEachDirection sizes the window, and
 * SetCurrentBufferIndex loads the current entry and its neighbours on both sides, then unloads
 * everything outside that window. With loop set, neighbours wrap past the list ends. Entries must
 * be added with AddBuffer before an index is set, since indexes are checked against the current
 * count.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextureBuffer
{
	private int 					_currentBufferIndex ;
	private int 					_preloadCountOnEachDirection ;
	private int 					_maxTexturesToLoad ;
	private bool 					_loop ;

	private List<TextureInfo>		_buffer = new List<TextureInfo>() ;
	private List<int>				_preloadBufferIndexes = new List<int>() ;

	// set how many preload we want to have on each swipe direction
	public void SetPreloadCountOnEachDirection( int count )
	{
		_preloadCountOnEachDirection = count ;
		_preloadBufferIndexes.Clear() ;
		// Window size is the current entry plus count on each side, e.g. count 2 gives 5.
		_maxTexturesToLoad = _preloadCountOnEachDirection * 2 + 1 ;
	}

	// loop on textures or not
	public void SetLoop( bool loop )
	{
		_loop = loop ;
	}
	
	// set the main texture in view
	public void SetCurrentBufferIndex( int index )
	{
		if ( !IsBufferIndexValid( index ) )
		{
			return ;
		}

		TextureBufferDebug.Log( "before current index" + _currentBufferIndex + ", new index " + index ) ;
		_currentBufferIndex = index ;

		// we will have all the textures in memory ( no overflow)
		if ( _maxTexturesToLoad >= _buffer.Count )
		{
			for ( int i = 0 ; i < _buffer.Count ; i++ )
			{
				if ( !_buffer[i].IsLoaded() )
				{
					_buffer[i].Load() ;	
				}
			}
			return ;
		}

		if ( !_buffer[_currentBufferIndex].IsLoaded() )
		{
			_buffer[_currentBufferIndex].Load() ;
		}
		// Rebuilt from scratch so UnloadOverflowTextures sees only the new window.
		_preloadBufferIndexes.Clear() ;

		PreloadTextures( -1 ) ;
		PreloadTextures( 1 ) ;
		UnloadOverflowTextures() ;
	}
	
	// Compare currentIndex to index to find if the surrounding textures should be preloaded
	private void PreloadTextures( float inputDirection )
	{
		float direction 	= Mathf.Sign( inputDirection ) ;
		int nextIndex 		= 0 ;
		for ( int i = 1 ; i <= _preloadCountOnEachDirection ; ++i )
		{
			nextIndex = _currentBufferIndex + i * (int)direction ;
			if ( nextIndex < 0 )
			{
				// Example with 10 entries, current 0, count 2: looping gives 9 and 8; without loop
				// both clamp to 0, and the Contains check stops duplicates.
				nextIndex = _loop ? nextIndex + _buffer.Count : 0 ;
			}
			else if ( nextIndex >= _buffer.Count )
			{
				nextIndex = _loop ? nextIndex - _buffer.Count : _buffer.Count - 1 ;
			}
			
			if ( !_preloadBufferIndexes.Contains( nextIndex ) )
			{
				_preloadBufferIndexes.Add( nextIndex ) ;
				if ( !_buffer[nextIndex].IsLoaded() )
				{
					_buffer[nextIndex].Load() ;
				}
			}
		}
	}

	private void UnloadOverflowTextures()
	{
		for ( int i = 0 ; i < _buffer.Count ; ++i )
		{
			// An entry survives only if it is the current one or in the fresh preload list.
			if ( i != _currentBufferIndex &&
			     !_preloadBufferIndexes.Contains( i ) && 
			     _buffer[i].IsLoaded() )
			{
				_buffer[i].Unload() ;
			}
		}
	}
	
	/// <summary>
	/// Leaves the current index and preload list unchanged.
	/// </summary>
	public void UnloadAllTextures()
	{
		for ( int i = 0 ; i < _buffer.Count ; ++i )
		{
			_buffer[i].Unload() ;
		}
	}
	
	public void AddBuffer( TextureInfo texInfo )
	{
		if ( texInfo != null )
		{
			_buffer.Add( texInfo ) ;
		}
	}
	
	public TextureInfo GetCurrentBuffer()
	{
		return GetBuffer( _currentBufferIndex ) ;
	}

	public TextureInfo GetBuffer( int index )
	{
		if ( IsBufferIndexValid( index ) )
		{
			return _buffer[index] ;
		}
		return null ;
	}
	
	public Texture GetCurrentBufferTexture()
	{
		return GetBufferTexture( _currentBufferIndex ) ;
	}
	
	public Texture GetBufferTexture( int index )
	{
		TextureInfo buffer = GetBuffer( index ) ;
		if ( buffer != null )
		{
			return buffer.LoadedTexture ;	
		}
		return null ;
	}
	
	public bool IsCurrentBufferLoaded()
	{
		return IsBufferLoaded( _currentBufferIndex ) ;
	}
	
	public bool IsBufferLoaded( int index )
	{
		if ( IsBufferIndexValid( index ) )
		{
			return _buffer[index].IsLoaded() ;
		}
		return false ;
	}
	
	private bool IsBufferIndexValid( int index )
	{
		if ( index < 0 || index >= _buffer.Count )
		{
			return false ;
		}
		return true ;
	}
}

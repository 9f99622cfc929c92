/*
 * Fades the screen to black and back by changing the color of a full-screen texture.
 * StartFadeTransition sets a start time, and Update then darkens the texture for one second, keeps
 * it black for the stay time, and lightens it for one second. Callbacks run when the screen is
 * fully black, when it starts to clear, and when it is clear again. Their exceptions are
 * swallowed, so a failing callback cannot stop the fade. Init must be called before the rest.
 */
using System;
using UnityEngine;


public class CameraFade
{
    public delegate void FadeInCallback();
	public delegate void FadeInEndedCallback();
	public delegate void FadeOutCallback();
	
	private UITexture _fadeOutTexture;
	
	private bool _fadedIn = true;
	/// <summary>
	/// float.MaxValue means no transition is running.
	/// </summary>
	private float _fadeTransitionStartTime = float.MaxValue;
	private float _fadeStayInFadeOutTime = 0.25f;
	private bool _firstFadeInFrame;
	/// <summary>
	/// Black with zero alpha, the transparent end of every lerp.
	/// </summary>
	private Color _kAlphaBlack = new Color(0f,0f,0f,0f);
	private const float _kFadeOutLength = 1f;
	
	private FadeOutCallback _fadeOutCallback;
	public FadeOutCallback FadeOutEndedCallBack 
	{
		get {return _fadeOutCallback;}
		set {_fadeOutCallback = value;}
	}
	
	private FadeInCallback _fadeInCallback;
	public FadeInCallback FadeInStartingCallBack
	{
		get {return _fadeInCallback;}
		set {_fadeInCallback = value;}
	}
	
	private FadeInCallback _fadeInEndedCallback;
	public FadeInCallback FadeInEndedCallBack
	{
		get {return _fadeInEndedCallback;}
		set {_fadeInEndedCallback = value;}
	}
	
	public bool FadedIn
	{
		get {return _fadedIn;}
	}
	
	public bool Fading
	{
		get {return _fadeOutTexture.gameObject.activeSelf;}
	}
	
	public void Init(UITexture fadeOutTexture)
	{
		_fadeOutTexture = fadeOutTexture;
		_fadeOutTexture.material.SetColor("_echoColor", Color.black);
		_fadeOutTexture.gameObject.SetActive(false);
	}
	
	public void Update()
	{
		// Nothing happens until the delay has passed. Example: started at t=10 with delay 0.5 and
		// stay 0.25, the screen darkens from 10.5 to 11.5, stays black until 11.75, and clears by
		// 12.75.
		if (_fadeTransitionStartTime != float.MaxValue && Time.time > _fadeTransitionStartTime)
		{
			// fade out
			if (!_fadedIn)
			{
				float lerpValue = Mathf.Min((Time.time - _fadeTransitionStartTime) / _kFadeOutLength, 1.0f);
				_fadeOutTexture.material.SetColor("_echoColor", Color.Lerp(_kAlphaBlack, Color.black, lerpValue));
				
				// when it is fully fade out
				if (lerpValue == 1f)
				{
					// mark we are faded in
					_fadedIn = true;
					// Lets the fade-in branch fire the starting callback once.
					_firstFadeInFrame = true;
					
					try
					{
						if (_fadeOutCallback != null)
						{
							_fadeOutCallback();
						}
					}
					catch (Exception)
					{
					}
				}
			}
			// fade in
			else if (Time.time > _fadeTransitionStartTime + _kFadeOutLength + _fadeStayInFadeOutTime)
			{ 
				if (_firstFadeInFrame)
				{
					_firstFadeInFrame = false;
					
					try
					{
						if (_fadeInCallback != null)
						{
							_fadeInCallback();
						}
					}
					catch (Exception)
					{
					}
				}
		
				// Counts down from 1 to 0 over one second after the black hold ends; the Max clamp
				// makes the zero check below exact.
				float lerpValue = Mathf.Max(1.0f - (Time.time - _fadeTransitionStartTime - _kFadeOutLength - _fadeStayInFadeOutTime) / _kFadeOutLength, 0f);
				_fadeOutTexture.material.SetColor("_echoColor", Color.Lerp(_kAlphaBlack, Color.black, lerpValue));
				
				// when it is fully fade in
				if (lerpValue == 0f)
				{
					// Clearing the start time ends the transition, so later Update calls do
					// nothing.
					_fadeTransitionStartTime = float.MaxValue;
					_fadeOutTexture.gameObject.SetActive(false);
					
					if (_fadeInEndedCallback != null)
					{
						try
						{
							_fadeInEndedCallback();
						}
						catch (Exception)
						{
						}
					}
				}
			}
		}
	}
	
	public void StartFadeTransition(float delay, float stayInFadeOutTime)
	{
		_fadedIn = false;
		_fadeStayInFadeOutTime = stayInFadeOutTime;
		_fadeTransitionStartTime = Time.time + delay;
		_fadeOutTexture.gameObject.SetActive(true);
	}
	
	public void StartFadeOutTransition(float delay)
	{
		_fadedIn = true;
		_fadeStayInFadeOutTime = 0;
		// Backdating the start by the fade length puts Update straight into the fade-in branch.
		// The texture then clears over one second, with no starting callback because
		// _firstFadeInFrame is false.
		_fadeTransitionStartTime = Time.time - _kFadeOutLength;
		_firstFadeInFrame = false;	
	}
}

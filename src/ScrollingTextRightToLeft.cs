/*
 * Scrolls a label from right to left across a clipped panel, then jumps back to the start and
 * pauses before each new pass. InitData measures a new text and sets the start and end X positions
 * from the panel's clip width. Update then moves the label left by SpeedFactor units per second
 * until it reaches the end. InitDataDelayed waits while the object is active until the current
 * pass reaches its end before it swaps the text, so a pass is never cut short.
 */
using System.Collections;
using UnityEngine;


public class ScrollingTextRightToLeft : MonoBehaviour {

    public GameObject       Root;
    public UIPanel          TextPanel;
    public UILabel          TextLabel;                             
    public TweenPosition    TextTweenPosition;

    public float   DurationFactor = 0.015f;
    public float   SpeedFactor = 70f;  
    public float   PauseTime = 3f;    
    public string  LocalizeString = string.Empty;
    
    private float _startPosX;
    private float _finalPosX;
    private float _currentWorkingPosX;
    private bool _shouldScroll;
    private bool _inPauseTime;
    private float _currentPauseTime;
    private const float  screenRightOffset = 50f;
    private Coroutine routine;

    private void Awake()
    {
        ResetTextPosition();
    }

    private void OnDestroy()
    {
        Root = null;        
        TextTweenPosition = null;
    }

    private void Update()
    {           
        if (_shouldScroll)
        {
            if (!_inPauseTime)
            {
                // At or past the end the label jumps straight back to the start in this same
                // frame, and the pause then holds it there for PauseTime seconds.
                if (_currentWorkingPosX <= _finalPosX)
                {
                    _currentWorkingPosX = _startPosX;
                    _inPauseTime = true;
                    _currentPauseTime = 0f;
                }
                else
                {           
                    // For example, with SpeedFactor 70 and 0.5 seconds of frame time in total, the
                    // label moves 35 units left.
                    _currentWorkingPosX -= Time.deltaTime * SpeedFactor;
                }

                TextLabel.transform.localPosition = new Vector3(_currentWorkingPosX,
                    TextLabel.transform.localPosition.y, TextLabel.transform.localPosition.z);
            }
            else
            {
                _currentPauseTime += Time.deltaTime;
                if (_currentPauseTime >= PauseTime)
                {
                    _inPauseTime = false;
                    _currentPauseTime = 0f;
                }
            }
        }
    }


    public void Activate(bool activate)
    {
        Root.SetActive(activate);
    }


    public void StartScrolling()
    {
        _shouldScroll = true;
    }

    
    public void StopScrolling()
    {
        _shouldScroll = false;
    }
    
    public void   InitData(string description)
    {
        // An unchanged text keeps the current scroll position and pause state.
        if (!TextLabel.text.Equals(description))
        {
            Debug.Log("<color=cyan>...." + description + "</color>");
            
            TextLabel.text = description;
            // The measured size is multiplied by the label's X scale so the end point matches the
            // width actually drawn.
            Vector2 printedSize = TextLabel.font.CalculatePrintedSize(TextLabel.text, false, UIFont.SymbolStyle.None);
            
	        printedSize *= TextLabel.gameObject.transform.localScale.x;
	     
	        _startPosX = TextPanel.clipRange[2] / 2 + screenRightOffset;	        
	        // For example, a clip width of 400 and a scaled text width of 300 give a start of 200
	        // + 50 = 250 and an end of -200 - 50 - 300 = -550. The whole text therefore leaves the
	        // panel before the next pass.
	        _finalPosX = - TextPanel.clipRange[2] / 2 - screenRightOffset - printedSize.x;	        
            _currentWorkingPosX = _startPosX;
            
            ResetTextPosition();
            StartScrolling();
        }
    }

    public void InitDataDelayed(string description)
    {
        // A coroutine needs an active object, so an inactive one applies the text at once. A new
        // call replaces a pending routine, and only the latest text is used.
        if (gameObject.activeInHierarchy)
        {
            if (routine != null)
            {
                StopCoroutine(routine);
            }
            routine = StartCoroutine(InitDataRoutine(description));
        }
        else
        {
            InitData(description);
        }
    }

    private IEnumerator InitDataRoutine(string description)
    {
        while (true)
        {
            // Before the first InitData both positions are 0, so this test passes right away.
            if (_currentWorkingPosX <= _finalPosX)
            {
                // The label is disabled for the swap and enabled again after it.
                TextLabel.enabled = false;
                InitData(description);
                TextLabel.enabled = true;
                yield break;
            }
            yield return null;
        }
    }

    public void   ResetTextPosition()
    {
        _inPauseTime = false;
        _currentPauseTime = 0f;
        // Places the label one full clip width plus 50 units to the right, which is further than
        // the _startPosX that InitData computes. It also clears any pause and resets and disables
        // the position tween.
        TextLabel.transform.localPosition = new Vector3(TextPanel.clipRange[2] + screenRightOffset, TextLabel.transform.localPosition.y,
                                                        TextLabel.transform.localPosition.z);
        TextTweenPosition.Reset();
        TextTweenPosition.enabled = false;
    }
}

/*
 * Keeps an Animator's pace steady while TimeScaleManager changes Time.timeScale, by dividing its
 * speed by the same modifier; with default speed 1 and modifier 0.5 the speed becomes 2, and 2
 * times 0.5 gives the original 1.
 */
using UnityEngine;

public class TimeScaleAffectedAnimator : MonoBehaviour
{
    protected Animator _animator;
    protected float _defaultAnimSpeed = 1f;

    protected void Awake()
    {
        _animator = GetComponent<Animator>(); 
        _defaultAnimSpeed = _animator.speed;
        
        // Subscribed here and removed in OnDestroy, so destroyed animators are not called.
        UnityService<TimeScaleManager>.Instance.OnTimeScaleChanged += OnTimeScaleChanged;
        UnityService<TimeScaleManager>.Instance.OnTimeScaleReset += OnTimeScaleReset;
    }
    
    protected void OnDestroy()
    {
        UnityService<TimeScaleManager>.Instance.OnTimeScaleChanged -= OnTimeScaleChanged;
        UnityService<TimeScaleManager>.Instance.OnTimeScaleReset -= OnTimeScaleReset;
    }
    
    protected void OnTimeScaleChanged(float modifier)
    {
        // A modifier of 0 makes the float division give an infinite speed.
        _animator.speed = _defaultAnimSpeed / modifier;
    }
    
    protected void OnTimeScaleReset()
    {
        _animator.speed = _defaultAnimSpeed;
    }
}

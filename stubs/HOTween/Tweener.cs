// Stand-in for HOTween (Holoville): a tween of named properties or fields of one target.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using UnityEngine;

namespace Holoville.HOTween
{
    /// <summary>
    /// Tweens the properties or fields that its TweenParms name, on its target, from their
    /// value when it starts to their end value, over its duration.
    /// </summary>
    public class Tweener : ABSTweenComponent
    {
        private class PropTween
        {
            internal MemberInfo Member;
            internal TweenParms.PropDef Def;
            internal object Start;
            internal object End;
        }

        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly object _target;
        private readonly float _duration;
        private readonly float _delay;
        private readonly EaseType _ease;
        private readonly bool _isFrom;
        private readonly List<PropTween> _props = new List<PropTween>();
        private readonly TweenDelegate.TweenCallback _onStart;
        private TweenDelegate.TweenCallback _onComplete;
        private bool _started;
        private bool _onStartCalled;
        private float _elapsed;

        internal Tweener(object target, float duration, TweenParms parms, bool isFrom)
        {
            _target = target;
            _duration = duration;
            _delay = parms.DelayTime;
            _ease = parms.EaseType;
            _isFrom = isFrom;
            _onStart = parms.OnStartCallback;
            _onComplete = parms.OnCompleteCallback;
            foreach (TweenParms.PropDef def in parms.Props)
            {
                MemberInfo member = (MemberInfo)target.GetType().GetProperty(def.Name, Flags) ?? target.GetType().GetField(def.Name, Flags);
                if (member == null)
                    throw new ArgumentException("HOTween: " + target.GetType().Name + " has no property or field " + def.Name);
                _props.Add(new PropTween { Member = member, Def = def });
            }
            if (_isFrom)
            {
                // A From tween puts its target at the start value at once.
                Startup();
                Apply(0f);
            }
        }

        /// <summary>
        /// Seconds from start to end, delay included.
        /// </summary>
        internal float TotalTime
        {
            get { return _delay + _duration; }
        }

        /// <summary>
        /// Sets the function called when the tween completes (the only type of callback here).
        /// </summary>
        public void ApplyCallback(CallbackType callbackType, TweenDelegate.TweenCallback callback)
        {
            _onComplete = callback;
        }

        internal override bool Step(float deltaTime)
        {
            GoTo(_elapsed + deltaTime);
            return isComplete;
        }

        /// <summary>
        /// Puts the tween at <paramref name="time"/> seconds from its start; completing calls OnComplete once.
        /// </summary>
        internal void GoTo(float time)
        {
            if (IsKilled || isComplete)
                return;
            UnityEngine.Object engineTarget = _target as UnityEngine.Object;
            if (!ReferenceEquals(engineTarget, null) && engineTarget == null)
            {
                // Its target is destroyed: the tween dies with it, as in HOTween.
                Kill();
                return;
            }
            _elapsed = time;
            if (time < _delay)
                return;
            if (!_started)
                Startup();
            if (!_onStartCalled)
            {
                _onStartCalled = true;
                if (_onStart != null)
                    _onStart();
            }
            float part = _duration > 0f ? Math.Min((time - _delay) / _duration, 1f) : 1f;
            Apply(Equations.Evaluate(_ease, part));
            if (part >= 1f)
            {
                isComplete = true;
                if (_onComplete != null)
                    _onComplete();
            }
        }

        /// <summary>
        /// Back to the start values, to play again (a looping sequence).
        /// </summary>
        internal void Rewind()
        {
            _elapsed = 0f;
            isComplete = false;
            if (_started)
                Apply(0f);
        }

        private void Startup()
        {
            _started = true;
            foreach (PropTween prop in _props)
            {
                object current = GetValue(prop.Member);
                object value = ToType(prop.Def.Value, current);
                object other = prop.Def.IsRelative ? Add(current, value) : value;
                prop.Start = _isFrom ? other : current;
                prop.End = _isFrom ? current : other;
            }
        }

        private void Apply(float ease)
        {
            // The ends are set as they are, since a + (b - a) * 1 can miss b by a rounding.
            foreach (PropTween prop in _props)
                SetValue(prop.Member, ease == 1f ? prop.End : ease == 0f ? prop.Start : Lerp(prop.Start, prop.End, ease));
        }

        private object GetValue(MemberInfo member)
        {
            PropertyInfo property = member as PropertyInfo;
            return property != null ? property.GetValue(_target, null) : ((FieldInfo)member).GetValue(_target);
        }

        private void SetValue(MemberInfo member, object value)
        {
            PropertyInfo property = member as PropertyInfo;
            if (property != null)
                property.SetValue(_target, value, null);
            else
                ((FieldInfo)member).SetValue(_target, value);
        }

        private static object ToType(object value, object current)
        {
            if (current is float && !(value is float))
                return Convert.ToSingle(value);
            return value;
        }

        private static object Add(object a, object b)
        {
            if (a is float)
                return (float)a + (float)b;
            if (a is Vector3)
                return (Vector3)a + (Vector3)b;
            throw new NotSupportedException("HOTween: cannot tween a " + a.GetType().Name);
        }

        private static object Lerp(object a, object b, float t)
        {
            if (a is float)
                return (float)a + ((float)b - (float)a) * t;
            if (a is Vector3)
                return (Vector3)a + ((Vector3)b - (Vector3)a) * t;
            if (a is Quaternion)
                return Quaternion.Slerp((Quaternion)a, (Quaternion)b, t);
            throw new NotSupportedException("HOTween: cannot tween a " + a.GetType().Name);
        }
    }
}

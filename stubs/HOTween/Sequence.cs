// Stand-in for HOTween (Holoville): a Sequence that plays tweens and callbacks one after another.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    /// <summary>
    /// Plays its appended tweens and callbacks in order, each starting when the one before ends.
    /// It waits for Play.
    /// </summary>
    public class Sequence : ABSTweenComponent
    {
        private class Item
        {
            internal float StartTime;
            internal Tweener Tween;
            internal TweenDelegate.TweenCallback Callback;
            internal bool Called;
        }

        private readonly List<Item> _items = new List<Item>();
        private readonly int _loops;
        private int _loopsDone;
        private float _duration;
        private float _elapsed;
        private bool _playing;

        /// <summary>
        /// An empty sequence that plays once.
        /// </summary>
        public Sequence()
            : this(new SequenceParms())
        {
        }

        /// <summary>
        /// An empty sequence with the given settings.
        /// </summary>
        public Sequence(SequenceParms parms)
        {
            _loops = parms.LoopCount;
        }

        /// <summary>
        /// Adds <paramref name="tween"/> at the end; from now on the sequence plays it.
        /// </summary>
        public void Append(Tweener tween)
        {
            HOTween.Remove(tween);
            _items.Add(new Item { StartTime = _duration, Tween = tween });
            _duration += tween.TotalTime;
        }

        /// <summary>
        /// Adds a call of <paramref name="callback"/> at the end.
        /// </summary>
        public void AppendCallback(TweenDelegate.TweenCallback callback)
        {
            _items.Add(new Item { StartTime = _duration, Callback = callback });
        }

        /// <summary>
        /// Starts (or goes on with) the sequence.
        /// </summary>
        public void Play()
        {
            if (_playing || isComplete || IsKilled)
                return;
            _playing = true;
            HOTween.Add(this);
        }

        internal override bool Step(float deltaTime)
        {
            _elapsed += deltaTime;
            while (!IsKilled)
            {
                foreach (Item item in _items)
                {
                    if (IsKilled || _elapsed < item.StartTime)
                        break;
                    if (item.Tween != null)
                        item.Tween.GoTo(_elapsed - item.StartTime);
                    else if (!item.Called)
                    {
                        item.Called = true;
                        item.Callback();
                    }
                }
                if (_elapsed < _duration)
                    return false;
                _loopsDone++;
                if (_duration <= 0f || (_loops >= 0 && _loopsDone >= _loops))
                {
                    isComplete = true;
                    return true;
                }
                // Next loop: every tween back to its start, the first one's start last.
                _elapsed -= _duration;
                for (int i = _items.Count - 1; i >= 0; i--)
                {
                    _items[i].Called = false;
                    if (_items[i].Tween != null)
                        _items[i].Tween.Rewind();
                }
            }
            return true;
        }
    }
}

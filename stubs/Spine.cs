// Stand-in for the Spine runtime (Spine, Spine.Unity). Skeleton data is art: the host gives each skeleton
// placeholder data (animation names with a duration, events at a time). SkeletonAnimation plays its tracks
// as the frames pass, raising Event at each event's time and Complete at each end of the animation.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine {
    public class EventData {
        public string name;
    }

    public class Event {
        public EventData data;
        public float time;
    }

    public class Animation {
        public string name;
        public float duration;
        public readonly List<Event> events = new List<Event>();
    }

    public class SkeletonData {
        public readonly List<Animation> animations = new List<Animation>();
    }

    public class TrackEntry {
        public Animation animation;
        public bool loop;
        internal float time;
    }

    public delegate void TrackEntryDelegate(TrackEntry trackEntry);
    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class AnimationState {
        readonly SkeletonData data;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public event TrackEntryEventDelegate Event;
        public event TrackEntryDelegate Complete;

        public AnimationState(SkeletonData data) { this.data = data; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) {
            var animation = data.animations.FirstOrDefault(a => a.name == animationName)
                ?? throw new ArgumentException("Animation not found: " + animationName);
            return tracks[trackIndex] = new TrackEntry { animation = animation, loop = loop };
        }

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out var entry) ? entry : null;

        public void Update(float delta) {
            foreach (var (index, entry) in tracks.ToList()) {
                var duration = entry.animation.duration;
                if (!entry.loop && entry.time >= duration) continue;
                float from = entry.time, to = from + delta;
                entry.time = to;
                foreach (var e in entry.animation.events.Where(e => e.time > from && e.time <= to).ToList()) {
                    Event?.Invoke(entry, e);
                    if (GetCurrent(index) != entry) break;
                }
                if (to < duration || GetCurrent(index) != entry) continue;
                if (entry.loop) entry.time = to - duration;
                Complete?.Invoke(entry);
            }
        }
    }
}

namespace Spine.Unity {
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute { }

    public class SkeletonAnimation : MonoBehaviour {
        public SkeletonData skeletonData;
        AnimationState _state;

        public AnimationState state => _state ??= new AnimationState(skeletonData);

        void Update() => state.Update(Time.deltaTime);
    }
}

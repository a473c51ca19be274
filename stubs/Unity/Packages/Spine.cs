// Stand-in for the Spine runtime (Spine, Spine.Unity): an animation is a named clip that completes after its duration in player time; nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        internal float trackTime;
        internal readonly float animationEnd;

        internal TrackEntry(float duration)
        {
            animationEnd = duration;
        }

        /// <summary>True once the clip has played to its end (a looping clip: its first pass).</summary>
        public bool IsComplete => trackTime >= animationEnd;
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // No clip lengths are known here, so every animation lasts 1 s.
            var entry = new TrackEntry(1f);
            tracks[trackIndex] = entry;
            return entry;
        }

        internal void Update(float delta)
        {
            foreach (TrackEntry entry in tracks.Values) entry.trackTime += delta;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        AnimationState state;

        public AnimationState AnimationState => state ??= new AnimationState();

        void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }

    public class WaitForSpineAnimationComplete : IEnumerator
    {
        readonly TrackEntry trackEntry;

        public WaitForSpineAnimationComplete(TrackEntry trackEntry)
        {
            this.trackEntry = trackEntry;
        }

        public object Current => null;

        public bool MoveNext() => !trackEntry.IsComplete;

        public void Reset()
        {
        }
    }
}

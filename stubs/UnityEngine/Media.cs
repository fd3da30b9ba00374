// Stand-in for the Unity engine: the Animator only records the state it is told to play, and audio
// only logs its clips; nothing is animated or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class AnimationClipPair
    {
        public AnimationClip originalClip;
        public AnimationClip overrideClip;
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly AnimationClipPair[] mClips;

        /// <summary>
        /// Made with the original clips of the controller it overrides.
        /// </summary>
        public AnimatorOverrideController(params AnimationClip[] aOriginalClips)
        {
            mClips = System.Array.ConvertAll(aOriginalClips, clip => new AnimationClipPair { originalClip = clip });
        }

        /// <summary>
        /// A copy of the pairs; assigning sets the override of each original clip given.
        /// </summary>
        public AnimationClipPair[] clips
        {
            get { return System.Array.ConvertAll(mClips, p => new AnimationClipPair { originalClip = p.originalClip, overrideClip = p.overrideClip }); }
            set {
                foreach (AnimationClipPair pair in value) {
                    this[pair.originalClip.name] = pair.overrideClip;
                }
            }
        }

        /// <summary>
        /// The override of the original clip of that name.
        /// </summary>
        public AnimationClip this[string aName]
        {
            get {
                AnimationClipPair pair = System.Array.Find(mClips, p => p.originalClip.name == aName);
                return pair == null ? null : pair.overrideClip;
            }
            set {
                AnimationClipPair pair = System.Array.Find(mClips, p => p.originalClip.name == aName);
                if (pair != null) {
                    pair.overrideClip = value;
                }
            }
        }
    }

    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> sNames = new Dictionary<int, string>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public float playbackTime;

        /// <summary>
        /// The state last played or faded to.
        /// </summary>
        public string StateName { get; private set; }

        /// <summary>
        /// A fixed hash of the name (FNV-1a).
        /// </summary>
        public static int StringToHash(string aName)
        {
            uint hash = 2166136261;
            foreach (char c in aName) {
                hash = (hash ^ c) * 16777619;
            }
            sNames[(int)hash] = aName;
            return (int)hash;
        }

        public void Play(string aState, int aLayer = -1, float aNormalizedTime = float.NegativeInfinity) { Play(StringToHash(aState), aLayer, aNormalizedTime); }
        public void Play(int aStateHash, int aLayer = -1, float aNormalizedTime = float.NegativeInfinity) { StateName = sNames[aStateHash]; }
        public void CrossFade(string aState, float aDuration, int aLayer = -1, float aNormalizedTime = float.NegativeInfinity) { Play(aState); }
        public void CrossFade(int aStateHash, float aDuration, int aLayer = -1, float aNormalizedTime = float.NegativeInfinity) { Play(aStateHash); }
        public void SetFloat(string aName, float aValue) { }
        public void SetFloat(int aHash, float aValue) { }
        public bool IsInTransition(int aLayer) { return false; }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;

        public static void PlayClipAtPoint(AudioClip aClip, Vector3 aPosition)
        {
            Debug.Log("PlayClipAtPoint " + aClip.name);
        }
    }
}

// Stand-ins for Unity's rendering, sound, animation, camera and 2D-collider components: plain
// values, with sound printed, since nothing is drawn or heard here.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() { if (enabled && clip != null) Console.WriteLine("Sound " + clip.name); }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        /// <summary>
        /// volumeScale is ignored here, while Unity scales the clip's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (enabled && clip != null) Console.WriteLine("Sound " + clip.name);
        }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
    }

    /// <summary>A trigger "isWalk" moves the state machine to the state "Base Layer.Walk".</summary>
    public class Animator : Behaviour
    {
        int state = StringToHash("Base Layer.Idle");
        /// <summary>
        /// Uses the .NET string hash rather than Unity's own stable hash, so values match only
        /// within one run.
        /// </summary>
        public static int StringToHash(string name) { return name.GetHashCode(); }
        public void SetTrigger(string name)
        {
            // The state changes at once; in Unity a trigger only feeds the controller's
            // transitions.
            state = StringToHash("Base Layer." + (name.StartsWith("is") ? name.Substring(2) : name));
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { fullPathHash = state }; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Component
    {
        public Color startColor = Color.white;
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float value) { return new MinMaxCurve { constant = value }; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public MinMaxCurve rateOverTime
            {
                get { return system.rate; }
                set { system.rate = value; }
            }
        }

        internal MinMaxCurve rate;
        public EmissionModule emission { get { return new EmissionModule { system = this }; } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public static Camera main
        {
            get
            {
                return EngineHost.ActiveObjects.Where(o => o.tag == "MainCamera")
                    .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
            }
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, p.z);
        }
    }

    /// <summary>A circle of the given radius; overlaps are found by the frame loop.</summary>
    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Unity's Collider2D has no radius (CircleCollider2D does), and its isTrigger defaults to
        /// false.
        /// </summary>
        public float radius = 0.5f;
        public bool isTrigger = true;
    }
}

// Stand-in for the Unity engine's built-in components and assets: sprites, sounds (no audio is
// played: AudioSource keeps its state), circle colliders and 2D ray casts.
namespace UnityEngine
{
    public class Sprite : Object { }
    public class Texture : Object { }
    public class AudioClip : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// In this stub isPlaying stays true until Stop. In Unity it goes false once a non-looping
        /// clip has finished.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip oneShot) { }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Collider2D : Behaviour
    {
        internal Vector3 center => transform.position;
        /// <summary>
        /// In this stub any collider other than a circle counts as a point of zero radius.
        /// </summary>
        internal virtual float worldRadius => 0;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float worldRadius => radius * System.Math.Max(System.Math.Abs(transform.lossyScale.x), System.Math.Abs(transform.lossyScale.y));
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>The nearest enabled collider that the ray meets within distance, a start inside one included.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            Vector3 o = origin, d = ((Vector3)direction).normalized;
            RaycastHit2D hit = new RaycastHit2D();
            float best = float.MaxValue;
            foreach (Collider2D c in EngineHost.LiveColliders())
            {
                Vector3 toCenter = c.center - o;
                toCenter.z = 0;
                float along = toCenter.x * d.x + toCenter.y * d.y;
                float across2 = toCenter.x * toCenter.x + toCenter.y * toCenter.y - along * along;
                float r = c.worldRadius;
                if (across2 > r * r) continue;
                float t = System.Math.Max(0, along - (float)System.Math.Sqrt(r * r - across2));
                if (t <= distance && along + r >= 0 && t < best) { best = t; hit.collider = c; }
            }
            return hit;
        }
    }
}

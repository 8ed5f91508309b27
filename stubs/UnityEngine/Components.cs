// Stand-in for the Unity engine's built-in components and assets the scripts use: renderers, sprites,
// particles, audio (state only, no sound), animation, and 2D physics (overlap tests, impulses, triggers).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Texture2D : Object { }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    // Plays from the moment it is first asked about, for its duration.
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        double startTime = -1;
        public bool isPlaying
        {
            get
            {
                if (startTime < 0) startTime = Time.time;
                return Time.time < startTime + duration;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip shot) { }
    }

    // Nothing is animated here; Play starts the named clip at once.
    public class Animation : Behaviour
    {
        public bool Play() { return true; }
        public bool Play(string animationName) { return true; }
    }

    public class BoxCollider : Component
    {
        public bool enabled = true;
    }

    public enum ForceMode2D { Impulse }

    public abstract class Collider2D : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal abstract bool Overlaps(Vector2 point, float radius);
        internal abstract (Vector2 min, Vector2 max) Bounds();
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool Overlaps(Vector2 point, float r)
        {
            Vector3 c = transform.position;
            float dx = point.x - c.x, dy = point.y - c.y;
            return dx * dx + dy * dy <= (radius + r) * (radius + r);
        }
        internal override (Vector2 min, Vector2 max) Bounds()
        {
            Vector3 c = transform.position;
            return (new Vector2(c.x - radius, c.y - radius), new Vector2(c.x + radius, c.y + radius));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override bool Overlaps(Vector2 point, float r)
        {
            var b = Bounds();
            return point.x >= b.min.x - r && point.x <= b.max.x + r && point.y >= b.min.y - r && point.y <= b.max.y + r;
        }
        internal override (Vector2 min, Vector2 max) Bounds()
        {
            Vector3 c = transform.position;
            return (new Vector2(c.x - size.x / 2, c.y - size.y / 2), new Vector2(c.x + size.x / 2, c.y + size.y / 2));
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        internal readonly HashSet<Collider2D> touching = new HashSet<Collider2D>();

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity = velocity + force / mass;
        }
    }

    public static class Physics2D
    {
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();

        static bool Live(Collider2D c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

        // Of several colliders at the point, the one with the lowest z, as in the engine.
        public static Collider2D OverlapCircle(Vector2 point, float radius)
        {
            return colliders.Where(c => Live(c) && c.Overlaps(point, radius))
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
        }

        // Moves bodies by their velocity and sends OnTriggerEnter2D when one starts to overlap a trigger.
        internal static void Step(float dt)
        {
            foreach (var body in bodies.ToArray())
            {
                if (!body || !body.gameObject.activeInHierarchy) { if (body) body.touching.Clear(); continue; }
                if (body.velocity == Vector2.zero) continue;
                body.transform.position = body.transform.position + (Vector3)(body.velocity * dt);
                foreach (var own in body.GetComponents<Collider2D>().Where(Live))
                {
                    var box = own.Bounds();
                    foreach (var trigger in colliders.Where(c => Live(c) && c.isTrigger && c.gameObject != body.gameObject).ToArray())
                    {
                        var other = trigger.Bounds();
                        bool overlap = box.min.x <= other.max.x && box.max.x >= other.min.x && box.min.y <= other.max.y && box.max.y >= other.min.y;
                        if (!overlap) { body.touching.Remove(trigger); continue; }
                        if (body.touching.Add(trigger)) body.gameObject.SendMessage("OnTriggerEnter2D", trigger);
                        if (!body.gameObject.activeInHierarchy) break;
                    }
                }
            }
        }
    }
}

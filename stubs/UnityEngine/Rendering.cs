// Stand-in for the Unity engine (UnityEngine): renderers, cameras, sprites, textures, animators,
// audio and particles, as plain state. Nothing is drawn and no sound is played; each sound
// started prints one line.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, texture ? texture.name : ""); }
        internal static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, string name)
        {
            // The pivot is dropped and pixelsPerUnit stays 100, so the sprite's bounds are always
            // centred on the object. Unity offsets them by the pivot.
            return new Sprite { texture = texture, rect = rect, name = name };
        }
    }

    public class Material : Object { public Color color { get; set; } = Color.white; }
    /// <summary>A clip; a placeholder is 30 s of silence.</summary>
    public class AudioClip : Object { public float length { get; set; } = 30f; }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>World bounds: the sprite's size (a placeholder is one unit) scaled, around the object.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public override Bounds bounds
        {
            get { return new Bounds(transform.position, sprite ? Vector3.Scale(sprite.bounds.size, transform.lossyScale) : Vector3.zero); }
        }
    }

    public sealed class TrailRenderer : Renderer { }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public enum RenderMode { ScreenSpaceCamera }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var c = transform.position;
            // This assumes an orthographic camera that is not rotated. Unity's conversion uses the
            // camera's full view and projection.
            return new Vector3((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2f * orthographicSize, c.z + v.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
    }

    /// <summary>Takes the parameters and triggers it is given; there are no clips to play.</summary>
    public sealed class Animator : Behaviour
    {
        public void SetBool(string name, bool value) { }
        public void SetFloat(string name, float value) { }
        public void SetTrigger(string name) { }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        float playingUntil = -1f;
        /// <summary>A clip plays in real time until, without loop, its length has passed.</summary>
        public bool isPlaying { get { return playingUntil >= 0f && (loop || Time.unscaledTime < playingUntil); } }
        public void Play()
        {
            playingUntil = clip ? Time.unscaledTime + clip.length : -1f;
            if (clip) Debug.Log("[Audio] play " + clip.name + (loop ? ", looping" : ""));
        }
        /// <summary>
        /// The clip is only logged, and isPlaying stays as it was. In Unity, isPlaying is true
        /// while a one-shot clip plays.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { Debug.Log("[Audio] play once " + clip.name); }
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}

// Stand-in for Unity's built-in components and assets that the game's scripts use (Camera,
// Canvas, audio, sprites, particles, Halo, Font). Not Unity: they keep their settings and state,
// nothing is drawn or heard.
namespace UnityEngine {
    public class Camera : Behaviour {
        public float orthographicSize = 5f;

        /// <summary>The first live active camera tagged "MainCamera".</summary>
        public static Camera main {
            get {
                foreach (GameObject go in Engine.LiveObjects()) {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera && camera.enabled && go.activeInHierarchy && go.CompareTag("MainCamera")) return camera;
                }
                return null;
            }
        }

        float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        /// <summary>
        /// Always an orthographic mapping with no rotation; a Unity camera is perspective unless
        /// set otherwise.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p) {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    public class Canvas : Behaviour {
        public Camera worldCamera;
    }

    public class AudioListener : Behaviour { }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioClip : Object {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, playOnAwake = true;
        public AudioRolloffMode rolloffMode;
        public float minDistance = 1f, maxDistance = 500f, spatialBlend, dopplerLevel = 1f, spread;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        bool playing;

        /// <summary>
        /// Stays true until Stop; in Unity it turns false when a non-looping clip ends.
        /// </summary>
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public class Renderer : Component {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }

    public class Sprite : Object {
        public Sprite(string name) { this.name = name; }
    }

    /// <summary>Plays for one second of game time from Play.</summary>
    public class ParticleSystem : Component {
        float startedAt = float.NegativeInfinity;
        public bool isPlaying { get { return Time.time - startedAt < 1f; } }
        public void Play() { startedAt = Time.time; }
    }

    public class Halo : Behaviour { }

    public class Font : Object { }
}

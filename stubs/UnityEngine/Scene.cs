// A plain stand-in of the Unity engine, written from this project's calls: cameras, box colliders
// and rays that run straight ahead along z, animations, renderers, sprites, colours and vectors.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine {
    public sealed class Camera : Component {
        /// <summary>
        /// The first active camera tagged MainCamera.
        /// </summary>
        public static Camera main {
            get { return GameObject.all.Where(o => o.activeSelf && o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        // One screen unit is one world unit, measured from the camera.
        public Ray ScreenPointToRay(Vector3 position) {
            return new Ray(transform.position + new Vector3(position.x, position.y, 0));
        }

        public Vector3 WorldToScreenPoint(Vector3 position) {
            return position - transform.position;
        }
    }

    /// <summary>
    /// A ray from the origin straight ahead, along z.
    /// </summary>
    public struct Ray {
        public Vector3 origin;

        public Ray(Vector3 origin) {
            this.origin = origin;
        }
    }

    public struct RaycastHit {
        public Transform transform;
    }

    public sealed class BoxCollider : Component {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public static class Physics {
        /// <summary>
        /// Finds the nearest active box collider that the ray meets within the distance.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity) {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            foreach (GameObject gameObject in GameObject.all.Where(o => o.activeSelf)) {
                BoxCollider box = gameObject.GetComponent<BoxCollider>();
                if (box == null) continue;
                Vector3 offset = gameObject.transform.position - ray.origin;
                float distance = offset.z - box.size.z / 2;
                // The box is taken at its size alone, without the collider's center or the
                // object's scale and rotation that Unity applies.
                if (Math.Abs(offset.x) <= box.size.x / 2 && Math.Abs(offset.y) <= box.size.y / 2 && distance >= 0 && distance <= nearest) {
                    nearest = distance;
                    hitInfo.transform = gameObject.transform;
                }
            }
            return hitInfo.transform != null;
        }
    }

    public sealed class Animation : Component {
        private string playing;

        public void CrossFade(string animation) {
            if (animation != playing) {
                playing = animation;
                Host.Print(name + " animation " + animation);
            }
        }

        /// <summary>
        /// Stays true until another animation is faded in, while Unity's IsPlaying turns false once
        /// a non-looping clip ends.
        /// </summary>
        public bool IsPlaying(string animation) {
            return playing == animation;
        }
    }

    public sealed class AnimationClip : Object {
        /// <summary>
        /// Settable here but read-only in Unity.
        /// </summary>
        public float length { get; set; }
    }

    public class Renderer : Component {
        private Material own;

        public Material material {
            get { return own ?? (own = new Material { owner = this }); }
        }
    }

    public sealed class Material : Object {
        internal Renderer owner;
        private Color shown = Color.white;

        public Color color {
            get { return shown; }
            set {
                if (!value.Equals(shown)) {
                    shown = value;
                    Host.Print(owner.name + " colour " + value);
                }
            }
        }
    }

    public sealed class SpriteRenderer : Renderer {
        private Sprite shown;

        public Sprite sprite {
            get { return shown; }
            set {
                if (value != shown) {
                    shown = value;
                    // Setting null throws here on value.name, while Unity accepts null.
                    Host.Print(name + " sprite " + value.name);
                }
            }
        }
    }

    public sealed class Sprite : Object {
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0, 1); } }
        public static Color green { get { return new Color(0, 1, 0, 1); } }

        public override string ToString() {
            // Prints plain numbers such as RGBA(1, 0, 0, 1), while Unity formats each with three
            // decimals.
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0}, {1}, {2}, {3})", r, g, b, a);
        }
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public static class Mathf {
        public static float Max(float a, float b) {
            return Math.Max(a, b);
        }

        public static float Abs(float f) {
            return Math.Abs(f);
        }
    }
}

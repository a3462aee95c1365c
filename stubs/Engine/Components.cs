// Stand-in for the Unity engine (not the engine): renderers, colliders, animator, audio and camera
// keep plain state that the host's text screen shows; nothing is drawn and nothing is heard.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material ownMaterial;

        /// <summary>Each renderer gets its own material on first use, as in the engine.</summary>
        public Material material
        {
            get { return ownMaterial ?? (ownMaterial = new Material()); }
            set { ownMaterial = value; }
        }

        internal override Component Copy()
        {
            var copy = (Renderer)base.Copy();
            if (ownMaterial != null)
                copy.ownMaterial = new Material { mainTexture = ownMaterial.mainTexture, color = ownMaterial.color };
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Collider : Component
    {
    }

    /// <summary>A unit box at its object's position and scale.</summary>
    public class BoxCollider : Collider
    {
    }

    /// <summary>A sphere of radius 0.5 at its object's position and scale.</summary>
    public class SphereCollider : Collider
    {
    }

    public class Collider2D : Behaviour
    {
    }

    /// <summary>A unit square at its object's position.</summary>
    public class BoxCollider2D : Collider2D
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>Finds the 2D box collider under the ray's origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            foreach (GameObject go in Host.objects.ToArray())
            {
                var box = go.GetComponent<BoxCollider2D>();
                Vector3 p = go.transform.position;
                if (box != null && box.enabled && go.activeInHierarchy
                    && Math.Abs(origin.x - p.x) <= 0.5f && Math.Abs(origin.y - p.y) <= 0.5f)
                    return new RaycastHit2D { collider = box };
            }
            return new RaycastHit2D();
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public string lastTrigger { get; private set; }

        public void SetTrigger(string name) { lastTrigger = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>Clips are blank, so a played clip keeps playing until stopped.</summary>
        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("[Audio] " + name + " plays " + clip + " pitch " + pitch);
        }

        public void Stop()
        {
            isPlaying = false;
            Console.WriteLine("[Audio] " + name + " stops " + clip);
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Console.WriteLine("[Audio] " + name + " plays once " + clip + " volume " + volumeScale);
        }
    }

    /// <summary>An orthographic camera on a fixed screen.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.objects)
                {
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled && go.CompareTag("MainCamera") && go.activeInHierarchy)
                        return cam;
                }
                return null;
            }
        }

        float UnitsPerPixel { get { return orthographicSize / (Screen.height / 2f); } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Quaternion q = transform.rotation;
            float u = UnitsPerPixel;
            Vector3 origin = transform.position
                + q * new Vector3(1, 0, 0) * ((position.x - Screen.width / 2f) * u)
                + q * new Vector3(0, 1, 0) * ((position.y - Screen.height / 2f) * u);
            return new Ray(origin, q * new Vector3(0, 0, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Quaternion q = transform.rotation;
            Vector3 d = position - transform.position;
            float u = UnitsPerPixel;
            return new Vector3(
                Screen.width / 2f + Vector3.Dot(d, q * new Vector3(1, 0, 0)) / u,
                Screen.height / 2f + Vector3.Dot(d, q * new Vector3(0, 1, 0)) / u,
                Vector3.Dot(d, q * new Vector3(0, 0, 1)));
        }
    }
}

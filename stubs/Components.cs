// Stand-in for Unity's components and assets (renderers, materials, lights, sound, camera,
// colliders and raycasts): not Unity. Nothing is drawn and nothing is heard; each keeps the state
// that the scripts set so that a host can show it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        [System.NonSerialized] readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            foreach (var pair in source.colors) colors[pair.Key] = pair.Value;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string propertyName, Color value)
        {
            colors[propertyName] = value;
        }

        public Color GetColor(string propertyName)
        {
            Color c;
            return colors.TryGetValue(propertyName, out c) ? c : Color.white;
        }
    }

    public class Mesh : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Renderer : Component
    {
        bool m_enabled = true;
        Material m_material;
        [System.NonSerialized] bool ownMaterial;

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_material; }
            set
            {
                m_material = value;
                ownMaterial = false;
            }
        }

        /// <summary>As in Unity, reading it gives this renderer its own copy of the material.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial && m_material != null)
                {
                    m_material = new Material(m_material);
                    ownMaterial = true;
                }
                return m_material;
            }
            set { sharedMaterial = value; }
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Collider : Component
    {
        bool m_enabled = true;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public Color color = Color.white;
    }

    public class Canvas : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        /// <summary>What it played, oldest first.</summary>
        [System.NonSerialized] public List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            played.Add(clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
        }
    }

    /// <summary>
    /// A plain top-down projection: a world point's x and z map linearly around the camera's x and z,
    /// and a screen point's ray comes straight down from high above.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public Color backgroundColor;
        static Camera m_main;

        public static Camera main
        {
            get
            {
                // Takes the first live Camera in creation order, whatever its tag, unlike Unity,
                // which returns the first enabled camera tagged MainCamera.
                if (m_main == null || !m_main.live)
                {
                    m_main = null;
                    foreach (var go in Engine.objects)
                    {
                        var c = go.GetComponent<Camera>();
                        if (c != null && c.live) m_main = c;
                        if (m_main != null) break;
                    }
                }
                return m_main;
            }
        }

        float pixelsPerUnit
        {
            // Unlike Unity, where the field of view is a perspective angle, it is only a zoom
            // here: 60 gives 40 screen pixels per world unit, the camera's rotation is ignored and
            // its height only sets the returned depth.
            get { return 2400f / fieldOfView; }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            Resolution r = Screen.currentResolution;
            return new Vector3(r.width / 2f + (position.x - p.x) * pixelsPerUnit, r.height / 2f + (position.z - p.z) * pixelsPerUnit, p.y - position.y);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = transform.position;
            Resolution r = Screen.currentResolution;
            float x = p.x + (position.x - r.width / 2f) / pixelsPerUnit;
            float z = p.z + (position.y - r.height / 2f) / pixelsPerUnit;
            return new Ray(new Vector3(x, 1000, z), new Vector3(0, -1, 0));
        }
    }

    /// <summary>Rays against the boxes of enabled colliders on active objects.</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            // ~0 takes every layer, including layer 2, which Unity's default mask,
            // DefaultRaycastLayers, leaves out.
            return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, ~0);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, ~0);
        }

        static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (var go in Engine.objects)
            {
                if (go.destroyed || !go.inScene || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                var c = go.GetComponent<Collider>();
                if (c == null || !c.enabled) continue;
                float t;
                if (HitBox(origin, direction, go.transform.position + c.center, c.size * 0.5f, out t) && t <= best)
                {
                    best = t;
                    found = true;
                    hitInfo = new RaycastHit { point = origin + direction * t, collider = c };
                }
            }
            return found;
        }

        static bool HitBox(Vector3 o, Vector3 d, Vector3 center, Vector3 half, out float hit)
        {
            // Starting near at 0 makes a ray whose origin lies inside a box hit it at distance 0,
            // unlike Unity, whose raycasts skip colliders that contain the origin.
            float near = 0, far = float.MaxValue;
            bool hits = Slab(o.x, d.x, center.x, half.x, ref near, ref far)
                && Slab(o.y, d.y, center.y, half.y, ref near, ref far)
                && Slab(o.z, d.z, center.z, half.z, ref near, ref far);
            hit = near;
            return hits;
        }

        // Narrows the ray's span [near, far] to where it lies between the box's faces on one axis.
        static bool Slab(float o, float d, float centre, float half, ref float near, ref float far)
        {
            float min = centre - half, max = centre + half;
            if (Mathf.Abs(d) < 1e-6f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
            if (t1 > near) near = t1;
            if (t2 < far) far = t2;
            return near <= far;
        }
    }
}

// Stand-in for the Unity engine's rendering, camera, physics, LOD and animator components: no
// drawing, but real box geometry for rays and overlaps and timed animator states, written from
// the game's calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material
    {
        public string name;

        public Material(string name) { this.name = name; }
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class RectTransform : Component
    {
        /// <summary>
        /// A fixed 100 by 30 that sizeDelta never changes, unlike Unity, where the rect follows the
        /// size and anchors; this RectTransform is also not a Transform, as Unity's is.
        /// </summary>
        public Rect rect = new Rect(100, 30);
        public Vector2 sizeDelta;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider.transform; } }
        public float distance { get; internal set; }
    }

    public class Collider : Component { }

    /// <summary>An axis-aligned box of the given size around the object's position.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The transform's rotation and scale are ignored, whereas Unity's box turns and scales
        /// with its transform.
        /// </summary>
        internal Vector3 Min { get { return transform.position + center - size / 2; } }
        internal Vector3 Max { get { return transform.position + center + size / 2; } }

        internal float DistanceTo(Vector3 p)
        {
            Vector3 min = Min, max = Max;
            float dx = Math.Max(Math.Max(min.x - p.x, 0), p.x - max.x);
            float dy = Math.Max(Math.Max(min.y - p.y, 0), p.y - max.y);
            float dz = Math.Max(Math.Max(min.z - p.z, 0), p.z - max.z);
            return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }
    }

    public static class Physics
    {
        private static IEnumerable<BoxCollider> Boxes()
        {
            return Engine.ActiveObjects().SelectMany(g => g.components.OfType<BoxCollider>());
        }

        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            float best = float.MaxValue;
            foreach (BoxCollider box in Boxes())
            {
                float near = 0, far = float.MaxValue;
                Vector3 min = box.Min, max = box.Max;
                float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
                float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Math.Abs(d[i]) < 1e-9f)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i]) near = float.MaxValue;
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                // A ray that starts inside a box hits it at distance 0 here, unlike Unity, whose
                // raycasts do not detect colliders around their origin.
                if (near <= far && near < best)
                {
                    best = near;
                    hit = new RaycastHit { collider = box, distance = near };
                }
            }
            return hit.collider != null;
        }

        /// <summary>Boxes on the mask's layers that come within the radius of the segment.</summary>
        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask)
        {
            return Boxes().Where(b => (layerMask & (1 << b.gameObject.layer)) != 0 && SegmentDistance(b, point0, point1) <= radius).ToArray<Collider>();
        }

        // The distance from a box to a point of the segment is convex along it: a ternary search
        // finds the nearest.
        private static float SegmentDistance(BoxCollider box, Vector3 a, Vector3 b)
        {
            float lo = 0, hi = 1;
            for (int i = 0; i < 60; i++)
            {
                float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
                if (box.DistanceTo(a + (b - a) * m1) <= box.DistanceTo(a + (b - a) * m2)) hi = m2;
                else lo = m1;
            }
            return box.DistanceTo(a + (b - a) * lo);
        }
    }

    /// <summary>An orthographic camera looking along its transform's forward.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float unitsPerPixel = orthographicSize * 2 / pixelHeight;
            Vector3 origin = transform.position
                + transform.right * ((position.x - pixelWidth / 2f) * unitsPerPixel)
                + transform.up * ((position.y - pixelHeight / 2f) * unitsPerPixel);
            return new Ray(origin, transform.forward);
        }
    }

    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public Renderer[] renderers;

        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
            this.renderers = renderers;
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class LODGroup : Component
    {
        public LOD[] lods = new LOD[0];
        public int forcedLevel = -1;

        public int lodCount { get { return lods.Length; } }

        public LOD[] GetLODs()
        {
            if (destroyed) throw new MissingReferenceException("The LODGroup has been destroyed but you are still trying to access it.");
            return (LOD[])lods.Clone();
        }

        public void SetLODs(LOD[] newLods) { lods = (LOD[])newLods.Clone(); }

        public void ForceLOD(int index) { forcedLevel = index; }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;

        /// <summary>
        /// Compares the short name only; Unity also accepts the full path with the layer name, such
        /// as "Base Layer.Jump".
        /// </summary>
        public bool IsName(string name) { return stateName == name; }
    }

    /// <summary>Plays named states for their length; when one runs out its behaviours get OnStateExit.</summary>
    public class Animator : Behaviour
    {
        public class State
        {
            public string name;
            public float length;
            public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        }

        public List<State> states = new List<State>();
        private State current;
        private float stateTime;

        /// <summary>Host-only: adds a state with its length and behaviours, as the controller asset does.</summary>
        public void AddState(string name, float length, params StateMachineBehaviour[] behaviours)
        {
            states.Add(new State { name = name, length = length, behaviours = behaviours.ToList() });
        }

        public void Play(string stateName)
        {
            current = states.FirstOrDefault(s => s.name == stateName);
            stateTime = 0;
        }

        /// <summary>
        /// layerIndex is ignored: this stub plays one state at a time on a single layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { stateName = current?.name }; }

        internal void Advance(float deltaTime)
        {
            if (current == null) return;
            stateTime += deltaTime;
            if (stateTime < current.length) return;
            State ended = current;
            current = null;
            foreach (StateMachineBehaviour b in ended.behaviours) b.OnStateExit(this, new AnimatorStateInfo { stateName = ended.name }, 0);
        }
    }
}

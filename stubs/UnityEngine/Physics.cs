// Stand-in for the Unity engine: box colliders and raycasts, layers, a straight-line NavMesh, and animations.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Collision
    {
        public Collider collider;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, layerMask);
        }

        /// <summary>Hits the nearest enabled BoxCollider of an active object on a masked layer (boxes are axis-aligned).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (GameObject go in Host.s_Objects.ToArray())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                    continue;
                foreach (Component c in go.m_Components)
                {
                    BoxCollider box = c as BoxCollider;
                    if (box == null || !box.enabled || box.m_Destroyed)
                        continue;
                    Vector3 centre = go.transform.TransformPoint(box.center);
                    Vector3 s = Vector3.Scale(box.size, go.transform.lossyScale);
                    Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
                    float t;
                    if (Slab(ray, centre - half, centre + half, out t) && t <= maxDistance && t < best)
                    {
                        best = t;
                        hitInfo = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = box };
                    }
                }
            }
            return best != float.MaxValue;
        }

        static bool Slab(Ray ray, Vector3 min, Vector3 max, out float t)
        {
            // Because near starts at zero, a ray whose origin lies inside a box hits it at
            // distance zero in this stub, unlike Unity, where a raycast does not detect colliders
            // that contain its origin.
            float near = 0, far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                        return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far)
                    return false;
            }
            t = near;
            return true;
        }
    }

    public struct LayerMask
    {
        /// <summary>The project's layer names come from the settings file layers.txt ("index=name" lines) in the Resources folder.</summary>
        public static int NameToLayer(string layerName)
        {
            string file = Path.Combine(Host.ResourcesPath, "layers.txt");
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] kv = line.Split('=');
                    if (kv.Length == 2 && kv[1].Trim() == layerName)
                        return int.Parse(kv[0]);
                }
            return -1;
        }
    }

    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; }

        public NavMeshPath() { corners = new Vector3[0]; }

        public void ClearCorners() { corners = new Vector3[0]; }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    /// <summary>Plain stand-in: every path is the straight line from start to end, and every point samples.</summary>
    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            return true;
        }

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }

        public static int GetNavMeshLayerFromName(string layerName) { return layerName == "Default" ? 0 : -1; }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class AnimationState
    {
        public float speed = 1f;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        public AnimationClip clip;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!m_States.TryGetValue(name, out state) && clip != null && clip.name == name)
                    m_States[name] = state = new AnimationState();
                return state;
            }
        }
    }

    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    /// <summary>Plays named states; a state's events are sent by name to this object once its time passes them.</summary>
    public class Animator : Behaviour
    {
        [Serializable]
        public class State
        {
            public string name;
            public float length;
            public AnimationEvent[] events = new AnimationEvent[0];
        }

        public State[] states = new State[0];
        State m_Current;
        float m_Time;
        bool m_Fresh;

        public void Play(string stateName)
        {
            m_Current = Array.Find(states, s => s.name == stateName);
            m_Time = 0;
            m_Fresh = true;
        }

        public void CrossFade(string stateName, float transitionDuration)
        {
            // The transition duration is ignored and the state starts at once in this stub, unlike
            // Unity, which blends into the new state over that duration.
            Play(stateName);
        }

        internal void Advance(float deltaTime)
        {
            if (m_Current == null)
                return;
            State state = m_Current;
            float from = m_Time;
            bool fresh = m_Fresh;
            m_Time += deltaTime;
            m_Fresh = false;
            foreach (AnimationEvent e in state.events)
                if ((e.time > from || (fresh && e.time == 0)) && e.time <= m_Time && m_Current == state)
                    gameObject.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
        }
    }
}

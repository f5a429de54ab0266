// Stand-in for UnityEngine's rendering parts (no Unity here, nothing is drawn): renderers,
// materials, sprites, cameras, canvases and the screen as data; missing art is a blank
// placeholder object. Camera.main and an orthographic ScreenToWorldPoint are computed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Behaviour
    {
        [SerializeField]
        private Material m_Material;

        public Material material
        {
            get => m_Material != null ? m_Material : (m_Material = new Material());
            set => m_Material = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();

        public void SetFloat(int nameID, float value) => m_Floats[nameID] = value;
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        /// <summary>
        /// The same name always gives the same id.
        /// </summary>
        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out int id))
                s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class Animator : Behaviour
    {
    }

    public sealed class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0, 0, 1, 1);
        public Color backgroundColor = Color.black;

        /// <summary>
        /// The enabled camera of an active object tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                        return camera;
                }
                return null;
            }
        }

        /// <summary>
        /// Width over height of the camera's viewport on the screen.
        /// </summary>
        public float aspect => Screen.width * rect.width / (Screen.height * rect.height);

        /// <summary>
        /// Orthographic: the viewport spans the camera position +- orthographicSize * aspect
        /// across and +- orthographicSize up; z is the distance along the camera's forward.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float x = ((position.x - Screen.width * rect.x) / (Screen.width * rect.width) * 2f - 1f) * orthographicSize * aspect;
            float y = ((position.y - Screen.height * rect.y) / (Screen.height * rect.height) * 2f - 1f) * orthographicSize;
            return transform.position + transform.rotation * new Vector3(x, y, position.z);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public float scaleFactor = 1f;
        public float referencePixelsPerUnit = 100f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public enum ParticleSystemSimulationSpace { Local, World, Custom }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
        }

        /// <summary>
        /// Reads and writes the values kept on its ParticleSystem.
        /// </summary>
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
            public int maxParticles { get => m_System.m_MaxParticles; set => m_System.m_MaxParticles = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => m_System.m_SimulationSpace; set => m_System.m_SimulationSpace = value; }
            public Transform customSimulationSpace { get => m_System.m_CustomSimulationSpace; set => m_System.m_CustomSimulationSpace = value; }
        }

        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private int m_MaxParticles = 1000;
        [SerializeField] private ParticleSystemSimulationSpace m_SimulationSpace;
        [SerializeField] private Transform m_CustomSimulationSpace;

        [NonSerialized]
        private Particle[] m_Particles;

        public MainModule main => new MainModule(this);

        [field: NonSerialized]
        public bool isPlaying { get; private set; }

        public int particleCount => m_Particles == null ? 0 : m_Particles.Length;

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
                system.isPlaying = true;
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
                system.isPlaying = false;
        }

        /// <summary>
        /// Copies the kept particles into the buffer, as many as fit; returns how many.
        /// </summary>
        public int GetParticles(Particle[] particles)
        {
            int count = Math.Min(particleCount, particles.Length);
            if (count > 0)
                Array.Copy(m_Particles, particles, count);
            return count;
        }

        /// <summary>
        /// Keeps the first size particles (at most maxParticles).
        /// </summary>
        public void SetParticles(Particle[] particles, int size)
        {
            m_Particles = new Particle[Math.Max(0, Math.Min(Math.Min(size, particles.Length), m_MaxParticles))];
            Array.Copy(particles, m_Particles, m_Particles.Length);
        }

        private ParticleSystem[] Systems(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }
}

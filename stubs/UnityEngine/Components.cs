// Stand-in for UnityEngine's built-in components and assets (Unity is the host and is not rebuilt here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled)
                        return cam;
                }
                return null;
            }
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        public Vector2 mainTextureOffset;

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            mainTextureOffset = source.mainTextureOffset;
            vectors = new Dictionary<string, Vector4>(source.vectors);
        }

        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out var v) ? v : new Vector4(0, 0, 0, 0);
        /// <summary>
        /// SetColor stores nothing in this stub; Unity keeps the color on the material.
        /// </summary>
        public void SetColor(string name, Color value) { }
    }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        [NonSerialized] bool instanced;
        public bool receiveShadows = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;

        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    m_Materials = Array.ConvertAll(m_Materials, m => new Material(m));
                    instanced = true;
                }
                return m_Materials;
            }
            set { m_Materials = value; instanced = true; }
        }

        public Material material
        {
            get => materials.Length > 0 ? materials[0] : null;
            set => materials = new[] { value };
        }

        public Material sharedMaterial => m_Materials.Length > 0 ? m_Materials[0] : null;
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public Color startColor { get => system.m_StartColor; set => system.m_StartColor = value; }
        }

        public struct EmissionModule { }

        Color m_StartColor = Color.white;
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule();

        /// <summary>
        /// Both do nothing here; Unity plays the system or emits that many particles.
        /// </summary>
        public void Play() { }
        public void Emit(int count) { }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;

        /// <summary>
        /// Ignored here; Unity sets the named animator parameter.
        /// </summary>
        public void SetInteger(string name, int value) { }
    }

    public class AudioClip : Object { }

    public class AnimationClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float pitch = 1;
        [field: NonSerialized] public bool isPlaying { get; private set; }

        /// <summary>
        /// Here isPlaying stays true until Pause or Stop, while Unity also clears it when a
        /// non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void PlayDelayed(float delay) => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
    }

    public class Sprite : Object { }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class WheelCollider : Collider
    {
        public float motorTorque;

        /// <summary>
        /// Returns the collider's own transform pose; Unity returns the simulated wheel pose.
        /// </summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation;
        }
    }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}

// Stand-in for the Unity engine (UnityEngine): meshes, materials, renderers, particles, text,
// the camera and sound. Nothing is drawn or heard: these keep what the scripts set, and a sound
// played is printed.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Mesh : Object
    {
    }

    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class TrailRenderer : Component
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    /// <summary>
    /// Plays for its duration, in scaled time, from each time its object is enabled.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        private float startTime;

        public bool isPlaying => gameObject.activeInHierarchy && Time.time - startTime < duration;

        private void OnEnable()
        {
            startTime = Time.time;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);

        /// <summary>
        /// The point's place in the view, 0 to 1 across and up, and its depth in front of the camera.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = local.z * MathF.Tan(fieldOfView * MathF.PI / 360f);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3(0.5f + local.x / halfWidth / 2, 0.5f + local.y / halfHeight / 2, local.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("Sound: " + clip?.name);
        }
    }
}

// Stand-in for the Unity engine's built-in components (Camera, colliders, Rigidbody, WheelCollider, audio) and
// Physics.Raycast: plain data holders, no rendering/physics/audio engine. Boxes are transform.position ± size/2.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool isOrthoGraphic;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public float orthographicSize = 5f;

        // The first active camera in the scene.
        public static Camera main { get { return Engine.Active<Camera>().Find(c => c.enabled); } }

        // Screen maps to world one to one.
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(new Vector3(position.x, position.y, 0f), Vector3.forward); }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position - transform.position + new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 size = Vector3.one;
    }

    public class BoxCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 centerOfMass;
    }

    public struct WheelHit
    {
        public Collider collider;
    }

    // Keeps the torques the scripts set; rpm and ground contact are set by the host.
    public class WheelCollider : Collider
    {
        public float motorTorque, brakeTorque, steerAngle, radius = 0.5f, rpm;
        public bool isGrounded;

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit { collider = isGrounded ? this : null };
            return isGrounded;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }

    public static class Physics
    {
        // The active collider whose box contains the ray's origin in x/y, nearest in z.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            float best = float.MaxValue;
            foreach (Collider c in Engine.Active<Collider>())
            {
                Vector3 p = c.transform.position;
                if (!c.enabled || Math.Abs(ray.origin.x - p.x) * 2f > c.size.x || Math.Abs(ray.origin.y - p.y) * 2f > c.size.y) continue;
                float d = Math.Abs(p.z - ray.origin.z);
                if (d < best) { best = d; hitInfo.collider = c; }
            }
            return hitInfo.collider != null;
        }
    }
}

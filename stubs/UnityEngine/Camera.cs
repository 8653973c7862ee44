// Stand-in for the engine's camera and screen (UnityEngine.Camera, Screen): one plain perspective projection onto a fixed 1920x1080 screen.
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public class Camera : Behaviour
    {
        [SerializeField] private float _fieldOfView = 60f;
        [SerializeField] private float _nearClipPlane = 0.3f;

        public float fieldOfView { get => _fieldOfView; set => _fieldOfView = value; }
        public float nearClipPlane { get => _nearClipPlane; set => _nearClipPlane = value; }

        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        // Half the screen height in pixels corresponds to tan(fov/2) at distance 1 in front of the camera.
        private float PixelsPerUnit => (Screen.height * 0.5f) / Mathf.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Ray ScreenPointToRay(Vector3 screenPoint)
        {
            float k = PixelsPerUnit;
            Vector3 local = new Vector3((screenPoint.x - Screen.width * 0.5f) / k, (screenPoint.y - Screen.height * 0.5f) / k, 1f);
            Quaternion rot = transform.rotation;
            Vector3 dir = rot * local;
            Vector3 origin = transform.position + dir * _nearClipPlane;
            return new Ray(origin, dir.normalized);
        }

        // x, y in pixels from the bottom left; z is the distance along the camera's forward axis.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Quaternion rot = transform.rotation;
            Vector3 d = position - transform.position;
            float x = Vector3.Dot(d, rot * Vector3.right);
            float y = Vector3.Dot(d, rot * Vector3.up);
            float z = Vector3.Dot(d, rot * Vector3.forward);
            float k = PixelsPerUnit;
            if (Mathf.Abs(z) < 1e-6f) z = 1e-6f;
            return new Vector3(Screen.width * 0.5f + x / z * k, Screen.height * 0.5f + y / z * k, z);
        }
    }
}

// Stand-in for the Unity engine: Camera, the projection between screen pixels and the world. The
// camera looks along its transform's +z with its transform's up; pixels count from the bottom left.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;

        public float aspect => (float)Screen.width / Screen.height;

        // The camera is the first active, enabled scene camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in World.SceneObjects())
                {
                    if (go.CompareTag("MainCamera"))
                    {
                        Camera camera = go.GetComponent<Camera>();
                        if (camera != null && camera.enabled)
                        {
                            return camera;
                        }
                    }
                }
                return null;
            }
        }

        // Half the view's height at the distance 1 (perspective) or at any distance (orthographic).
        private float HalfHeight(float depth)
        {
            return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f) * depth;
        }

        // z is the distance along forward from the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float halfHeight = HalfHeight(position.z);
            float sx = (position.x / Screen.width - 0.5f) * 2f * halfHeight * aspect;
            float sy = (position.y / Screen.height - 0.5f) * 2f * halfHeight;
            return t.position + t.right * sx + t.up * sy + t.forward * position.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 d = position - t.position;
            float depth = Vector3.Dot(d, t.forward);
            float halfHeight = HalfHeight(depth);
            float sx = Vector3.Dot(d, t.right) / (2f * halfHeight * aspect) + 0.5f;
            float sy = Vector3.Dot(d, t.up) / (2f * halfHeight) + 0.5f;
            return new Vector3(sx * Screen.width, sy * Screen.height, depth);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
            }
            return new Ray(transform.position, ScreenToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position);
        }
    }
}

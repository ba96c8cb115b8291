// Stand-in for UnityEngine's Camera (engine; not the real library). Maps screen points to the world; draws nothing.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        // The enabled camera on an active object tagged "MainCamera"; failing that, the first enabled one.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (!c.isActiveAndEnabled) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        // x and y in pixels from the bottom left, z the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfH = orthographic ? orthographicSize : position.z * MathF.Tan(fieldOfView * MathF.PI / 360f);
            float x = (position.x / pixelWidth - 0.5f) * 2f * halfH * aspect;
            float y = (position.y / pixelHeight - 0.5f) * 2f * halfH;
            return transform.position + transform.rotation * new Vector3(x, y, position.z);
        }
    }
}

// Stand-in for UnityEngine.Camera (Unity engine): an orthographic camera (5 units half-height) over a 1080 x 1920 screen.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, main takes the first enabled camera whatever its tag, and the conversions
    /// ignore rotation and keep z as given rather than as a depth.
    /// </summary>
    public class Camera : Behaviour
    {
        private const float OrthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        private float PixelsPerUnit
        {
            get { return Screen.height / (2f * OrthographicSize); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x - Screen.width / 2f) / PixelsPerUnit,
                eye.y + (position.y - Screen.height / 2f) / PixelsPerUnit, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) * PixelsPerUnit + Screen.width / 2f,
                (position.y - eye.y) * PixelsPerUnit + Screen.height / 2f, position.z);
        }
    }
}

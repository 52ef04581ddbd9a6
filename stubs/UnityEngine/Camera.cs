// Stand-in for Unity's engine: Camera (main camera by tag, a simple perspective projection over the Screen size).
namespace UnityEngine
{
    /// <summary>
    /// Field of view and near plane are fixed at 60 and 0.3, and Render draws nothing, unlike
    /// Unity's settable camera.
    /// </summary>
    public class Camera : Behaviour
    {
        const float fieldOfView = 60f, nearClipPlane = 0.3f;
        public RenderTexture targetTexture;
        public void Render() { }

        public static Camera main
        {
            get
            {
                foreach (var g in EngineLoop.objects)
                    if (g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        float Tan => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        float Aspect => (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 position)
        {
            var dir = transform.rotation * new Vector3((position.x / Screen.width * 2f - 1f) * Tan * Aspect, (position.y / Screen.height * 2f - 1f) * Tan, 1f);
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((l.x / (l.z * Tan * Aspect) + 1f) * 0.5f * Screen.width, (l.y / (l.z * Tan) + 1f) * 0.5f * Screen.height, l.z);
        }
    }
}

// Stand-in for the game engine's rendering side (UnityEngine.Camera, Renderer, Material, LineRenderer,
// Texture2D, Sprite, Shader, RenderSettings, Gizmos, GUI, Video, PostProcessing): nothing is drawn,
// the values the scripts set are kept and read back; GUI.Box texts go to Engine.guiBoxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            get
            {
                foreach (var go in Engine.objects)
                {
                    if (go.activeInHierarchy && go.tag == "MainCamera")
                    {
                        var cam = go.GetComponents<Camera>().FirstOrDefault(c => c.enabled);
                        if (cam != null) return cam;
                    }
                }
                return null;
            }
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            // The ray starts at the camera's position, while Unity starts it on the near clip
            // plane.
            var tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            var aspect = (float)Screen.width / Screen.height;
            var local = new Vector3((position.x - 0.5f) * 2 * tan * aspect, (position.y - 0.5f) * 2 * tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, 0));
        }
    }

    public class Material : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        /// <summary>
        /// Exactly two points exist in this stub, so an index other than 0 or 1 throws, while Unity
        /// lets positionCount set how many there are.
        /// </summary>
        readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public static class Shader
    {
        internal static Dictionary<string, Vector4> globals = new Dictionary<string, Vector4>();

        public static void SetGlobalVector(string name, Vector4 value) { globals[name] = value; }

        public static Vector4 GetGlobalVector(string name)
        {
            Vector4 v;
            return globals.TryGetValue(name, out v) ? v : default(Vector4);
        }
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public static class GUI
    {
        public static void Box(Rect position, string text) { Engine.guiBoxes.Add(text); }
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : MonoBehaviour
    {
    }
}

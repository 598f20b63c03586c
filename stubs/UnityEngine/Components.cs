// Stand-in for the Unity engine's assets, renderers, 2D physics, camera, input, application and
// editor attributes, which can't be had here. Nothing is drawn: renderers keep what they are given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public class Canvas : Behaviour
    {
        public string sortingLayerName = "Default";
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
    }

    /// <summary>Nothing is drawn, so playing shows nothing.</summary>
    public class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }

    public class Camera : Behaviour
    {
        static Camera main_;

        /// <summary>
        /// Unity gives null when no enabled camera is tagged MainCamera; this stub instead makes a
        /// camera object on first use and returns it afterward while it lives.
        /// </summary>
        public static Camera main
        {
            get
            {
                if (!main_)
                {
                    main_ = new GameObject("Main Camera").AddComponent<Camera>();
                }
                return main_;
            }
        }

        /// <summary>Screen and world coordinates are the same here.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        /// <summary>
        /// Unlike Unity's world bounds, this box ignores the collider's offset and the transform's
        /// scale and rotation, centering size on the transform position.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, size);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform => collider.transform;
    }

    public static class Physics2D
    {
        /// <summary>With a zero direction, every active box collider whose bounds hold the point.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (BoxCollider2D box in go.GetComponents<BoxCollider2D>())
                {
                    if (box.enabled && box.bounds.Contains(origin))
                    {
                        hits.Add(new RaycastHit2D { collider = box });
                    }
                }
            }
            return hits.ToArray();
        }
    }

    /// <summary>Mouse state that the host sets before it sends a message.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        static readonly bool[] down = new bool[3];
        static readonly bool[] up = new bool[3];

        /// <summary>
        /// Unity clears these each frame; here a flag stays set until the host calls SetMouseButton
        /// again.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];

        public static void SetMouseButton(int button, bool isDown, bool isUp)
        {
            down[button] = isDown;
            up[button] = isUp;
        }
    }

    public static class Application
    {
        /// <summary>Ends the host's loop.</summary>
        public static void Quit()
        {
            Engine.quitRequested = true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The host builds the named scene at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }
    }
}

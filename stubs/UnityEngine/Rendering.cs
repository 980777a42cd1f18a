// Part of the stand-in for the Unity engine: camera, renderers, sprites, text assets and particle systems (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.tag == "MainCamera") return c;
                return null;
            }
        }

        // Orthographic camera looking down +z: the screen height spans 2 * orthographicSize
        // world units; z is the given distance in front of the camera, as in Unity.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float unit = orthographicSize / (Screen.height / 2f);
            return new Vector3(c.x + (position.x - Screen.width / 2f) * unit,
                c.y + (position.y - Screen.height / 2f) * unit, c.z + position.z);
        }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Sprite : Object
    {
        readonly Bounds spriteBounds;
        public Sprite(string name, Vector2 size) { this.name = name; spriteBounds = new Bounds(Vector3.zero, size); }
        public Bounds bounds => spriteBounds;
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text; }
        public override string ToString() => content;
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; set; }
    }

    public class ParticleSystem : Component
    {
        bool playing;
        // Collision events the host hands in, kept for the frame they were added in (as Unity does).
        Dictionary<GameObject, List<ParticleCollisionEvent>> collisions = new Dictionary<GameObject, List<ParticleCollisionEvent>>();
        int collisionFrame = -1;

        public bool isPlaying => playing;
        public void Play() { playing = true; }

        public void AddCollisionEvent(GameObject other, ParticleCollisionEvent e)
        {
            DropOldCollisions();
            if (!collisions.TryGetValue(other, out var list)) collisions[other] = list = new List<ParticleCollisionEvent>();
            list.Add(e);
        }

        public int GetSafeCollisionEventSize()
        {
            DropOldCollisions();
            int n = 0;
            foreach (var list in collisions.Values) n += list.Count;
            return n;
        }

        public int GetCollisionEvents(GameObject go, ParticleCollisionEvent[] collisionEvents)
        {
            DropOldCollisions();
            if (go == null || !collisions.TryGetValue(go, out var list)) return 0;
            int n = System.Math.Min(list.Count, collisionEvents.Length);
            list.CopyTo(0, collisionEvents, 0, n);
            return n;
        }

        void DropOldCollisions()
        {
            if (collisionFrame == Host.Frame) return;
            collisions.Clear();
            collisionFrame = Host.Frame;
        }
    }
}

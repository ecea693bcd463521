// Stand-in for the Unity engine (Unity is not rebuilt here): camera, physics, input, time,
// saved prefs and sound as src/ calls them, and the host's side: an empty scene and the frame
// step in Unity's order.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        static GameObject pressed;

        public static void NewScene()
        {
            objects.Clear();
            destroyed.Clear();
            pressed = null;
            Time.time = 0;
            Application.isPlaying = true;
            AudioSource.played.Clear();
        }

        // Start for behaviours not started yet, the mouse messages, every Update, then the
        // objects destroyed in this frame go; the input set for this frame is cleared.
        public static void Frame()
        {
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start", null);
                }

            RaycastHit hit;
            if (Input.buttonDown && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity))
            {
                pressed = hit.collider.gameObject;
                foreach (MonoBehaviour behaviour in pressed.components.OfType<MonoBehaviour>())
                    behaviour.Call("OnMouseDown", null);
            }
            if (Input.buttonUp && pressed != null)
            {
                foreach (MonoBehaviour behaviour in pressed.components.OfType<MonoBehaviour>())
                    behaviour.Call("OnMouseUp", null);
                pressed = null;
            }

            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
                if (behaviour.started)
                    behaviour.Call("Update", null);

            foreach (GameObject gone in destroyed)
                Remove(gone);
            destroyed.Clear();

            Time.time += Time.deltaTime;
            Input.buttonDown = false;
            Input.buttonUp = false;
            Input.keyDown = null;
        }

        static void Remove(GameObject gone)
        {
            objects.Remove(gone);
            for (int i = 0; i < gone.transform.childCount; i++)
                Remove(gone.transform.GetChild(i).gameObject);
        }
    }

    public class Camera : Component
    {
        // Orthographic: half the view's height in world units.
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                foreach (GameObject camera in GameObject.FindGameObjectsWithTag("MainCamera"))
                    return camera.GetComponent("Camera") as Camera;
                return null;
            }
        }

        // A screen pixel (origin bottom left) becomes a ray along z from the world point under it.
        public Ray ScreenPointToRay(Vector3 pixel)
        {
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 p = transform.position;
            return new Ray(new Vector3(p.x + (pixel.x / Screen.width * 2 - 1) * halfWidth, p.y + (pixel.y / Screen.height * 2 - 1) * orthographicSize, p.z), new Vector3(0, 0, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 p = transform.position;
            return new Vector3(((point.x - p.x) / halfWidth + 1) / 2 * Screen.width, ((point.y - p.y) / orthographicSize + 1) / 2 * Screen.height, point.z - p.z);
        }
    }

    public static class Physics
    {
        // Hits the nearest active collider whose box (its position, plus and minus half its
        // localScale in x and y) holds the ray, within distance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            float nearest = distance;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                Vector3 p = collider.transform.position;
                Vector3 size = collider.transform.localScale;
                float along = (p.z - ray.origin.z) / ray.direction.z;
                float x = ray.origin.x + ray.direction.x * along;
                float y = ray.origin.y + ray.direction.y * along;
                if (along >= 0 && along <= nearest && Math.Abs(x - p.x) <= size.x / 2 && Math.Abs(y - p.y) <= size.y / 2)
                {
                    nearest = along;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public static class Input
    {
        // Set by the host: the pointer in screen pixels, and for one frame the button going
        // down or up and the key going down.
        public static Vector3 mousePosition;
        public static bool buttonDown;
        public static bool buttonUp;
        public static string keyDown;

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && buttonDown;
        }

        public static bool GetKeyDown(string name)
        {
            return name == keyDown;
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime = 1f / 60;
    }

    public static class Screen
    {
        public static int width;
        public static int height;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        // Cleared by Quit; the host's frame loop ends then.
        public static bool isPlaying = true;

        public static void Quit()
        {
            isPlaying = false;
        }
    }

    public static class AudioSource
    {
        // No speaker here: the names of the clips played, in order.
        public static readonly List<string> played = new List<string>();

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            played.Add(clip.name);
        }
    }

    public static class PlayerPrefs
    {
        // A file outside the repository, so saved values survive a new run.
        public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-stand-in", "PlayerPrefs.txt");

        static Dictionary<string, string> Load()
        {
            Dictionary<string, string> prefs = new Dictionary<string, string>();
            if (File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                    prefs[line.Split('\t')[0]] = line.Split('\t')[1];
            return prefs;
        }

        static void Set(string key, string value)
        {
            Dictionary<string, string> prefs = Load();
            prefs[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, prefs.Select(p => p.Key + "\t" + p.Value));
        }

        // A missing key reads as 0.
        public static int GetInt(string key)
        {
            string value;
            return Load().TryGetValue(key, out value) ? int.Parse(value, CultureInfo.InvariantCulture) : 0;
        }

        public static float GetFloat(string key)
        {
            string value;
            return Load().TryGetValue(key, out value) ? float.Parse(value, CultureInfo.InvariantCulture) : 0;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void DeleteAll()
        {
            if (File.Exists(path))
                File.Delete(path);
        }
    }
}

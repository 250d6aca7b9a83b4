// A plain stand-in for the Unity engine: the host's side, which runs the frames as Unity's player
// loop would. The example and the tests drive the game through it; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 0.02f;
        public static readonly List<GameObject> objects = new List<GameObject>();
        /// <summary>The scenes in build order: a name and what builds it.</summary>
        public static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        /// <summary>The last scene asked for, by name or build index.</summary>
        public static string loadedScene;
        public static bool quit;
        private static bool sceneRequested;
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>Sets the keys held in the next frames.</summary>
        public static void Hold(params KeyCode[] keys) => Input.held = new HashSet<KeyCode>(keys);

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !quit; i++) Frame();
        }

        private static void Frame()
        {
            Time.time += FrameTime * Time.timeScale;
            foreach (var s in Scripts().Where(s => !s.awoken))
            {
                s.awoken = true;
                s.Send("Awake");
            }
            foreach (var s in Scripts().Where(s => !s.started))
            {
                s.started = true;
                s.Send("Start");
            }
            if (Time.timeScale != 0)
            {
                foreach (var s in Scripts()) s.Send("FixedUpdate");
                foreach (var body in Live<Rigidbody>()) body.transform.position += body.velocity * Time.deltaTime;
                Triggers();
            }
            foreach (var s in Scripts()) s.Send("Update");
            foreach (var s in Scripts())
            {
                foreach (var c in s.coroutines.ToList()) c.Resume();
                s.coroutines.RemoveAll(c => c.done);
            }
            objects.RemoveAll(g => g.destroyed);
            foreach (var g in objects) g.components.RemoveAll(c => c.destroyed);
            Input.heldBefore = new HashSet<KeyCode>(Input.held);
            if (sceneRequested) Load(loadedScene);
        }

        // Enabled scripts on active objects; each is checked again when its turn comes.
        private static IEnumerable<MonoBehaviour> Scripts() =>
            Live<MonoBehaviour>().ToList().Where(s => s && s.enabled && s.gameObject.activeInHierarchy);

        internal static IEnumerable<T> Live<T>() where T : Object =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().Where(c => c);

        // A sphere trigger overlaps an enabled collider of another object whose position lies
        // within its radius.
        private static void Triggers()
        {
            var colliders = Live<Collider>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var trigger in colliders.OfType<SphereCollider>().Where(c => c.isTrigger))
            {
                foreach (var other in colliders)
                {
                    if (other.gameObject != trigger.gameObject && !now.Contains((other, trigger))
                        && Vector3.Distance(trigger.transform.position, other.transform.position) <= trigger.radius)
                        now.Add((trigger, other));
                }
            }
            foreach (var pair in now) Contact(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in touching.Except(now)) Contact(pair, "OnTriggerExit");
            touching = now;
        }

        private static void Contact((Collider a, Collider b) pair, string message)
        {
            foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
                foreach (var s in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (s && s.gameObject.activeInHierarchy) s.Send(message, other);
        }

        internal static void RequestScene(string scene)
        {
            Debug.Log("LoadScene(" + scene + ")");
            loadedScene = scene;
            sceneRequested = true;
        }

        /// <summary>Drops every object and builds the scene named or numbered, if it is known.</summary>
        public static void Load(string scene)
        {
            sceneRequested = false;
            int index = int.TryParse(scene, out int number) ? number : scenes.FindIndex(s => s.name == scene);
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene '" + scene + "' is not in the build");
                return;
            }
            Reset();
            loadedScene = scenes[index].name;
            scenes[index].build();
        }

        /// <summary>Resets the engine for a new scene or a new test; saves are kept.</summary>
        public static void Reset()
        {
            objects.Clear();
            touching.Clear();
            Input.held.Clear();
            Input.heldBefore.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            loadedScene = null;
            sceneRequested = false;
            quit = false;
        }

        public static void ClearSaves() => File.Delete(PlayerPrefs.FilePath);
    }
}

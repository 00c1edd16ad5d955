// Stand-in for the Unity engine, written for this project (not Unity's code): the entries for the host alone.
// On the headset Unity runs the frames, reads the keys, loads the scene files and the apps are installed;
// Unity's API has no call for that, so the example and the tests use these few entries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Video;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Builds the named scene when a load asks for it, as the scene file would.</summary>
        public static Action<string> BuildScene;

        /// <summary>The package ids of the apps installed on the stand-in headset.</summary>
        public static readonly HashSet<string> InstalledApps = new HashSet<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<VideoPlayer, int> preparing = new Dictionary<VideoPlayer, int>();
        internal static string sceneToLoad;

        public static void PressKey(KeyCode key) => Input.pressed.Add(key);

        /// <summary>Runs one frame: Starts, Updates, coroutines, then Destroy, video preparation and a scene load.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            (Input.down, Input.pressed) = (Input.pressed, new HashSet<KeyCode>());

            foreach (var m in Scripts().Where(m => !m.started))
            {
                m.started = true;
                if (m.Send("Start") is IEnumerator routine)
                    m.StartCoroutine(routine);
            }
            foreach (var m in Scripts())
                if (m.live && m.enabled) m.Send("Update");
            foreach (var c in coroutines.ToList())
                c.Step();
            coroutines.RemoveAll(c => c.done);

            foreach (var o in destroyQueue.ToList())
                if (o is GameObject g) g.Kill(); else o.destroyed = true;
            destroyQueue.Clear();
            foreach (var p in preparing.Where(p => p.Value <= Time.frameCount).ToList())
            {
                preparing.Remove(p.Key);
                if (p.Key) p.Key.Prepared();
            }
            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                objects.Where(g => g.transform.parent == null).ToList().ForEach(g => g.Kill());
                Console.WriteLine("[scene] loads " + scene);
                BuildScene?.Invoke(scene);
            }
        }

        static List<MonoBehaviour> Scripts() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(m => m.live && m.enabled).ToList();
    }
}

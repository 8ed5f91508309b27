// The stand-in engine's own host API (not part of Unity): builds a scene, runs frames with the engine's
// lifecycle order, and lets the player program set the mouse, pause and quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal sealed class InvokeEntry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double next;
            internal float rate;
        }

        internal sealed class Wait
        {
            internal Coroutine co;
            internal object on;
            internal double until;
            internal int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Wait> waits = new List<Wait>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        static string levelToLoad;

        public const float FrameTime = 1f / 30f;
        static int frameCount;
        /// <summary>Every object of the scene, inactive ones too.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.Where(Object.Alive); } }
        /// <summary>Builds the named scene; set by the player program.</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Replaces the scene: objects made inside build get Awake and OnEnable only when it ends.</summary>
        public static void Load(Action build)
        {
            Unload();
            loading = true;
            try { build(); } finally { loading = false; }
            foreach (var go in objects.Where(o => o.transform.parent is null).ToList())
                if (go.activeInHierarchy) Activate(go);
        }

        public static void LoadLevel(string name)
        {
            levelToLoad = name;
        }

        static void Unload()
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear();
            behaviours.Clear();
            invokes.Clear();
            waits.Clear();
            destroyQueue.Clear();
            DG.Tweening.DOTween.KillAll();
            Physics2D.colliders.Clear();
            Physics2D.bodies.Clear();
        }

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void Frame()
        {
            frameCount++;
            Time.time += Time.deltaTime;
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.enabledState && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    CallNamed(mb, "Start");
                }
            }
            Physics2D.Step(Time.deltaTime);
            // Only Start and Update are called each frame; Unity also calls FixedUpdate on a fixed
            // timestep and LateUpdate after Update, and neither ever runs here.
            foreach (var mb in behaviours.ToArray())
                if (mb.enabledState && mb.started && !mb.destroyed) CallNamed(mb, "Update");
            RunInvokes();
            ResumeWaits(false);
            DG.Tweening.DOTween.Update(Time.deltaTime);
            ResumeWaits(true);
            foreach (var obj in destroyQueue.ToArray()) DestroyNow(obj);
            destroyQueue.Clear();
            Input.EndFrame();
            if (levelToLoad != null)
            {
                string name = levelToLoad;
                levelToLoad = null;
                SceneBuilder(name);
            }
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, (int)Math.Round(seconds / Time.deltaTime));
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Pause(bool paused)
        {
            foreach (var mb in behaviours.ToArray()) CallNamed(mb, "OnApplicationPause", paused);
        }

        /// <summary>As a phone closes an app: the pause first, then the save.</summary>
        public static void Quit() { Pause(true); PlayerPrefs.Save(); }

        // ---- lifecycle ----

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c is Collider2D col) Physics2D.colliders.Add(col);
            if (c is Rigidbody2D body) Physics2D.bodies.Add(body);
        }

        internal static void ActivationChanged(GameObject go)
        {
            if (loading) return;
            if (go.activeInHierarchy) Activate(go); else Deactivate(go);
        }

        // Awake for every newly active behaviour of the subtree first, then OnEnable, parents before children.
        static void Activate(GameObject go)
        {
            var subtree = new List<MonoBehaviour>();
            Collect(go, subtree);
            foreach (var mb in subtree)
                if (!mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.awoken = true; CallNamed(mb, "Awake"); }
            foreach (var mb in subtree)
                if (mb.awoken && mb.enabled && !mb.enabledState && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.enabledState = true;
                    CallNamed(mb, "OnEnable");
                }
        }

        static void Collect(GameObject go, List<MonoBehaviour> into)
        {
            into.AddRange(go.components.OfType<MonoBehaviour>());
            foreach (var child in go.transform.children)
                if (child.gameObject.activeSelf) Collect(child.gameObject, into);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                waits.RemoveAll(w => w.co.owner == mb);
                if (mb.enabledState) { mb.enabledState = false; CallNamed(mb, "OnDisable"); }
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (loading || !mb.gameObject.activeInHierarchy || !mb.awoken) return;
            if (mb.enabled && !mb.enabledState) { mb.enabledState = true; CallNamed(mb, "OnEnable"); }
            else if (!mb.enabled && mb.enabledState) { mb.enabledState = false; CallNamed(mb, "OnDisable"); }
        }

        // ---- reflection calls ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        static void CallNamed(MonoBehaviour mb, string name, object arg = null)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m != null) Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { arg });
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        /// <summary>Logs an exception from game code, as the engine does, and goes on.</summary>
        public static void Report(Exception e)
        {
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float rate)
        {
            invokes.Add(new InvokeEntry { owner = mb, method = method, next = Time.time + delay, rate = rate });
        }

        static void RunInvokes()
        {
            foreach (var entry in invokes.ToArray())
            {
                while (invokes.Contains(entry) && entry.next <= Time.time + 1e-6)
                {
                    if (entry.owner.destroyed) { invokes.Remove(entry); break; }
                    if (entry.rate > 0) entry.next += entry.rate; else invokes.Remove(entry);
                    CallNamed(entry.owner, entry.method);
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because " + mb.name + " is inactive");
                return null;
            }
            var co = new Coroutine { owner = mb, routine = routine };
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { co.done = true; return; }
            object y = co.routine.Current;
            var w = new Wait { co = co, on = y, frame = frameCount };
            if (y is WaitForSeconds s) w.until = Time.time + s.seconds;
            waits.Add(w);
        }

        static void ResumeWaits(bool endOfFrame)
        {
            foreach (var w in waits.ToArray())
            {
                if (!waits.Contains(w)) continue;
                bool ready;
                if (w.on is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (w.on is WaitForSeconds) ready = Time.time + 1e-6 >= w.until;
                else if (w.on is WWW www) ready = www.isDone;
                else if (w.on is Coroutine inner) ready = inner.done;
                else ready = w.frame < frameCount;
                if (!ready) continue;
                waits.Remove(w);
                Step(w.co);
            }
        }

        // ---- Instantiate and Destroy ----

        internal static Object Clone(Object original, Vector3? position)
        {
            if (original is TextAsset text) return new TextAsset(text.text) { name = text.name };
            GameObject source = original is Component comp ? comp.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy = CopyTree(source, map);
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)).ToList()) Remap(c, map);
            loading = wasLoading;
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (copy.activeInHierarchy && !loading) Activate(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var t = source.transform.CopyAlone();
            var copy = new GameObject(source, t);
            map[source] = copy;
            foreach (var c in source.components)
            {
                var cc = c == source.transform ? t : (Component)c.ShallowCopy();
                cc.go = copy;
                if (cc is MonoBehaviour mb) { mb.awoken = mb.started = mb.enabledState = false; }
                copy.components.Add(cc);
                map[c] = cc;
                if (cc != t) Register(cc);
            }
            t.localPosition = source.transform.position;
            foreach (var child in source.transform.children)
            {
                var cc = CopyTree(child.gameObject, map);
                cc.transform.AttachCopy(t);
                cc.transform.localPosition = child.localPosition;
            }
            return copy;
        }

        // References into the copied hierarchy are pointed at the copies.
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type type = c.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
                    else if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
                    {
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var m)) copy.SetValue(m, i);
                        f.SetValue(c, copy);
                    }
                }
            }
        }

        internal static void QueueDestroy(Object obj) { if (Object.Alive(obj)) destroyQueue.Add(obj); }

        /// <summary>
        /// Destroying calls OnDisable but never OnDestroy, which Unity calls on destroyed
        /// behaviours.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                if (!(go.transform.parent is null)) go.transform.parent.children.Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    waits.RemoveAll(w => w.co.owner == mb);
                    if (mb.enabledState) { mb.enabledState = false; CallNamed(mb, "OnDisable"); }
                    behaviours.Remove(mb);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) { behaviours.Remove(mb); invokes.RemoveAll(i => i.owner == mb); }
            }
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }
    }
}

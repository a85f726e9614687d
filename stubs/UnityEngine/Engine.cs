// Stand-in for the Unity player loop (stand-in only: Engine.Step/Run/Reset), with Time, Debug and Resources, plain.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> _objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static int _frame;
        internal static double _time;

        /// <summary>
        /// Each step calls only Start and Update, then resumes due coroutines and advances tweens;
        /// Unity's loop also runs FixedUpdate and LateUpdate, which nothing here calls.
        /// </summary>
        public static void Step(float deltaTime)
        {
            _frame++;
            _time += deltaTime;
            Time.deltaTime = deltaTime;
            MonoBehaviour[] behaviours = _behaviours.ToArray();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b._started && Runs(b))
                {
                    b._started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b._started && Runs(b))
                {
                    Call(b, "Update");
                }
            }
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (!c._done && c._frame < _frame && (c._waitFor != null ? c._waitFor._done : _time + 1e-5 >= c._until))
                {
                    Advance(c);
                }
            }
            _coroutines.RemoveAll(c => c._done);
            DG.Tweening.DOTween.Update(deltaTime);
        }

        /// <summary>
        /// Advances simulated time in fixed steps with no real waiting, unlike Unity, which uses
        /// real frame time. Run(10f) takes 300 steps, and the 1e-6 margin stops rounding in the
        /// float sum from adding a 301st.
        /// </summary>
        public static void Run(float seconds, float deltaTime = 1 / 30f)
        {
            double end = _time + seconds - 1e-6;
            while (_time < end)
            {
                Step(deltaTime);
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in _objects)
            {
                go._destroyed = true;
                go._components.ForEach(c => c._destroyed = true);
            }
            _coroutines.ForEach(c => c._done = true);
            _objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _frame = 0;
            _time = 0;
            Time.deltaTime = 0;
            DG.Tweening.DOTween.Clear();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { _owner = owner, _methodName = methodName };
            coroutine._stack.Push(routine);
            _coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        private static void Advance(Coroutine c)
        {
            c._frame = _frame;
            c._until = 0;
            c._waitFor = null;
            while (!c._done)
            {
                IEnumerator top = c._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    c._done = true;
                    return;
                }
                if (!moved)
                {
                    c._stack.Pop();
                    if (c._stack.Count == 0)
                    {
                        c._done = true;
                        _coroutines.FindAll(w => w._waitFor == c && !w._done).ForEach(Advance);
                    }
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    c._stack.Push(nested);
                    continue;
                }
                if (top.Current is WaitForSeconds wait)
                {
                    c._until = _time + wait._seconds;
                }
                c._waitFor = top.Current as Coroutine;
                return;
            }
        }

        private static bool Runs(MonoBehaviour b) => !b._destroyed && b.enabled && b.gameObject.activeInHierarchy;

        internal static void Call(MonoBehaviour target, string methodName)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName, 0);
            if (method != null)
            {
                Invoke(target, method, null);
            }
        }

        internal static void Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            if (!_methods.TryGetValue((type, name, parameterCount), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length == parameterCount && !m.ContainsGenericParameters)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                _methods[(type, name, parameterCount)] = found;
            }
            return found;
        }
    }

    public static class Time
    {
        public static float time => (float)Engine._time;
        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        // This user's writable data folder, as the engine gives one on each platform.
        public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IdleMarket")).FullName;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Resources
    {
        private static readonly Dictionary<(Type, string), Object> _loaded = new Dictionary<(Type, string), Object>();

        /// <summary>
        /// TextAsset is read from a file under Resources beside the app, trying .json, then .txt,
        /// then the bare path. Any other non-component type comes back as a new empty asset even
        /// when nothing exists at the path, where Unity returns null. GameObjects and components
        /// always give null.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (_loaded.TryGetValue((typeof(T), path), out Object loaded))
            {
                return (T)loaded;
            }
            Object asset = null;
            if (typeof(T) == typeof(TextAsset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                file = Array.Find(new[] { file + ".json", file + ".txt", file }, File.Exists);
                asset = file == null ? null : new TextAsset(File.ReadAllText(file));
            }
            else if (typeof(T) != typeof(GameObject) && !typeof(Component).IsAssignableFrom(typeof(T)))
            {
                asset = (Object)Activator.CreateInstance(typeof(T), true);
            }
            if (asset != null)
            {
                asset.name = path;
                _loaded[(typeof(T), path)] = asset;
            }
            return (T)asset;
        }
    }
}

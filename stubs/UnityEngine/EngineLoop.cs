// Stand-in for Unity's player loop: sends the messages, runs Invoke, coroutines, tweens, plain physics and camera callbacks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>The host (the start, the tests) calls Step once a frame.</summary>
    public static class EngineLoop
    {
        public const float FixedStep = 0.02f;
        const double Epsilon = 1e-5;

        internal static readonly List<Component> components = new List<Component>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Call> calls = new List<Call>();
        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly RenderTexture source = new RenderTexture(), destination = new RenderTexture();
        static double fixedTime;
        static int frame;

        sealed class Call { public MonoBehaviour owner; public string method; public double at; }
        sealed class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame; public double at; public bool endOfFrame; }

        /// <summary>Forgets every object and timer: a fresh start of the program.</summary>
        public static void Reset()
        {
            components.Clear();
            pendingStart.Clear();
            calls.Clear();
            routines.Clear();
            touching.Clear();
            DG.Tweening.Tween.all.Clear();
            Input.Reset();
            Time.now = 0;
            Time.deltaTime = 0;
            fixedTime = 0;
            frame = 0;
        }

        public static void Step(float deltaTime = FixedStep)
        {
            frame++;
            Time.now += deltaTime;
            RunStarts();
            while (fixedTime + FixedStep <= Time.now + Epsilon)
            {
                fixedTime += FixedStep;
                Time.deltaTime = FixedStep;
                Broadcast("FixedUpdate");
                Physics(FixedStep);
            }
            Time.deltaTime = deltaTime;
            RunStarts();
            // Only Update is sent here. Unity also sends LateUpdate to every enabled script after
            // Update, which this loop never does.
            Broadcast("Update");
            DG.Tweening.Tween.Step(deltaTime);
            foreach (var call in calls.ToArray())
            {
                if (Time.now + Epsilon < call.at) continue;
                calls.Remove(call);
                if (!call.owner.destroyed) Send(call.owner, call.method);
            }
            foreach (var r in routines.ToArray())
                if (!r.endOfFrame && frame >= r.frame && Time.now + Epsilon >= r.at && routines.Contains(r)) Advance(r);
            Render();
            foreach (var r in routines.ToArray())
                if (r.endOfFrame && frame >= r.frame && routines.Contains(r)) Advance(r);
            Input.EndFrame();
        }

        static bool Live(Component c) { return !c.destroyed && c.gameObject.activeInHierarchy; }

        static void Broadcast(string message)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && mb.started && mb.enabled && Live(mb)) Send(mb, message);
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var list = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var mb in list)
                {
                    if (!mb.enabled || !Live(mb))
                    {
                        mb.startQueued = false;
                        continue;
                    }
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
        }

        /// <summary>The first method of that name and number of parameters, private or inherited too.</summary>
        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return methods[(type, name, parameters)] = found;
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            var m = Find(c.GetType(), message, args.Length);
            if (m == null) return;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        /// <summary>The object has just become active in the hierarchy.</summary>
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && Live(mb)) Enable(mb, true);
        }

        internal static void Enable(MonoBehaviour mb, bool on)
        {
            Send(mb, on ? "OnEnable" : "OnDisable");
            if (on && !mb.startQueued)
            {
                mb.startQueued = true;
                pendingStart.Add(mb);
            }
        }

        internal static void Activate(GameObject go, bool on)
        {
            foreach (var c in go.components.ToArray())
            {
                if (go.activeInHierarchy != on) return;
                if (on) Wake(c);
                else if (c is MonoBehaviour mb)
                {
                    if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
                    routines.RemoveAll(r => r.owner == mb);
                }
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject, on);
        }

        internal static void Destroy(Object obj)
        {
            // Only a GameObject is destroyed here, and at once. Unity also destroys a lone
            // component and waits until the end of the frame before either goes.
            if (!(obj is GameObject go)) return;
            go.SetActive(false);
            go.transform.SetParent(null);
            Forget(go);
        }

        static void Forget(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components)
            {
                c.destroyed = true;
                components.Remove(c);
            }
            foreach (var child in go.transform.children) Forget(child.gameObject);
        }

        internal static void Later(MonoBehaviour owner, string method, float seconds)
        {
            calls.Add(new Call { owner = owner, method = method, at = Time.now + seconds });
        }

        internal static void Run(MonoBehaviour owner, IEnumerator body)
        {
            Advance(new Routine { owner = owner, body = body });
        }

        static void Advance(Routine r)
        {
            routines.Remove(r);
            if (!r.body.MoveNext()) return;
            r.frame = frame + 1;
            r.at = 0;
            r.endOfFrame = r.body.Current is WaitForEndOfFrame;
            if (r.endOfFrame) r.frame = frame;
            if (r.body.Current is WaitForSeconds wait) r.at = Time.now + wait.seconds;
            routines.Add(r);
        }

        /// <summary>Unity's serializer leaves no serialized List or array null.</summary>
        internal static void InitSerialized(Component c)
        {
            foreach (var f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (typeof(IList).IsAssignableFrom(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !typeof(IDictionary).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        internal static GameObject Copy(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, map);
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    foreach (var f in SerializedFields(from.GetType())) f.SetValue(pair.Value, MapValue(f.GetValue(from), map));
            if (original.activeSelf) copy.SetActive(true);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name) { tag = original.tag, layer = original.layer, m_Active = false };
            map[original] = go;
            map[original.transform] = go.transform;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            foreach (var c in original.components)
                if (!(c is Transform)) map[c] = go.AddComponent(c.GetType());
            foreach (var child in original.transform.children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
                childCopy.m_Active = child.gameObject.activeSelf;
            }
            return go;
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            // An object of a nested serializable class is handed over as it is, so the copy and
            // the original share it. Unity's Instantiate gives the copy its own.
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(list.GetType());
                foreach (var item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            return value;
        }

        /// <summary>Boxes axis-aligned at their object's position; a pair with a trigger in it enters and exits.</summary>
        static void Physics(float dt)
        {
            foreach (var c in components.ToArray())
            {
                // A body here only moves by its velocity, and no OnCollision message is ever sent.
                // Unity also lets solid bodies collide and push each other apart.
                if (!(c is Rigidbody body) || body.isKinematic || !Live(body)) continue;
                if (body.useGravity) body.velocity += new Vector3(0, -9.81f, 0) * dt;
                body.transform.position += body.velocity * dt;
            }
            var colliders = components.OfType<BoxCollider>().Where(c => c.enabled && Live(c)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    // A trigger pair fires here even when neither object has a Rigidbody. Unity
                    // sends trigger messages only when at least one of the two has one.
                    if ((a.isTrigger || b.isTrigger) && Overlap(a, b) && now.Add((a, b)) && !touching.Contains((a, b)))
                        Touch(a, b, "OnTriggerEnter");
                }
            foreach (var pair in touching)
                if (!now.Contains(pair) && colliders.Contains(pair.Item1) && colliders.Contains(pair.Item2))
                    Touch((BoxCollider)pair.Item1, (BoxCollider)pair.Item2, "OnTriggerExit");
            touching = now;
        }

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            // Rotation and scale are ignored here, whereas Unity turns and scales a box collider
            // with its transform.
            var d = (a.transform.position + a.center) - (b.transform.position + b.center);
            return MathF.Abs(d.x) * 2 < a.size.x + b.size.x && MathF.Abs(d.y) * 2 < a.size.y + b.size.y && MathF.Abs(d.z) * 2 < a.size.z + b.size.z;
        }

        static void Touch(BoxCollider a, BoxCollider b, string message)
        {
            foreach (var mb in a.gameObject.components.OfType<MonoBehaviour>().ToArray()) Send(mb, message, b);
            foreach (var mb in b.gameObject.components.OfType<MonoBehaviour>().ToArray()) Send(mb, message, a);
        }

        static void Render()
        {
            foreach (var camera in components.OfType<Camera>().ToArray())
            {
                if (!camera.enabled || !Live(camera)) continue;
                var behaviours = camera.gameObject.components.OfType<MonoBehaviour>().Where(m => m.enabled).ToArray();
                foreach (var mb in behaviours) Send(mb, "OnPreCull");
                foreach (var mb in behaviours) Send(mb, "OnPreRender");
                foreach (var mb in behaviours) Send(mb, "OnRenderImage", source, destination);
                foreach (var mb in behaviours) Send(mb, "OnPostRender");
            }
        }
    }
}

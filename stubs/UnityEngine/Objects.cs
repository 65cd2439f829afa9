// Stand-in for the Unity engine, which no registry serves: scene objects, components, the transform
// hierarchy, the lifecycle messages and coroutines, as far as the game's scripts use them. Members
// marked "stand-in's own" are not the engine's: they let the example play the frames.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Num = System.Numerics;

namespace UnityEngine
{
    /// <summary>
    /// Equality here is plain reference equality, unlike Unity, whose == also reports a destroyed
    /// object as equal to null. A reference to an object removed by Destroy stays non-null.
    /// </summary>
    public class Object
    {
        string objectName;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be cloned in this stub, and passing a component fails the
            // cast. Unity instead clones the component's whole object and returns the copy's
            // matching component.
            return (T)(Object)Engine.Clone((GameObject)(Object)original, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)(Object)Engine.Clone((GameObject)(Object)original, t => { t.position = position; t.rotation = rotation; });
        }

        /// <summary>The object and its children go at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // Only GameObjects are accepted, and removal just detaches them, sending no OnDisable
            // or OnDestroy. Unity also destroys single components and sends both messages.
            Engine.doomed.Add((GameObject)obj);
        }
    }

    public class ScriptableObject : Object { }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool inScene = true;
        bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            Engine.roots.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null ? inScene : transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>Activation wakes the components that become active; deactivation stops their coroutines.</summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Engine.Wake(this);
            // Deactivation sends no OnDisable here, unlike Unity, which sends it to each enabled
            // script that goes inactive.
            if (was && !activeInHierarchy) Engine.StopInactiveRoutines();
        }

        public bool CompareTag(string value) { return tag == value; }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(System.Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T found) return found;
            return default(T);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(System.Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            Component c = Attach((Component)System.Activator.CreateInstance(type, true));
            if (activeInHierarchy) Engine.Awake(c);
            return c;
        }

        /// <summary>Runs the message on every script of this object that has it, with the value if it takes one.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A message that no script handles is ignored silently, unlike Unity, whose default is
            // to log an error when there is no receiver.
            foreach (Component c in components.ToArray()) Engine.Call(c, methodName, value);
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        internal void Detach()
        {
            transform.parent?.children.Remove(transform);
            transform.parentTransform = null;
            Engine.roots.Remove(this);
            inScene = false;
        }

        internal GameObject Copy()
        {
            GameObject g = new GameObject(name) { tag = tag, active = active };
            g.transform.localPosition = transform.localPosition;
            g.transform.localRotation = transform.localRotation;
            g.transform.localScale = transform.localScale;
            foreach (Component c in components.Skip(1)) g.Attach(c.CloneFor());
            foreach (Transform child in transform.children) child.gameObject.Copy().transform.SetParent(g.transform, false);
            return g;
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        /// <summary>This object's and its active children's components of that type.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.components.OfType<T>()
                .Concat(transform.children.Where(t => t.gameObject.activeSelf).SelectMany(t => t.GetComponentsInChildren<T>())).ToArray();
        }

        internal Component CloneFor()
        {
            // The memberwise copy keeps references to the original's objects. Unity's Instantiate
            // instead points references inside the copied hierarchy at their copies.
            Component c = (Component)MemberwiseClone();
            c.awoken = c.started = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field in the stub, so changing it sends neither OnEnable nor OnDisable,
        /// unlike Unity's property, which sends them.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine to its first yield now, and the rest as the frames come.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine r = new Coroutine { owner = this, routine = routine };
            Engine.routines.Add(r);
            Engine.Step(r);
            return r;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.routines.RemoveAll(r => r.routine == routine);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            StartCoroutine(Repeat(GetType().GetMethod(methodName, Engine.Any), time, repeatRate));
        }

        IEnumerator Repeat(MethodInfo method, float time, float repeatRate)
        {
            if (time > 0) yield return new WaitForSeconds(time);
            while (true)
            {
                method.Invoke(this, null);
                yield return new WaitForSeconds(repeatRate);
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal double until;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        Quaternion local = Quaternion.identity;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Quaternion localRotation { get { return local; } set { local = Quaternion.Normalize(value); } }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            gameObject.Detach();
            gameObject.inScene = true;
            parentTransform = p;
            if (p == null) Engine.roots.Add(gameObject); else p.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
        }

        /// <summary>
        /// Only a direct child's name matches here, unlike Unity, whose lookup also accepts a
        /// slash-separated path to deeper children.
        /// </summary>
        public Transform FindChild(string n) { return children.FirstOrDefault(t => t.name == n); }

        internal Num.Matrix4x4 LocalToWorld
        {
            get
            {
                Num.Matrix4x4 m = Num.Matrix4x4.CreateScale(localScale.N) * Num.Matrix4x4.CreateFromQuaternion(local.N) * Num.Matrix4x4.CreateTranslation(localPosition.N);
                return parent == null ? m : m * parent.LocalToWorld;
            }
        }

        static Num.Matrix4x4 Invert(Num.Matrix4x4 m)
        {
            Num.Matrix4x4.Invert(m, out Num.Matrix4x4 inverse);
            return inverse;
        }

        public Matrix4x4 worldToLocalMatrix { get { return new Matrix4x4(Invert(LocalToWorld)); } }

        public Vector3 position
        {
            get { return parent == null ? localPosition : new Vector3(Num.Vector3.Transform(localPosition.N, parent.LocalToWorld)); }
            set { localPosition = parent == null ? value : new Vector3(Num.Vector3.Transform(value.N, Invert(parent.LocalToWorld))); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? local : parent.rotation * local; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = local * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
            else rotation = Quaternion.Euler(eulers.x, eulers.y, eulers.z) * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
        }
    }

    /// <summary>
    /// Stand-in's own: plays the frames as the engine would, and keeps the scene's objects.
    /// </summary>
    public static class Engine
    {
        internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<GameObject> doomed = new List<GameObject>();
        internal static int frame;
        internal static double clock;
        static Dictionary<(System.Type, string), MethodInfo> messages = new Dictionary<(System.Type, string), MethodInfo>();

        /// <summary>Every object active in the hierarchy, parents before their children.</summary>
        public static IEnumerable<GameObject> Objects()
        {
            return roots.ToArray().SelectMany(Tree).Where(g => g.activeInHierarchy);
        }

        static IEnumerable<GameObject> Tree(GameObject g)
        {
            return new[] { g }.Concat(g.transform.children.ToArray().SelectMany(t => Tree(t.gameObject)));
        }

        /// <summary>One frame of dt seconds before Time.timeScale.</summary>
        public static void Frame(float dt)
        {
            frame++;
            Time.deltaTime = dt * Time.timeScale;
            clock += Time.deltaTime;
            StartAll();
            // No FixedUpdate is sent and no physics runs. Unity sends FixedUpdate on its fixed
            // time step and raises collision and trigger messages itself, whereas here those come
            // only through SendMessage.
            Broadcast("Update");
            foreach (Coroutine r in routines.ToArray())
                if (routines.Contains(r) && frame > r.frame && clock + 1e-5 >= r.until) Step(r);
            Broadcast("LateUpdate");
            foreach (GameObject g in doomed) g.Detach();
            doomed.Clear();
            StopInactiveRoutines();
            SceneManagement.SceneManager.Apply();
            Input.EndFrame();
        }

        /// <summary>Forgets the scene, the saved values, the assets and the build list, as a new run.</summary>
        public static void Reset()
        {
            roots.Clear();
            routines.Clear();
            doomed.Clear();
            frame = 0;
            clock = 0;
            Time.timeScale = 1;
            PlayerPrefs.DeleteAll();
            Resources.assets.Clear();
            SceneManagement.SceneManager.Clear();
            AudioListener.volume = 1;
            EventSystems.EventSystem.pointerOverUI = false;
            Screen.orientation = ScreenOrientation.Portrait;
            Application.quit = false;
            Input.SetButton(false);
            Input.EndFrame();
        }

        /// <summary>Coroutines end with their object's deactivation or destruction.</summary>
        internal static void StopInactiveRoutines()
        {
            routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
        }

        internal static void StartAll()
        {
            foreach (Component c in Enabled())
                if (!c.started) { c.started = true; Call(c, "Start"); }
        }

        static IEnumerable<Component> Enabled()
        {
            return Objects().SelectMany(g => g.components.ToArray())
                .Where(c => (!(c is Behaviour b) || b.enabled) && c.gameObject.activeInHierarchy);
        }

        static void Broadcast(string message)
        {
            foreach (Component c in Enabled())
                if (c.started) Call(c, message);
        }

        internal static void Wake(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (Component c in g.components.ToArray()) Awake(c);
            foreach (Transform t in g.transform.children.ToArray()) Wake(t.gameObject);
        }

        internal static void Awake(Component c)
        {
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (c is Behaviour b && b.enabled) Call(c, "OnEnable");
        }

        internal static GameObject Clone(GameObject original, System.Action<Transform> place)
        {
            GameObject g = original.Copy();
            g.name += "(Clone)";
            place?.Invoke(g.transform);
            Wake(g);
            return g;
        }

        internal static void Call(Component c, string message, object value = null)
        {
            if (!messages.TryGetValue((c.GetType(), message), out MethodInfo m))
                messages[(c.GetType(), message)] = m = c.GetType().GetMethod(message, Any);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        internal static void Step(Coroutine r)
        {
            bool more;
            try { more = r.routine.MoveNext(); }
            catch (System.Exception e) { Debug.LogError(e); more = false; }
            if (!more) { routines.Remove(r); return; }
            r.frame = frame;
            r.until = r.routine.Current is WaitForSeconds w ? clock + w.seconds : 0;
        }
    }
}

// Stand-in for the engine's UI (UnityEngine.UI): a button with click listeners, including the editor's persistent ones.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        [SerializeField] private bool _interactable = true;
        [SerializeField] private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public bool interactable { get => _interactable; set => _interactable = value; }
        public ButtonClickedEvent onClick => _onClick;

        // Host click: reaches the button only when it is shown and can be pressed.
        public bool Click()
        {
            // Only this host call fires onClick. There is no pointer or submit handling and no
            // visual transition, unlike Unity's Button.
            if (!gameObject.activeInHierarchy || !enabled || !_interactable) return false;
            _onClick.Invoke();
            return true;
        }

        [Serializable]
        public class PersistentCall
        {
            public Object target;
            public string methodName;
            public object argument;
        }

        [Serializable]
        public class ButtonClickedEvent
        {
            [SerializeField] private List<PersistentCall> _persistentCalls = new List<PersistentCall>();
            [NonSerialized] private List<Action> runtimeCalls = new List<Action>();
            internal List<PersistentCall> persistent => _persistentCalls;

            public void AddListener(Action call) => runtimeCalls.Add(call);
            public void RemoveAllListeners() => runtimeCalls.Clear();

            // What the editor sets up in a scene: target object, method name, optional argument.
            public void AddPersistentListener(Object target, string methodName, object argument = null)
            {
                _persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
            }

            public void Invoke()
            {
                foreach (var call in _persistentCalls.ToArray()) InvokePersistent(call);
                foreach (var call in runtimeCalls.ToArray()) call();
            }

            private static void InvokePersistent(PersistentCall call)
            {
                if (call.target == null || string.IsNullOrEmpty(call.methodName)) return;
                object receiver = call.target;
                MethodInfo method = FindMethod(receiver.GetType(), call.methodName, call.argument);
                if (method == null && call.target is GameObject go)
                {
                    foreach (var c in go.GetComponents<Component>())
                    {
                        method = FindMethod(c.GetType(), call.methodName, call.argument);
                        if (method != null) { receiver = c; break; }
                    }
                }
                if (method == null)
                {
                    Debug.LogWarning("Missing method " + call.methodName + " on " + call.target.name);
                    return;
                }
                var ps = method.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { Convert(call.argument, ps[0].ParameterType) };
                try { method.Invoke(receiver, args); }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }

            private static MethodInfo FindMethod(Type type, string name, object argument)
            {
                MethodInfo none = null;
                foreach (var m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (m.Name != name) continue;
                    int n = m.GetParameters().Length;
                    if (n == 1 && argument != null) return m;
                    if (n == 0) none = m;
                    if (n == 1 && none == null && argument == null) none = m;
                }
                return none;
            }

            private static object Convert(object value, Type type)
            {
                if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
                if (type.IsInstanceOfType(value)) return value;
                if (type.IsEnum) return Enum.ToObject(type, value);
                return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}

// Stand-in for the engine's visual-scripting add-on (namespaces Bolt and Ludiq): units with ports, a
// flow graph on a machine component, flows that pass values and run control ports (as coroutines on
// the machine where asked), and the event bus that event units listen on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ludiq;
using UnityEngine;

namespace Ludiq
{
    [AttributeUsage(AttributeTargets.All)] public sealed class DoNotSerializeAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class InspectableAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class InspectorTextAreaAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class InspectorLabelAttribute : Attribute
    {
        public InspectorLabelAttribute(string text) { }
    }

    public class InvalidImplementationException : Exception
    {
        public InvalidImplementationException(string message) : base(message) { }
    }

    public static class ComponentHolderProtocol
    {
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
        }

        public static T GetOrAddComponent<T>(this Component component) where T : Component
        {
            return component.gameObject.GetOrAddComponent<T>();
        }
    }

    public class GraphPointer
    {
        public Bolt.FlowMachine machine { get; protected set; }
        public GameObject gameObject { get { return machine.gameObject; } }
    }

    public sealed class GraphReference : GraphPointer
    {
        internal GraphReference(Bolt.FlowMachine machine) { this.machine = machine; }
    }

    public sealed class GraphStack : GraphPointer
    {
        public GraphStack(Bolt.FlowMachine machine) { this.machine = machine; }

        public GraphReference ToReference() { return new GraphReference(machine); }
    }
}

namespace Bolt
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class UnitCategoryAttribute : Attribute
    {
        public UnitCategoryAttribute(string category) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class UnitTitleAttribute : Attribute
    {
        public UnitTitleAttribute(string title) { }
    }

    [AttributeUsage(AttributeTargets.Class)] public sealed class SpecialUnitAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class PortLabelHiddenAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class NullMeansSelfAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class UnitHeaderInspectableAttribute : Attribute
    {
        public UnitHeaderInspectableAttribute() { }
        public UnitHeaderInspectableAttribute(string label) { }
    }

    public abstract class UnitPort
    {
        public string key { get; internal set; }
        public Unit unit { get; internal set; }
        public abstract bool hasAnyConnection { get; }
    }

    public sealed class ControlInput : UnitPort
    {
        internal Func<Flow, ControlOutput> action;
        internal Func<Flow, IEnumerator> coroutine;
        internal int connections;
        public override bool hasAnyConnection { get { return connections > 0; } }
    }

    public sealed class ControlOutput : UnitPort
    {
        internal ControlInput connection;
        public override bool hasAnyConnection { get { return connection != null; } }
    }

    public sealed class ValueInput : UnitPort
    {
        public Type type { get; internal set; }
        internal object declaredDefault;
        internal bool nullMeansSelf;
        internal ValueOutput connection;
        public override bool hasAnyConnection { get { return connection != null; } }

        public ValueInput NullMeansSelf()
        {
            nullMeansSelf = true;
            return this;
        }

        public ValueInput AllowsNull() { return this; }

        public void SetDefaultValue(object value) { unit.defaultValues[key] = value; }
    }

    public sealed class ValueOutput : UnitPort
    {
        internal Type type;
        internal int connections;
        public override bool hasAnyConnection { get { return connections > 0; } }
    }

    public abstract class Unit
    {
        public FlowGraph graph { get; internal set; }
        public Dictionary<string, object> defaultValues = new Dictionary<string, object>();
        public Dictionary<string, ControlInput> controlInputs = new Dictionary<string, ControlInput>();
        public Dictionary<string, ControlOutput> controlOutputs = new Dictionary<string, ControlOutput>();
        public Dictionary<string, ValueInput> valueInputs = new Dictionary<string, ValueInput>();
        public Dictionary<string, ValueOutput> valueOutputs = new Dictionary<string, ValueOutput>();
        public bool isControlRoot { get; protected set; }

        /// <summary>
        /// Builds the ports anew from the unit's current settings.
        /// </summary>
        public void Define()
        {
            controlInputs.Clear();
            controlOutputs.Clear();
            valueInputs.Clear();
            valueOutputs.Clear();
            Definition();
        }

        protected abstract void Definition();

        T Port<T>(Dictionary<string, T> ports, T port, string key) where T : UnitPort
        {
            port.key = key;
            port.unit = this;
            ports[key] = port;
            return port;
        }

        protected ControlInput ControlInput(string key, Func<Flow, ControlOutput> action)
        {
            return Port(controlInputs, new ControlInput { action = action }, key);
        }

        protected ControlInput ControlInputCoroutine(string key, Func<Flow, IEnumerator> coroutine)
        {
            return Port(controlInputs, new ControlInput { coroutine = coroutine }, key);
        }

        protected ControlInput ControlInputCoroutine(string key, Func<Flow, ControlOutput> action, Func<Flow, IEnumerator> coroutine)
        {
            return Port(controlInputs, new ControlInput { action = action, coroutine = coroutine }, key);
        }

        protected ControlOutput ControlOutput(string key) { return Port(controlOutputs, new ControlOutput(), key); }

        protected ValueInput ValueInput(Type type, string key)
        {
            // An input declared without a default gives the type's zero value or null when read
            // unconnected, for example 0 for int. In Bolt, reading an unconnected input that has
            // no default value throws instead.
            return Port(valueInputs, new ValueInput { type = type, declaredDefault = type.IsValueType ? Activator.CreateInstance(type) : null }, key);
        }

        protected ValueInput ValueInput<T>(string key) { return ValueInput(typeof(T), key); }

        protected ValueInput ValueInput<T>(string key, T @default)
        {
            var port = ValueInput(typeof(T), key);
            port.declaredDefault = @default;
            return port;
        }

        protected ValueOutput ValueOutput<T>(string key) { return Port(valueOutputs, new ValueOutput { type = typeof(T) }, key); }

        /// <summary>
        /// Records nothing, so flows run the same either way. In Bolt it only adds a relation that
        /// the editor uses when it analyses the graph.
        /// </summary>
        protected void Succession(ControlInput source, ControlOutput destination) { }
    }

    public sealed class FlowGraph
    {
        public List<Unit> units = new List<Unit>();

        public void Add(Unit unit)
        {
            unit.graph = this;
            unit.Define();
            units.Add(unit);
        }

        public void Connect(ControlOutput source, ControlInput destination)
        {
            source.connection = destination;
            destination.connections++;
        }

        public void Connect(ValueOutput source, ValueInput destination)
        {
            destination.connection = source;
            source.connections++;
        }
    }

    public interface IEventUnit
    {
        void StartListening(GraphStack stack);
        void StopListening(GraphStack stack);
    }

    /// <summary>
    /// The component that holds a graph; its event units listen while it is enabled.
    /// </summary>
    public class FlowMachine : MonoBehaviour
    {
        public FlowGraph graph = new FlowGraph();

        void OnEnable()
        {
            foreach (var unit in graph.units.OfType<IEventUnit>().ToArray()) unit.StartListening(new GraphStack(this));
        }

        void OnDisable()
        {
            foreach (var unit in graph.units.OfType<IEventUnit>().ToArray()) unit.StopListening(new GraphStack(this));
        }
    }

    public sealed class Flow : IDisposable
    {
        readonly Dictionary<ValueOutput, object> locals = new Dictionary<ValueOutput, object>();

        public GraphStack stack { get; private set; }

        public static Flow New(GraphReference reference) { return new Flow { stack = new GraphStack(reference.machine) }; }

        public object GetValue(ValueInput input)
        {
            object value;
            // A connected input reads only what SetValue stored for that output during this flow.
            // If nothing was stored, it reads null, which NullMeansSelf may turn into the
            // machine's GameObject. Bolt can also compute an output on demand from the function it
            // was declared with, which this ValueOutput has no place for.
            if (input.connection != null)
                locals.TryGetValue(input.connection, out value);
            else if (!input.unit.defaultValues.TryGetValue(input.key, out value))
                value = input.declaredDefault;
            if (value == null && input.nullMeansSelf)
                value = stack.gameObject;
            return value;
        }

        public T GetValue<T>(ValueInput input) { return (T)Convert(GetValue(input), typeof(T)); }

        static object Convert(object value, Type type)
        {
            if (value == null || value is UnityEngine.Object o && !o) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            if (type == typeof(GameObject) && value is Component c) return c.gameObject;
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (value is GameObject go) return go.GetComponent(type);
                if (value is Component comp) return comp.GetComponent(type);
            }
            return System.Convert.ChangeType(value, type);
        }

        public void SetValue(ValueOutput output, object value) { locals[output] = value; }

        /// <summary>
        /// Runs the connected inputs' actions, following the outputs they return.
        /// </summary>
        public void Invoke(ControlOutput output)
        {
            for (var input = output?.connection; input != null; )
            {
                if (input.action == null)
                {
                    throw new InvalidOperationException("Port '" + input.key + "' of " + input.unit.GetType().Name + " can only run in a coroutine flow.");
                }
                input = input.action(this)?.connection;
            }
        }

        public void StartCoroutine(ControlOutput output) { stack.machine.StartCoroutine(Run(output)); }

        /// <summary>
        /// A yielded output runs to its end before the enumerator that yielded it goes on.
        /// </summary>
        IEnumerator Run(ControlOutput output)
        {
            var input = output?.connection;
            while (input != null)
            {
                if (input.coroutine != null)
                {
                    var routine = input.coroutine(this);
                    while (routine.MoveNext())
                    {
                        if (routine.Current is ControlOutput next)
                            yield return Run(next);
                        else
                            yield return routine.Current;
                    }
                    yield break;
                }
                input = input.action(this)?.connection;
            }
        }

        public GraphStack PreserveStack() { return new GraphStack(stack.machine); }

        public void RestoreStack(GraphStack preserved) { stack = new GraphStack(preserved.machine); }

        public void DisposePreservedStack(GraphStack preserved) { }

        public void Dispose() { locals.Clear(); }
    }

    public struct EventHook
    {
        public readonly string name;
        public readonly object target;
        public readonly object tag;

        public EventHook(string name, object target = null, object tag = null)
        {
            this.name = name;
            this.target = target;
            this.tag = tag;
        }

        public override bool Equals(object obj)
        {
            return obj is EventHook h && h.name == name && ReferenceEquals(h.target, target) && Equals(h.tag, tag);
        }

        public override int GetHashCode() { return (name ?? "").GetHashCode(); }
    }

    public static class EventBus
    {
        internal static Dictionary<EventHook, List<Delegate>> handlers = new Dictionary<EventHook, List<Delegate>>();

        public static void Register<TArgs>(EventHook hook, Action<TArgs> handler)
        {
            if (!handlers.TryGetValue(hook, out var list)) handlers[hook] = list = new List<Delegate>();
            list.Add(handler);
        }

        public static void Unregister(EventHook hook, Delegate handler)
        {
            if (handlers.TryGetValue(hook, out var list)) list.Remove(handler);
        }

        public static void Trigger<TArgs>(EventHook hook, TArgs args)
        {
            if (!handlers.TryGetValue(hook, out var list)) return;
            foreach (var h in list.ToArray())
            {
                (h as Action<TArgs>)?.Invoke(args);
            }
        }
    }

    public abstract class EventUnit<TArgs> : Unit, IEventUnit
    {
        readonly Dictionary<FlowMachine, (EventHook, Action<TArgs>)> listening = new Dictionary<FlowMachine, (EventHook, Action<TArgs>)>();

        [DoNotSerialize]
        public ControlOutput trigger { get; private set; }

        protected abstract bool register { get; }

        public virtual EventHook GetHook(GraphReference reference)
        {
            throw new InvalidImplementationException("Missing event hook for '" + this + "'.");
        }

        protected override void Definition()
        {
            isControlRoot = true;
            trigger = ControlOutput("trigger");
        }

        protected virtual void AssignArguments(Flow flow, TArgs args) { }

        public void StartListening(GraphStack stack)
        {
            if (!register || listening.ContainsKey(stack.machine)) return;
            var reference = stack.ToReference();
            var hook = GetHook(reference);
            Action<TArgs> handler = args =>
            {
                var flow = Flow.New(reference);
                AssignArguments(flow, args);
                // The flow is always started as a coroutine on the listening machine. Bolt runs an
                // event's flow synchronously unless the unit's coroutine option is turned on.
                flow.StartCoroutine(trigger);
            };
            EventBus.Register(hook, handler);
            listening[stack.machine] = (hook, handler);
        }

        public void StopListening(GraphStack stack)
        {
            if (listening.TryGetValue(stack.machine, out var entry))
            {
                EventBus.Unregister(entry.Item1, entry.Item2);
                listening.Remove(stack.machine);
            }
        }
    }

    public struct CustomEventArgs
    {
        public readonly string name;
        public readonly object[] arguments;

        public CustomEventArgs(string name, object[] arguments)
        {
            this.name = name;
            this.arguments = arguments;
        }
    }

    public static class CustomEvent
    {
        public static void Trigger(GameObject target, string name, params object[] args)
        {
            EventBus.Trigger(new EventHook("Custom", target), new CustomEventArgs(name, args));
        }
    }
}

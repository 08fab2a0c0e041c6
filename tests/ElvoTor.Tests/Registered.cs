using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Tests.CLIQ;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Tests
{
    // Puts a test's services in the program's registry and, on Dispose, gives back what was there
    // before (the registry itself has no way to take a service out or replace one), and undoes
    // what the test set elsewhere through Undo.
    internal sealed class Registered : IDisposable
    {
        private static readonly Dictionary<Type, object> Registry = (Dictionary<Type, object>)typeof(ServiceLocator)
            .GetField("_eTypes_Objects", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        private static readonly object Absent = new object();
        private readonly Dictionary<Type, object> before = new Dictionary<Type, object>();
        private readonly List<Action> undo = new List<Action>();

        public Registered()
        {
            if (ServiceLocator.Current.GetService<ILogManager>() == null) Add<ILogManager>(new NoLog());
        }

        public Registered Add<T>(T service)
        {
            if (!before.ContainsKey(typeof(T))) before[typeof(T)] = Registry.TryGetValue(typeof(T), out object old) ? old : Absent;
            Registry[typeof(T)] = service;
            return this;
        }

        public Fake<T> Fake<T>() where T : class
        {
            var fake = new Fake<T>();
            Add(fake.Object);
            return fake;
        }

        public Registered Undo(Action action)
        {
            undo.Add(action);
            return this;
        }

        public void Dispose()
        {
            undo.ForEach(action => action());
            foreach (var entry in before)
                if (entry.Value == Absent) Registry.Remove(entry.Key); else Registry[entry.Key] = entry.Value;
        }
    }

    // A program interface whose calls are recorded and answered by the test: a member through
    // On[its name] (given the call's arguments), any other through Answer, else its type's default.
    internal sealed class Fake<T> : RealProxy where T : class
    {
        public readonly List<IMethodCallMessage> Calls = new List<IMethodCallMessage>();
        public readonly Dictionary<string, Func<object[], object>> On = new Dictionary<string, Func<object[], object>>();
        public Func<IMethodCallMessage, object> Answer = call => null;

        public Fake() : base(typeof(T)) { }

        public T Object => (T)GetTransparentProxy();

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            Calls.Add(call);
            Type type = ((MethodInfo)call.MethodBase).ReturnType;
            object result = (On.TryGetValue(call.MethodName, out var answer) ? answer(call.Args) : Answer(call))
                ?? (type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}

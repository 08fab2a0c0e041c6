using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Tests.Jobs.Keys
{
    // A fake of one of the program's interfaces: each member answers through On[name], or with its
    // type's default; every call is recorded by name.
    internal class Fake<T> : RealProxy
    {
        public readonly Dictionary<string, Func<object[], object>> On = new Dictionary<string, Func<object[], object>>();
        public readonly List<string> Calls = new List<string>();

        public Fake() : base(typeof(T)) { }

        public T Object => (T)GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            Calls.Add(method.Name);
            object result = On.TryGetValue(method.Name, out var answer) ? answer(call.Args)
                : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    // Puts services in the program's shared registry for one test and takes them out again.
    internal sealed class Registered : IDisposable
    {
        private static readonly Dictionary<Type, object> registry = (Dictionary<Type, object>)typeof(ServiceLocator)
            .GetField("_eTypes_Objects", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        private readonly List<Type> types = new List<Type>();

        public T Add<T>(object service)
        {
            registry.Remove(typeof(T));
            types.Add(typeof(T));
            return ServiceLocator.Current.RegisterService<T>(service);
        }

        public void Dispose() => types.ForEach(t => registry.Remove(t));
    }
}

// Stands in for Microsoft Excel and its interop assembly (Microsoft.Office.Interop.Excel), which are not available
// here, so that the Office integration (017) compiles and runs.
// The Excel members whose type 017 declares itself (Range, Sheets, Areas in Interop.Excel4.cs) return dynamic here
// (see ExcelInterfaces.cs). Their value is a LateBound: when 017 assigns it to its own interface, the value becomes an
// InterfaceView of that interface, which passes each call on to the stand-in object by member name (a property
// getter get_X to the stand-in's X, an indexer with IndexerName("_Default") to its _Default indexer). A member
// that the stand-in object does not have throws NotSupportedException. Values that such a call returns are viewed
// the same way when the interface member's type is another interface.
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Dynamic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Remoting.Proxies;

    /// <summary>
    /// A stand-in object returned as dynamic; it converts to the caller's interface
    /// </summary>
    internal sealed class LateBound : DynamicObject
    {
        internal LateBound(object target)
        {
            Target = target;
        }

        internal object Target { get; private set; }

        public override bool TryConvert(ConvertBinder binder, out object result)
        {
            result = InterfaceView.As(Target, binder.Type);
            return true;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            PropertyInfo property = Target.GetType().GetProperty(binder.Name, BindingFlags.Public | BindingFlags.Instance);
            if (property == null)
            {
                throw InterfaceView.NotAvailable(Target.GetType(), binder.Name);
            }
            result = property.GetValue(Target, null);
            return true;
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            MethodInfo method = InterfaceView.FindMethod(Target.GetType(), binder.Name, args.Length);
            if (method == null)
            {
                throw InterfaceView.NotAvailable(Target.GetType(), binder.Name);
            }
            result = method.Invoke(Target, args);
            return true;
        }

        public override string ToString()
        {
            return Target.ToString();
        }
    }

    /// <summary>
    /// A view of a stand-in object as an interface that the stand-in assembly cannot name
    /// </summary>
    internal sealed class InterfaceView : RealProxy, IRemotingTypeInfo
    {
        private readonly Type interfaceType;
        private readonly object target;

        private InterfaceView(Type interfaceType, object target) : base(interfaceType)
        {
            this.interfaceType = interfaceType;
            this.target = target;
        }

        public string TypeName
        {
            get { return interfaceType.FullName; }
            set { }
        }

        /// <summary>
        /// The value as type: itself when it is one already, else a view of it as the interface
        /// </summary>
        internal static object As(object value, Type type)
        {
            LateBound lateBound = value as LateBound;
            if (lateBound != null)
            {
                value = lateBound.Target;
            }
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (!type.IsInterface)
            {
                throw new InvalidCastException(string.Format("Excel stand-in: a {0} cannot be used as {1}", value.GetType().Name, type.FullName));
            }
            return new InterfaceView(type, value).GetTransparentProxy();
        }

        internal static MethodInfo FindMethod(Type type, string name, int argumentCount)
        {
            return type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argumentCount);
        }

        internal static NotSupportedException NotAvailable(Type type, string member)
        {
            if (member.StartsWith("get_") || member.StartsWith("set_"))
            {
                member = member.Substring(4);
            }
            string name = type.Name.EndsWith("StandIn") ? type.Name.Substring(0, type.Name.Length - 7) : type.Name;
            return new NotSupportedException(string.Format("Excel stand-in: {0}.{1} is not available", name, member));
        }

        public bool CanCastTo(Type fromType, object o)
        {
            return fromType.IsAssignableFrom(interfaceType);
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            MethodInfo method = (MethodInfo)call.MethodBase;
            try
            {
                object[] args = call.Args;
                object result;
                if (method.DeclaringType == typeof(object))
                {
                    result = method.Invoke(target, args);
                }
                else
                {
                    MethodInfo targetMethod = FindMethod(target.GetType(), method.Name, args.Length);
                    if (targetMethod == null)
                    {
                        throw NotAvailable(target.GetType(), method.Name);
                    }
                    result = targetMethod.Invoke(target, args);
                    if (method.ReturnType.IsInterface)
                    {
                        result = As(result, method.ReturnType);
                    }
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException e)
            {
                return new ReturnMessage(e.InnerException, call);
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, call);
            }
        }
    }
}

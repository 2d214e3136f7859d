// Stand-in for Unity's AndroidJavaClass and AndroidJavaObject bridge: `new
// AndroidJavaClass/AndroidJavaObject(name)` finds the stand-in class marked with that Java name
// (stubs/Android); Call, Call<T>, CallStatic<T> and GetStatic<T> reach its members by name and
// argument count, and an unknown method throws as Java would.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public class JavaClassAttribute : Attribute
    {
        public string Name;
        public JavaClassAttribute(string name) { Name = name; }
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal object m_Target;
        internal Type m_Type;

        internal AndroidJavaObject(object target, Type type) { m_Target = target; m_Type = type; }

        public AndroidJavaObject(string className, params object[] args)
        {
            m_Type = FindClass(className);
            var ctor = m_Type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == args.Length)
                ?? throw new AndroidJavaException("java.lang.NoSuchMethodError: <init> of " + className);
            m_Target = ctor.Invoke(args);
        }

        internal static Type FindClass(string className)
        {
            var type = typeof(AndroidJavaObject).Assembly.GetTypes()
                .FirstOrDefault(t => t.GetCustomAttribute<JavaClassAttribute>()?.Name == className);
            return type ?? throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        protected static object Invoke(Type type, object target, string name, object[] args)
        {
            var flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            // Methods are matched by name and argument count only, the first match is taken, and
            // the arguments are converted to its parameter types. Unity builds the Java signature
            // from the argument types instead.
            var m = type.GetMethods(flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length)
                ?? throw new AndroidJavaException("java.lang.NoSuchMethodError: " + name);
            var ps = m.GetParameters();
            var converted = args.Select((a, i) => a is AndroidJavaObject j ? j.m_Target : Convert.ChangeType(a, ps[i].ParameterType)).ToArray();
            try { return m.Invoke(target, converted); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        protected static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return value == null ? default(T) : (T)(object)new AndroidJavaObject(value, value.GetType());
            return (T)Convert.ChangeType(value, typeof(T));
        }

        public void Call(string methodName, params object[] args) { Invoke(m_Type, m_Target, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(m_Type, m_Target, methodName, args)); }
        public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(m_Type, null, methodName, args)); }

        public T GetStatic<T>(string fieldName)
        {
            var f = m_Type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static)
                ?? throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
            return Wrap<T>(f.GetValue(null));
        }

        /// <summary>
        /// Dispose does nothing here. Unity's Dispose releases the Java object reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base((object)null, FindClass(className)) { }
    }
}

// Stands in for Mono.Android's Java bindings: Java.Lang (Object, Class, Boolean, Math, the
// exceptions the app catches), Java.Lang.Reflect and Java.Util.Locale. There is no Java VM: a
// Class is the CLR type, and its declared Java members are never found.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace Java.Lang
{
    /// <summary>Base of every bound Java object; Handle stays non-zero until Dispose.</summary>
    public class Object : IDisposable
    {
        static long next;

        public IntPtr Handle { get; private set; } = new IntPtr(Interlocked.Increment(ref next));

        public Class Class => new Class(GetType());

        public void Dispose()
        {
            Dispose(true);
            Handle = IntPtr.Zero;
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public sealed class Class : Object
    {
        readonly Type type;

        internal Class(Type type, string name = null)
        {
            this.type = type;
            Name = name ?? type.FullName;
        }

        public string Name { get; }

        public Class Superclass => type.BaseType == null ? null : new Class(type.BaseType);

        public Reflect.Field GetDeclaredField(string name)
        {
            throw new NoSuchFieldException(name);
        }

        public Reflect.Method GetDeclaredMethod(string name, params Class[] parameterTypes)
        {
            throw new NoSuchMethodException(name);
        }
    }

    public sealed class Boolean(bool value) : Object
    {
        public static readonly Class Type = new Class(typeof(bool), "boolean");

        public bool BooleanValue() => value;
    }

    public sealed class Math : Object
    {
        public static long Round(double a) => (long)System.Math.Floor(a + 0.5);
    }

    public class Throwable(string message = null) : System.Exception(message);
    public class Exception(string message = null) : Throwable(message);
    public class RuntimeException(string message = null) : Exception(message);
    public class ReflectiveOperationException(string message = null) : Exception(message);
    public class IllegalAccessException(string message = null) : ReflectiveOperationException(message);
    public class NoSuchFieldException(string message = null) : ReflectiveOperationException(message);
    public class NoSuchMethodException(string message = null) : ReflectiveOperationException(message);
    public class IllegalArgumentException(string message = null) : RuntimeException(message);
}

namespace Java.Lang.Reflect
{
    /// <summary>Stand-in objects have no Java members, so no Field or Method is ever handed out.</summary>
    public abstract class AccessibleObject : Object
    {
        public bool Accessible { get; set; }
    }

    public sealed class Field : AccessibleObject
    {
        Field()
        {
        }

        public Object Get(Object obj) => throw new IllegalAccessException();
    }

    public sealed class Method : AccessibleObject
    {
        Method()
        {
        }

        public Object Invoke(Object receiver, params Object[] args) => throw new IllegalAccessException();
    }

    public class InvocationTargetException(string message = null) : ReflectiveOperationException(message);
}

namespace Java.Util
{
    public sealed class Locale(string language, string country, string script = "") : Java.Lang.Object
    {
        /// <summary>The device's locale: the process culture ("da_DK", "sr_RS_#Latn"); invariant gives en_US.</summary>
        public static Locale Default
        {
            get
            {
                var name = CultureInfo.CurrentCulture.Name;
                if (name.Length == 0)
                    return new Locale("en", "US");
                var parts = name.Split('-');
                var script = parts.Length > 1 && parts[1].Length == 4 ? parts[1] : "";
                var country = parts.Length > (script.Length == 0 ? 1 : 2) ? parts[parts.Length - 1] : "";
                return new Locale(parts[0], country, script);
            }
        }

        /// <summary>As Java writes it: language_COUNTRY, with _#Script after them when there is a script.</summary>
        public override string ToString() =>
            script.Length == 0 ? (country.Length == 0 ? language : language + "_" + country) : language + "_" + country + "_#" + script;

        /// <summary>The BCP 47 tag: language-Script-COUNTRY.</summary>
        public string ToLanguageTag() => string.Join("-", new[] { language, script, country }.Where(p => p.Length > 0));
    }
}

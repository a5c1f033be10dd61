// Stands in for Android's resource system: Android.Runtime's designer attribute and id manager,
// Android.Content.Res (Resources, ColorStateList) and the framework's Android.Resource ids.
// An id is mapped back to (kind, name) from the Resource classes of the loaded assemblies that
// carry ResourceDesignerAttribute; files are read from Resources/<kind>/ beside the app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) => FullName = fullName;

        public string FullName { get; }

        public bool IsApplication { get; set; }
    }

    public static class ResourceIdManager
    {
        static bool done;

        /// <summary>Runs the app's Resource.UpdateIdValues once, which copies its ids into the libraries'.</summary>
        public static void UpdateIdValues()
        {
            if (done)
                return;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var attr = asm.GetCustomAttribute<ResourceDesignerAttribute>();
                if (attr == null || !attr.IsApplication)
                    continue;
                done = true;
                asm.GetType(attr.FullName)?.GetMethod("UpdateIdValues", BindingFlags.Public | BindingFlags.Static)?.Invoke(null, null);
                return;
            }
        }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();
        static readonly Dictionary<int, (string kind, string name)> table = new Dictionary<int, (string, string)>();

        Resources()
        {
        }

        public string GetResourceEntryName(int resid) => Lookup(resid).name;

        public string GetResourceTypeName(int resid) => Lookup(resid).kind;

        public class NotFoundException(string name) : Java.Lang.RuntimeException(name);

        /// <summary>drawable/NAME.png is a BitmapDrawable, drawable/NAME.xml a plain Drawable.</summary>
        internal Drawable LoadDrawable(int id)
        {
            var (kind, name) = Lookup(id);
            var png = FindFile(kind, name, ".png");
            if (png != null)
                return new BitmapDrawable(this, BitmapFactory.DecodeFile(png));
            if (FindFile(kind, name, ".xml") != null)
                return new Drawable();
            throw new NotFoundException($"Resource ID #0x{id:x8} ({kind}/{name}) has no file");
        }

        internal static (string kind, string name) Lookup(int id)
        {
            lock (table)
            {
                if (!table.TryGetValue(id, out var entry))
                {
                    Scan();
                    if (!table.TryGetValue(id, out entry))
                        throw new NotFoundException($"Resource ID #0x{id:x8}");
                }
                return entry;
            }
        }

        /// <summary>The id of kind/name, or -1 when no designer has it.</summary>
        internal static int FindId(string kind, string name)
        {
            lock (table)
            {
                for (int pass = 0; pass < 2; pass++)
                {
                    foreach (var e in table)
                        if (e.Value.kind == kind && e.Value.name == name)
                            return e.Key;
                    Scan();
                }
                return -1;
            }
        }

        static void Scan()
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var attr = asm.GetCustomAttribute<Runtime.ResourceDesignerAttribute>();
                var type = attr == null ? null : asm.GetType(attr.FullName);
                if (type == null)
                    continue;
                foreach (var nested in type.GetNestedTypes())
                {
                    var kind = nested.Name.ToLowerInvariant();
                    foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                        if (f.FieldType == typeof(int))
                            table.TryAdd((int)f.GetValue(null), (kind, f.Name));
                }
            }
        }

        /// <summary>Resources/KIND[-qualifier]/NAME.EXT beside the app, names matched ignoring case.</summary>
        internal static string FindFile(string kind, string name, params string[] extensions)
        {
            var root = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
            if (!Directory.Exists(root))
                return null;
            // Android picks the qualifier folder that best fits the device; here the shortest
            // folder name wins, so drawable comes before drawable-hdpi.
            var dirs = Directory.GetDirectories(root)
                .Where(d => { var n = System.IO.Path.GetFileName(d); return n == kind || n.StartsWith(kind + "-"); })
                .OrderBy(d => d.Length);
            foreach (var dir in dirs)
                foreach (var file in Directory.GetFiles(dir))
                {
                    var fileName = System.IO.Path.GetFileName(file);
                    // Android matches resource file names exactly, and they must be lowercase;
                    // this stub ignores case.
                    if (extensions.Any(ext => string.Equals(fileName, name + ext, StringComparison.OrdinalIgnoreCase)))
                        return file;
                }
            return null;
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
        readonly int[][] states;
        readonly int[] colors;

        public ColorStateList(int[][] states, int[] colors) => (this.states, this.colors) = (states, colors);

        /// <summary>The colour of the first state spec the set satisfies (a negative entry must be absent).</summary>
        public int GetColorForState(int[] stateSet, int defaultColor)
        {
            for (int i = 0; i < states.Length; i++)
                if (states[i].All(s => s > 0 ? stateSet.Contains(s) : !stateSet.Contains(-s)))
                    return colors[i];
            return defaultColor;
        }
    }
}

namespace Android
{
    public sealed class Resource
    {
        public sealed class Attribute
        {
            public const int StateEnabled = 16842910;
            public const int StateChecked = 16842912;
        }
    }
}

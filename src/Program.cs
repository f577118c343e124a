using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace CALLEMEX
{
    /// <summary>The start: writes a new gear set design, or loads one, runs a command on it and prints its property sheets.</summary>
    public static class Program
    {
        public const string Usage =
            "usage: CALLEMEX.exe DESIGN.xml [COMMAND]   load a gear set design, run COMMAND on it, print its properties\n" +
            "       CALLEMEX.exe new KIND DESIGN.xml    write a new design of KIND";

        public static int Main(string[] args)
        {
            if (args.Length == 3 && args[0] == "new")
                return New(args[1], args[2]);
            if (args.Length == 1 || args.Length == 2)
                return Show(args[0], args.Length == 2 ? args[1] : null);
            Console.WriteLine(Usage);
            return args.Length == 0 ? 0 : 2;
        }

        private static int New(string kind, string path)
        {
            if (!DCU.AllKnownElementNames.TryGetValue(kind, out var entry))
            {
                Console.Error.WriteLine("unknown kind " + kind + "; the kinds are: " + string.Join(", ", DCU.AllKnownElementNames.Keys));
                return 2;
            }
            Type type = ((GDV<Func<XmlElement, DCU>>)entry).GT;
            DCU design;
            if (type == typeof(PWU))
                design = PWU.LUFT(2, LDM.LYY, RHM.Instance.AFV);
            else if (type == typeof(QOU))
            {
                // A concept set is read from a design's element: that of a new cylindrical pair.
                using (var document = new RQV())
                {
                    PWU.LUFT(2, LDM.LYY, RHM.Instance.AFV).writeTo(document.UD);
                    document.UD.DocumentElement.SetAttribute("Type", kind);
                    design = DCU.CreateObject(document);
                }
            }
            else if (type.GetConstructor(new[] { typeof(LDM) }) is ConstructorInfo withSettings)
                design = (DCU)withSettings.Invoke(new object[] { LDM.LYY });
            else
                design = (DCU)Activator.CreateInstance(type);
            design.writeTo(path);
            Console.WriteLine("wrote " + kind + " to " + path);
            return 0;
        }

        private static int Show(string path, string command)
        {
            DCU design = DCU.CreateObject(path);
            if (command != null)
            {
                // A command is a method of the design that carries an ApiName and needs no arguments.
                MethodInfo method = design.GetType().GetMethods().FirstOrDefault(m =>
                    m.GetCustomAttributes(typeof(WUL), true).OfType<WUL>().Any(a => a.ApiName == command) && m.GetParameters().All(p => p.IsOptional));
                if (method == null)
                {
                    Console.Error.WriteLine("no command " + command + " on " + design.GetType().Name);
                    return 2;
                }
                object result = method.Invoke(design, method.GetParameters().Select(p => p.DefaultValue).ToArray());
                if (result is DCU other)
                    design = other;
            }
            Print(design.Name, design);
            foreach (JCU gear in design.Gears)
                Print(gear.Name, gear);
            foreach (CCU mesh in design.OrderedMeshes)
                Print(mesh.Name, mesh);
            return 0;
        }

        private static SFL Label(PropertyInfo property) => property.GetCustomAttributes(typeof(SFL), true).OfType<SFL>().FirstOrDefault();

        // Prints the SFL-labelled properties of an object; those tied to licensed features show only when licensed.
        private static void Print(string title, object item)
        {
            Console.WriteLine("[" + title + "]");
            foreach (PropertyInfo property in item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                SFL label = Label(property);
                if (label == null || property.GetIndexParameters().Length > 0 || typeof(AOV).IsAssignableFrom(property.PropertyType))
                    continue;
                if (label.Features.Length > 0 && !label.Features.Any(feature => WOL.CT(feature)))
                    continue;
                string text;
                try
                {
                    object value = property.GetValue(item);
                    text = value is IEnumerable list && !(value is string) ? list.Cast<object>().Count() + " items" : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (TargetInvocationException e)
                {
                    text = "(" + e.InnerException?.Message + ")";
                }
                Console.WriteLine("  " + label.Name + (string.IsNullOrEmpty(label.Symbol) ? "" : " [" + label.Symbol + "]") + " = " + text);
            }
        }
    }
}

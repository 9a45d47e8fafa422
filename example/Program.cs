// Does the host's part: opens a model file as the current document, runs the nodes and prints
// every output. Usage: dotnet run --project example -- MODEL ROCO_PARAMETER SELMELIO_PARAMETER
using Autodesk.DesignScript.Runtime;
using Autodesk.Revit.DB;
using RevitServices.Persistence;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace WelroRel.Example
{
    public static class Program
    {
        /// <summary>
        /// Expects three arguments in order: the model file, the ROCO parameter and the Selmelio
        /// parameter. Fewer than three throw IndexOutOfRangeException. Each node's result feeds the
        /// next, as a graph would wire them.
        /// </summary>
        public static void Main(string[] args)
        {
            // The document must be set before any node runs, because the nodes read it from
            // DocumentManager and do not take it as an argument.
            DocumentManager.Instance.CurrentDBDocument = Open(args[0]);
            string rocoParameter = args[1], selmelioParameter = args[2];

            List<ROCOElementInfo> roco = ROCOSelection.ROCOElementsByParameter();
            Console.WriteLine("ROCOElementsByParameter");
            Print(roco);

            Dictionary<string, object> logicals = ROCOSelection.Logicals(roco, rocoParameter);
            PrintPorts(typeof(ROCOSelection), "Logicals", logicals, output => Print((List<ROCOElementInfo>)output));

            // Only the Logical port of Logicals is passed on. It comes back as object and must be
            // cast to the list type.
            Dictionary<string, object> conform = ROCOSelection.ConformTypeAndParameter((List<ROCOElementInfo>)logicals["Logical"], rocoParameter);
            PrintPorts(typeof(ROCOSelection), "ConformTypeAndParameter", conform, output =>
            {
                // The ports of ConformTypeAndParameter hold two shapes: a grouping by parameter
                // value and then by element name, and lists of messages per value. Any other
                // output makes the second cast throw InvalidCastException.
                if (output is Dictionary<string, Dictionary<string, List<ROCOElementInfo>>> structure)
                    foreach (var value in structure)
                        foreach (var name in value.Value)
                            Console.WriteLine($"    {value.Key} -> {name.Key} -> {string.Join(", ", name.Value.Select(e => e.Id))}");
                else
                    foreach (var value in (Dictionary<string, List<string>>)output)
                        Console.WriteLine($"    {value.Key} -> {string.Join("; ", value.Value)}");
            });

            List<SelmelioElementInfo> selmelio = SelmelioSelection.SelmelioElementsByParameter();
            Console.WriteLine("SelmelioElementsByParameter");
            Print(selmelio);

            PrintPorts(typeof(SelmelioSelection), "Logicals", SelmelioSelection.Logicals(selmelio, selmelioParameter), output => Print((List<SelmelioElementInfo>)output));
        }

        // One element a line: view name|element id|element name|Name=Value;Name=Value. A name with
        // no '=' is a parameter with no value. The first view named is the active view.
        static Document Open(string path)
        {
            var doc = new Document();
            var views = new Dictionary<string, View>();
            // Blank or whitespace-only lines are skipped. A line with fewer than four fields
            // throws IndexOutOfRangeException, and a non-numeric id throws FormatException from
            // long.Parse.
            foreach (string line in File.ReadLines(path).Where(l => l.Trim() != ""))
            {
                string[] fields = line.Split('|');
                if (!views.TryGetValue(fields[0], out View view))
                {
                    // View ids count down from -1 and are taken before the view is added, so the
                    // first view named gets -1 and the second gets -2.
                    view = views[fields[0]] = new View(new ElementId(-views.Count - 1));
                    doc.Views.Add(view);
                }
                // For A=1;B;C=x=y, A gets "1", B gets null and C gets "x=y", since only the first
                // '=' splits. A= gives an empty string rather than null, and empty entries from ;;
                // are dropped.
                var parameters = fields[3].Split(';', StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => p.Split('=', 2))
                    .Select(p => new Parameter(p[0], p.Length > 1 ? p[1] : null))
                    .ToList();
                view.Elements.Add(new Element(new ElementId(long.Parse(fields[1])), fields[2], parameters));
            }
            // Views are added in the order they first appear, so index 0 is the first view named.
            // An empty file throws ArgumentOutOfRangeException here.
            doc.ActiveView = doc.Views[0];
            return doc;
        }

        static void Print(List<ROCOElementInfo> elements)
        {
            foreach (ROCOElementInfo e in elements)
                PrintElement(e.Id, e.Name, e.FamilyName, e.ROCOParameters);
        }

        static void Print(List<SelmelioElementInfo> elements)
        {
            foreach (SelmelioElementInfo e in elements)
                PrintElement(e.Id, e.Name, e.FamilyName, e.OwvParameters);
        }

        static void PrintElement(ElementId id, string name, string familyName, Dictionary<string, string> parameters)
        {
            Console.WriteLine($"    {id} {name} ({familyName}): {string.Join(", ", parameters.Select(p => $"{p.Key}={p.Value}"))}");
        }

        // Names each output by the ports of the method's [MultiReturn], read as the host reads them.
        static void PrintPorts(Type type, string method, Dictionary<string, object> result, Action<object> print)
        {
            // GetMethod looks the method up by name alone, so an overloaded name would throw
            // AmbiguousMatchException. A method without the attribute gives null and fails at
            // ports.Keys. Outputs print in the attribute's key order, and a key missing from the
            // result throws KeyNotFoundException.
            MultiReturnAttribute ports = type.GetMethod(method).GetCustomAttribute<MultiReturnAttribute>();
            foreach (string port in ports.Keys)
            {
                Console.WriteLine($"{type.Name}.{method} [{port}]");
                print(result[port]);
            }
        }
    }
}

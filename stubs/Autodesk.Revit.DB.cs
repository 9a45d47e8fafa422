// Stand-in for the CAD host's database API (Autodesk.Revit.DB), which runs only inside the CAD
// program: the members that WelroRel calls, plus what a host needs to put a document together.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ElementId
    {
        private readonly long _value;
        public ElementId(long value) { _value = value; }
        public override bool Equals(object obj) { return obj is ElementId other && other._value == _value; }
        public override int GetHashCode() { return _value.GetHashCode(); }
        public override string ToString() { return _value.ToString(); }
    }

    public class Definition
    {
        public Definition(string name) { Name = name; }
        public string Name { get; }
    }

    public class Parameter
    {
        private readonly object _value;
        /// <summary>A null value is a parameter with no value.</summary>
        public Parameter(string name, object value = null)
        {
            Definition = new Definition(name);
            _value = value;
        }
        public Definition Definition { get; }
        public string AsString() { return _value as string; }
        /// <summary>
        /// The stub just calls ToString on the stored value. In Revit, AsValueString formats the
        /// value with the document's display units.
        /// </summary>
        public string AsValueString() { return _value?.ToString(); }
    }

    public class Element
    {
        public Element(ElementId id, string name, IList<Parameter> parameters)
        {
            Id = id;
            Name = name;
            Parameters = parameters;
        }
        public ElementId Id { get; }
        public string Name { get; }
        public IList<Parameter> Parameters { get; }
        public IList<Parameter> GetParameters(string name)
        {
            return Parameters.Where(p => p.Definition.Name == name).ToList();
        }
    }

    public class View
    {
        public View(ElementId id) { Id = id; }
        public ElementId Id { get; }
        /// <summary>The elements this view shows.</summary>
        public List<Element> Elements { get; } = new List<Element>();
    }

    public class Document
    {
        public List<View> Views { get; } = new List<View>();
        public View ActiveView { get; set; }
    }

    public class FilteredElementCollector
    {
        private readonly List<Element> _elements;
        public FilteredElementCollector(Document document, ElementId viewId)
        {
            // The stub hands back everything the view's list holds, while Revit's view collector
            // gathers the elements visible in that view.
            _elements = document.Views.First(v => v.Id.Equals(viewId)).Elements;
        }
        public IList<Element> ToElements() { return _elements.ToList(); }
    }
}

using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq; // LINQ for querying collections

namespace WelroRel
{
    public class ROCOElementInfo
    {
        private ElementId _id; // Store ElementId
        private Element _revitDBElement;
        private string _name;
        private string _familyName;
        // Dictionary to store ROCO parameters
        private Dictionary<string, string> _ROCOParameters;
        /// <summary>
        /// Wraps one element with its family value and the text values of its parameters whose
        /// names contain "ROCO". p must be non-null, since its value string is read here.
        /// </summary>
        public ROCOElementInfo(ElementId id, string name, Parameter p, Element e)
        {
            _id = id;
            _revitDBElement = e;
            _name = name;
            _familyName = p.AsValueString();

            // Initialize the dictionary and populate it with ROCO parameters
            if (_ROCOParameters == null)
                _ROCOParameters = new Dictionary<string, string>();

            // The dictionary must exist before this call, because the filter adds straight into
            // it.
            GetROCOParameters(e);
        }
        public ElementId Id { get { return _id; } }

        public string Name { get { return _name; } }

        public string FamilyName { get { return _familyName; } }

        public Element element { get { return _revitDBElement; } }
        public Dictionary<string, string> ROCOParameters { get { return _ROCOParameters; } }

        /// <summary>
        /// Only the first parameter of each name is kept, and parameters with no string value are
        /// skipped. Because of that, later lookups by name can fail even when the element has the
        /// parameter.
        /// </summary>
        private void GetROCOParameters(Element e)
        {
            // Iterate through instance parameters
            foreach (Parameter p in e.Parameters)
            {
                // This is a case-sensitive substring match on the parameter name.
                if (p.Definition.Name.Contains("ROCO"))  // filter by parameter name
                {
                    // Check if the dictionary already contains the key
                    if (!_ROCOParameters.ContainsKey(p.Definition.Name))
                    {
                        // Get the parameter value
                        string paramValue = p.AsString() ?? p.AsValueString(); // AsString might return null, AsValueString is more general
                        if (paramValue != null)
                        {
                            _ROCOParameters.Add(p.Definition.Name, paramValue);
                        }
                    }
                }
            }
        }
    }
}

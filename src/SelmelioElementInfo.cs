using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq; // LINQ for querying collections

namespace WelroRel
{
    public class SelmelioElementInfo
    {
        private ElementId _id; // Store ElementId
        private Element _revitDBElement;
        private string _name;
        private string _familyName;
        // Dictionary to store OWV parameters
        private Dictionary<string, string> _owvParameters;
        /// <summary>
        /// Wraps one element with its family value and the text values of its parameters whose
        /// names contain "SDEV" or "OWV". p must be non-null, since its value string is read here.
        /// </summary>
        public SelmelioElementInfo(ElementId id, string name, Parameter p, Element e)
        {
            _id = id;
            _revitDBElement = e;
            _name = name;
            _familyName = p.AsValueString();

            // Initialize the dictionary and populate it with OWV parameters
            if (_owvParameters == null)
                _owvParameters = new Dictionary<string, string>();

            // The dictionary must exist before this call, because the filter adds straight into
            // it.
            GetOWVSDEVParameters(e);
        }
        public ElementId Id { get { return _id; } }

        public string Name { get { return _name; } }

        public string FamilyName { get { return _familyName; } }
        public Element element { get { return _revitDBElement; } }
        public Dictionary<string, string> OwvParameters { get { return _owvParameters; } }
        /// <summary>
        /// Keeps the first parameter found for each name, so a later parameter with the same name
        /// is skipped. Parameters that yield no string at all are left out, so a missing key can
        /// also mean "no value".
        /// </summary>
        private void GetOWVSDEVParameters(Element e)
        {
            foreach (Parameter p in e.Parameters)
            {
                // The name match is case-sensitive and a substring match, so a name like "XOWV1"
                // is picked up too.
                if (p.Definition.Name.Contains("SDEV") || p.Definition.Name.Contains("OWV"))  // filter by parameter name
                {
                    // Check if the dictionary already contains the key
                    if (!_owvParameters.ContainsKey(p.Definition.Name))
                    {
                        // Get the parameter value
                        string paramValue = p.AsString() ?? p.AsValueString(); // AsString might return null, AsValueString is more general
                        if (paramValue != null)
                        {
                            _owvParameters.Add(p.Definition.Name, paramValue);
                        }
                    }
                }
            }
        }
    }
}

/*
 * Collects the elements of the active view that have a "Family" parameter and wraps each in a
 * ROCOElementInfo, which keeps only parameters whose names contain "ROCO" and have a non-null
 * value. The list returned by ROCOElementsByParameter is the input that Logicals and
 * ConformTypeAndParameter expect. Logicals splits elements by whether a named parameter holds a
 * non-empty value. ConformTypeAndParameter groups elements by that parameter's value and then by
 * element name. It also reports, per value, which ROCO parameter names are not shared by all
 * elements in that group.
 */
namespace WelroRel
{
    using Autodesk.DesignScript.Runtime;
    using Autodesk.Revit.DB;
    using RevitServices.Persistence;
    using System;

    using System.Collections.Generic;
    using System.Linq;

    public class ROCOSelection
    {
        public static List<ROCOElementInfo> ROCOElementsByParameter()
        {
            Document doc = DocumentManager.Instance.CurrentDBDocument;
            // Passing the active view's id limits the collector to elements visible in that view,
            // so the result changes with whichever view is active when the node runs.
            FilteredElementCollector collector = new FilteredElementCollector(doc, doc.ActiveView.Id); // Elements from the active view
            IList<Element> revitDBelements = collector.ToElements();

            List<ROCOElementInfo> revitDBelementInfo = new List<ROCOElementInfo>();
            foreach (Element e in revitDBelements)
            {
                // Elements without a "Family" parameter are skipped, because ROCOElementInfo reads
                // the family name from the parameter passed to it.
                if (e.GetParameters("Family").Count > 0)
                {
                    ROCOElementInfo elementInfo = new ROCOElementInfo(e.Id, e.Name, e.GetParameters("Family")[0], e);

                    revitDBelementInfo.Add(elementInfo);
                }
            }
            return revitDBelementInfo;
        }

        /// <summary>
        /// The MultiReturn names must match the keys of the returned dictionary so that each list
        /// appears on its own output port.
        /// </summary>
        [MultiReturn(new[] { "Logical", "Non Logical" })]
        public static Dictionary<string, object> Logicals(List<ROCOElementInfo> ROCOElements, string ParameterName)
        {
            List<ROCOElementInfo> logicalROCOParameterBased = new List<ROCOElementInfo>();
            List<ROCOElementInfo> revitDBelementInfoNonLogical = new List<ROCOElementInfo>();

            foreach (ROCOElementInfo e in ROCOElements) // Directly iterate over Elements
            {
                // Check for ROCO parameter
                if (e.ROCOParameters.ContainsKey(ParameterName))
                {
                    string ROCOValue = e.ROCOParameters[ParameterName];
                    // An element whose parameter exists but is an empty string counts as
                    // non-logical, just like one lacking the parameter.
                    if (ROCOValue == null || ROCOValue == "") // Check for null or empty
                    {
                        revitDBelementInfoNonLogical.Add(e);
                    }
                    else
                    {
                        logicalROCOParameterBased.Add(e);
                    }
                }
                else
                {
                    revitDBelementInfoNonLogical.Add(e);
                }
            }

            // Every input element lands in exactly one of the two lists, so their counts add up to
            // the input count.
            var result = new Dictionary<string, object>
            {
                { "Logical", logicalROCOParameterBased },
                { "Non Logical", revitDBelementInfoNonLogical }
            };

            return result;
        }
        [MultiReturn(new[] { "Structure", "Conformity" })]
        public static Dictionary<string, object> ConformTypeAndParameter(List<ROCOElementInfo> ROCOElements, string ParameterName)
        {
            // 1) Build the nested dictionary: ParamValue → (TypeName → List<ROCOElementInfo>)
            var TypeNameParameterValues = new Dictionary<string, Dictionary<string, List<ROCOElementInfo>>>();

            foreach (var e in ROCOElements)
            {
                // Every element must carry ParameterName among its ROCO parameters; a missing key
                // makes the indexer throw KeyNotFoundException rather than skip the element.
                string paramValue = e.ROCOParameters[ParameterName];

                // Elements sharing a parameter value go into one outer bucket, and within it
                // elements with the same Name share a list, e.g. values "A","A","B" with names
                // "W1","W2","W1" give A→{W1,W2}, B→{W1}.
                if (TypeNameParameterValues.ContainsKey(paramValue))
                {
                    // Fetch the sub-category for this ParameterValue
                    var typeMap = TypeNameParameterValues[paramValue];

                    if (typeMap.ContainsKey(e.Name))
                        typeMap[e.Name].Add(e);
                    else
                        typeMap.Add(e.Name, new List<ROCOElementInfo> { e });
                }
                else
                {
                    // Brand-new ParameterValue → create a new sub-dictionary
                    var valueCategory = new List<ROCOElementInfo> { e };
                    var valueSubCategory = new Dictionary<string, List<ROCOElementInfo>>();
                    valueSubCategory.Add(e.Name, valueCategory);
                    TypeNameParameterValues.Add(paramValue, valueSubCategory);
                }
            }

            // 2) Build the Conformity dictionary: ParamValue → List<string> of warnings
            var TypeNameParameterConformity = new Dictionary<string, List<string>>();

            // For each “ParameterValue” bucket
            foreach (var outer in TypeNameParameterValues)
            {
                // Warnings are collected per parameter value, so each outer bucket gets its own
                // reference key set and list.
                var ConformityList = new List<string>();

                // We’ll track the “reference” parameter‐key set from the first element we encounter.
                var referenceKeys = new List<string>();

                // Loop over each TypeName bucket
                foreach (var inner in outer.Value)
                {
                    // Loop over each ROCOElementInfo in that TypeName bucket
                    foreach (var info in inner.Value)
                    {
                        // If the first element has no ROCO keys, referenceKeys stays empty and the
                        // next element becomes the reference instead. Each later element is
                        // compared only against this reference, not against the others.
                        if (referenceKeys.Count == 0)
                        {
                            // First time: populate referenceKeys from this element's parameter keys
                            referenceKeys.AddRange(info.ROCOParameters.Select(kv => kv.Key));
                        }
                        else
                        {
                            // For each key in this element’s dictionary or in the reference, warn if
                            // the other one lacks it: reference {A,B} against {A} reports B, and
                            // reference {A} against {A,C} reports C.
                            foreach (var elementParameter in info.ROCOParameters.Keys.Union(referenceKeys))
                            {
                                if (!referenceKeys.Contains(elementParameter) || !info.ROCOParameters.ContainsKey(elementParameter))
                                {
                                    string warning = $"Non Conform for {elementParameter}";
                                    // A key missing from several elements is still reported once
                                    // per bucket.
                                    if (!ConformityList.Contains(warning))
                                    {
                                        ConformityList.Add(warning);
                                    }
                                }
                            }
                        }
                    }
                }
                // A bucket with no warnings, including one holding a single element, is marked
                // with the single entry "Conform", so every value key always maps to a non-empty
                // list.
                if (ConformityList.Count == 0)
                    TypeNameParameterConformity.Add(outer.Key, new List<string> { "Conform" });
                else
                    TypeNameParameterConformity.Add(outer.Key, ConformityList);
            }

            // 3) Combine into final MultiReturn structure
            var result = new Dictionary<string, object>
            {
                { "Structure", TypeNameParameterValues },
                { "Conformity", TypeNameParameterConformity }
            };

            return result;
        }
    }
}

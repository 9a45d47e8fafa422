/*
 * Collects the elements of the active view that have a "Family" parameter and wraps each in a
 * SelmelioElementInfo. The wrapper keeps the parameters whose names contain "SDEV" or "OWV" and
 * have a non-null value. Logicals then splits such a list by whether a given parameter holds a
 * non-empty value.
 */
namespace WelroRel
{
    using Autodesk.DesignScript.Runtime;
    using Autodesk.Revit.DB;
    using RevitServices.Persistence;

    using System.Collections.Generic;
    using System.Linq;

    public class SelmelioSelection
    {
        public static List<SelmelioElementInfo> SelmelioElementsByParameter()
        {
            Document doc = DocumentManager.Instance.CurrentDBDocument;
            FilteredElementCollector collector = new FilteredElementCollector(doc, doc.ActiveView.Id); // Elements from the active view
            IList<Element> revitDBelements = collector.ToElements();

            List<SelmelioElementInfo> revitDBelementInfo = new List<SelmelioElementInfo>();
            foreach (Element e in revitDBelements)
            {
                // Elements lacking a "Family" parameter are left out, since the wrapper takes its
                // family name from that parameter.
                if (e.GetParameters("Family").Count > 0)
                {
                    SelmelioElementInfo elementInfo = new SelmelioElementInfo(e.Id, e.Name, e.GetParameters("Family")[0], e);

                    revitDBelementInfo.Add(elementInfo);
                }
            }
            return revitDBelementInfo;
        }
        /// <summary>
        /// The two MultiReturn names are the keys of the returned dictionary and become separate
        /// output ports.
        /// </summary>
        [MultiReturn(new[] { "Logical", "Non Logical" })]
        public static Dictionary<string, object> Logicals(List<SelmelioElementInfo> SelmelioElements, string ParameterName)
        {
            List<SelmelioElementInfo> logicalSDEVOWVParameterBased = new List<SelmelioElementInfo>();
            List<SelmelioElementInfo> revitDBelementInfoNonLogical = new List<SelmelioElementInfo>();

            foreach (SelmelioElementInfo e in SelmelioElements) // Directly iterate over Elements
            {
                // Check for SDEV parameter
                if (e.OwvParameters.ContainsKey(ParameterName))
                {
                    string sdevValue = e.OwvParameters[ParameterName];
                    // An empty string places the element in the non-logical list, the same as a
                    // missing parameter.
                    if (sdevValue == null || sdevValue == "") // Check for null or empty
                    {
                        revitDBelementInfoNonLogical.Add(e);
                    }
                    else
                    {
                        logicalSDEVOWVParameterBased.Add(e);
                    }
                }
                else
                {
                    // ParameterName is matched exactly against the stored names, so a name that
                    // differs in case or spacing sends every element here.
                    revitDBelementInfoNonLogical.Add(e);
                }
            }

            var result = new Dictionary<string, object>
            {
                { "Logical", logicalSDEVOWVParameterBased },
                { "Non Logical", revitDBelementInfoNonLogical }
            };

            return result;
        }
    }
}

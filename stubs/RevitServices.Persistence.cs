// Stand-in for the visual-programming host's RevitServices.Persistence: the host sets the
// document that it has open, and the nodes read it from here.
using Autodesk.Revit.DB;

namespace RevitServices.Persistence
{
    public class DocumentManager
    {
        public static DocumentManager Instance { get; } = new DocumentManager();
        public Document CurrentDBDocument { get; set; }
    }
}

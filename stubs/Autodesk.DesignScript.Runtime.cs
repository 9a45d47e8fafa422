// Stand-in for the visual-programming host's Autodesk.DesignScript.Runtime: a node method marked
// with this attribute returns a dictionary whose keys, kept here, are the node's output ports.
using System;

namespace Autodesk.DesignScript.Runtime
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MultiReturnAttribute : Attribute
    {
        public MultiReturnAttribute(string[] keys) { Keys = keys; }
        public string[] Keys { get; }
    }
}

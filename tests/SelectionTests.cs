/*
 * The constructor builds one document and sets it as DocumentManager's current document, and the
 * tests check the ROCO and Selmelio nodes against it. xUnit runs the constructor before each test,
 * so every test starts from the same two views: the active one with elements 1 to 7 and another
 * with element 8. The nodes are chained as a host would chain them: the collection nodes feed
 * Logicals, and its Logical port feeds ConformTypeAndParameter.
 */
using Autodesk.Revit.DB;
using RevitServices.Persistence;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace WelroRel.Tests
{
    public class SelectionTests
    {
        // Sets the document as the host does: the active view shows elements 1 to 7, another view 8.
        public SelectionTests()
        {
            var active = new View(new ElementId(100));
            // Wall A covers the edge cases of reading parameters: two Family values, a duplicate
            // ROCO_Type, lower-case prefixes, parameters with no value, and a number.
            active.Elements.Add(E(1, "Wall A", P("Family", "Basic Wall"), P("Family", "Other"),
                P("ROCO_Type", "T1"), P("roco_low", "x"), P("ROCO_Type", "dup"), P("ROCO_Blank"), P("ROCO_Num", 12),
                P("SDEV_Code", "S1"), P("XOWV1", "o"), P("owv_low", "x"), P("OWV_Blank")));
            // Loose has no Family parameter, and the collection tests expect it to be left out.
            active.Elements.Add(E(2, "Loose", P("ROCO_Type", "T9"), P("SDEV_Code", "S9")));
            // Empty sets ROCO_Type and SDEV_Code to the empty string, and the Logicals tests
            // expect it under Non Logical.
            active.Elements.Add(E(3, "Empty", P("Family", "F"), P("ROCO_Type", ""), P("SDEV_Code", "")));
            active.Elements.Add(E(4, "Bare", P("Family", "F")));
            // The two Wall B elements differ only in ROCO_Extra. They check that elements sharing
            // a name are grouped together, and that a difference is reported once.
            active.Elements.Add(E(5, "Wall B", P("Family", "F"), P("ROCO_Type", "T1"), P("ROCO_Extra", "a")));
            active.Elements.Add(E(6, "Wall B", P("Family", "F"), P("ROCO_Type", "T1"), P("ROCO_Extra", "b")));
            active.Elements.Add(E(7, "Door", P("Family", "F"), P("ROCO_Type", "T2"), P("SDEV_Code", "S2")));
            var other = new View(new ElementId(101));
            // Element 8 sits in a view that is not active, so no collection result may contain it.
            other.Elements.Add(E(8, "Hidden", P("Family", "F"), P("ROCO_Type", "T1"), P("SDEV_Code", "S1")));
            var doc = new Document { ActiveView = active };
            doc.Views.Add(active);
            doc.Views.Add(other);
            DocumentManager.Instance.CurrentDBDocument = doc;
        }

        static Element E(long id, string name, params Parameter[] parameters) { return new Element(new ElementId(id), name, parameters); }
        static Parameter P(string name, object value = null) { return new Parameter(name, value); }
        /// <summary>
        /// Ids builds fresh ElementIds to compare against. This works because the stub's ElementId
        /// compares by value.
        /// </summary>
        static ElementId[] Ids(params long[] ids) { return ids.Select(i => new ElementId(i)).ToArray(); }

        [Fact]
        public void ROCOElementsByParameterCollectsTheActiveViewsElementsWithFamily()
        {
            var infos = ROCOSelection.ROCOElementsByParameter();

            // Ids 2 (no Family) and 8 (other view) are absent, and the rest keep the view's order.
            Assert.Equal(Ids(1, 3, 4, 5, 6, 7), infos.Select(i => i.Id));
            Assert.Equal("Wall A", infos[0].Name);
            // Wall A has two Family parameters, and the first, Basic Wall, is expected.
            Assert.Equal("Basic Wall", infos[0].FamilyName);
            Assert.Same(DocumentManager.Instance.CurrentDBDocument.ActiveView.Elements[0], infos[0].element);
            // Only ROCO_Type and ROCO_Num are expected. roco_low fails the case-sensitive prefix,
            // ROCO_Blank has no value, the second ROCO_Type gives way to the first, and the number
            // 12 comes back as the string "12".
            Assert.Equal(new Dictionary<string, string> { { "ROCO_Type", "T1" }, { "ROCO_Num", "12" } }, infos[0].ROCOParameters);
        }

        [Fact]
        public void SelmelioElementsByParameterCollectsSDEVAndOWVParameters()
        {
            var infos = SelmelioSelection.SelmelioElementsByParameter();

            Assert.Equal(Ids(1, 3, 4, 5, 6, 7), infos.Select(i => i.Id));
            Assert.Equal("Basic Wall", infos[0].FamilyName);
            // XOWV1 is expected even though OWV is not at its start. owv_low and OWV_Blank are not
            // expected, one for its lower case and one for having no value.
            Assert.Equal(new Dictionary<string, string> { { "SDEV_Code", "S1" }, { "XOWV1", "o" } }, infos[0].OwvParameters);
        }

        [Fact]
        public void ROCOLogicalsSplitsOnANonEmptyValue()
        {
            var result = ROCOSelection.Logicals(ROCOSelection.ROCOElementsByParameter(), "ROCO_Type");

            Assert.Equal(Ids(1, 5, 6, 7), ((List<ROCOElementInfo>)result["Logical"]).Select(i => i.Id));
            // Element 3 is Non Logical for its empty ROCO_Type, and element 4 for having none.
            Assert.Equal(Ids(3, 4), ((List<ROCOElementInfo>)result["Non Logical"]).Select(i => i.Id));
        }

        [Fact]
        public void SelmelioLogicalsSplitsOnANonEmptyValue()
        {
            var result = SelmelioSelection.Logicals(SelmelioSelection.SelmelioElementsByParameter(), "SDEV_Code");

            Assert.Equal(Ids(1, 7), ((List<SelmelioElementInfo>)result["Logical"]).Select(i => i.Id));
            // Only 1 and 7 carry a non-empty SDEV_Code: 5 and 6 have none, and 3 has an empty one.
            Assert.Equal(Ids(3, 4, 5, 6), ((List<SelmelioElementInfo>)result["Non Logical"]).Select(i => i.Id));
        }

        [Fact]
        public void ConformTypeAndParameterGroupsByValueAndNameAndReportsExtraAndMissingKeys()
        {
            var logical = (List<ROCOElementInfo>)ROCOSelection.Logicals(ROCOSelection.ROCOElementsByParameter(), "ROCO_Type")["Logical"];

            var result = ROCOSelection.ConformTypeAndParameter(logical, "ROCO_Type");

            var structure = (Dictionary<string, Dictionary<string, List<ROCOElementInfo>>>)result["Structure"];
            // Keys follow first appearance: T1 from element 1, then T2 from element 7.
            Assert.Equal(new[] { "T1", "T2" }, structure.Keys);
            Assert.Equal(new[] { "Wall A", "Wall B" }, structure["T1"].Keys);
            Assert.Equal(Ids(5, 6), structure["T1"]["Wall B"].Select(i => i.Id));
            Assert.Equal(Ids(7), structure["T2"]["Door"].Select(i => i.Id));
            // Wall A is T1's reference: ROCO_Extra, extra on Wall B, and ROCO_Num, missing there, are reported once.
            var conformity = (Dictionary<string, List<string>>)result["Conformity"];
            Assert.Equal(new[] { "Non Conform for ROCO_Extra", "Non Conform for ROCO_Num" }, conformity["T1"]);
            Assert.Equal(new[] { "Conform" }, conformity["T2"]);
        }

        [Fact]
        public void ConformTypeAndParameterThrowsForAnElementWithoutTheParameter()
        {
            // Passing every collected element, not just the Logical ones, includes element 4,
            // which has no ROCO_Type. The test expects a KeyNotFoundException rather than the
            // element being skipped.
            Assert.Throws<KeyNotFoundException>(() => ROCOSelection.ConformTypeAndParameter(ROCOSelection.ROCOElementsByParameter(), "ROCO_Type"));
        }
    }
}

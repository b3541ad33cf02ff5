/*
 * Checks FiltersGraphNode's search, listing, containment and printing on a small graph. Root has
 * "first" as a case child and "opp" as an opp child, and "opp" has "deep" as a case child.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;
using ZenreVex.Import;
using ZenreVex.Model;

namespace CalsaLia.Tests.ZenreVex.Import
{
    /// <summary>
    /// Searching and printing the graph of filters, whose children are split into case and opp lists.
    /// </summary>
    public class FiltersGraphNodeTests
    {
        /// <summary>
        /// Builds a node with the given case children and an empty opp list.
        /// </summary>
        private static FiltersGraphNode Node(string name, params FiltersGraphNode[] caseChildren) => new FiltersGraphNode
        {
            Filter = new Filter { Name = name },
            ChildNodesCase = caseChildren.ToList(),
            ChildNodesOpp = new List<FiltersGraphNode>()
        };

        [Fact]
        public void NodesAreFoundDepthFirstAndPrintedIndentedWithTheirLists()
        {
            FiltersGraphNode deep = Node("deep");
            FiltersGraphNode opp = Node("opp", deep);
            FiltersGraphNode first = Node("first");
            FiltersGraphNode root = Node("root", first);
            root.ChildNodesOpp.Add(opp);

            Assert.Same(deep, root.FindNode("deep"));
            Assert.Same(opp, root.FindNode(opp.Filter));
            // FindNode by Filter matches that Filter object, so a new Filter named "deep" is not
            // found.
            Assert.Null(root.FindNode(new Filter { Name = "deep" }));
            Assert.Equal(new[] { first, opp, deep }, root.AllChildNodes);
            Assert.True(root.Contains(deep));
            Assert.False(opp.Contains(root));

            var sb = new StringBuilder();
            root.Print(sb, "", null);
            // Each line gives the name, the case count and the opp count. Children are indented
            // one tab deeper and tagged with their list.
            Assert.Equal("root -> 1, 1\n\t[case] first -> 0, 0\n\t[opp] opp -> 1, 0\n\t\t[case] deep -> 0, 0\n",
                sb.ToString().Replace("\r\n", "\n"));
        }
    }
}

/*
 * A tree of filters in which each node wraps one Filter and keeps its children in two lists, case
 * and opp, plus a link to its parent and an index in it. Lookups search depth-first, testing the
 * node itself first, then its case children, then its opp children, and return the first match.
 * AllChildNodes, Contains and Print all recurse over the same children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenreVex.Model;

namespace ZenreVex.Import
{
	public class FiltersGraphNode
	{
		public Filter Filter;
		public FilterCheckProxy FilterCheckProxy;
		public FiltersGraphNode ParentNode;
		public int IndexInParentNode;

		public List<FiltersGraphNode> ChildNodesCase;
		public List<FiltersGraphNode> ChildNodesOpp;

		/// <summary>
		/// Union removes a node that appears in both lists and yields case children first; both
		/// lists are never created here, so they must be set before this or the Has properties are
		/// used.
		/// </summary>
		public IEnumerable<FiltersGraphNode> ChildNodes => ChildNodesCase.Union(ChildNodesOpp);
		public bool HasChildNodesCase => ChildNodesCase.Count > 0;
		public bool HasChildNodesOpp => ChildNodesOpp.Count > 0;

		public bool IsNodeFor(Filter filter)
		{
			return ReferenceEquals(Filter, filter);
		}

		public bool IsNodeFor(string filterName)
		{
			// Unlike ToString, this needs Filter to be non-null.
			return Filter.Name == filterName;
		}

		public FiltersGraphNode FindNode(Filter filter)
		{
			return FindNode(x => x.IsNodeFor(filter));
		}

		public FiltersGraphNode FindNode(string filterName)
		{
			return FindNode(x => x.IsNodeFor(filterName));
		}

		/// <summary>
		/// Pre-order search that returns null when nothing in the subtree matches.
		/// </summary>
		public FiltersGraphNode FindNode(Func<FiltersGraphNode, bool> predicate)
		{
			if (predicate(this))
				return this;
			foreach (FiltersGraphNode childNode in ChildNodes)
			{
				FiltersGraphNode childNodeFound = childNode.FindNode(predicate);
				if (childNodeFound != null)
					return childNodeFound;
			}
			return null;
		}

		/// <summary>
		/// Yields every descendant lazily in pre-order, but not the node itself, so each tree level
		/// adds one nested iterator.
		/// </summary>
		public IEnumerable<FiltersGraphNode> AllChildNodes
		{
			get
			{
				foreach (FiltersGraphNode childNode in ChildNodes)
				{
					yield return childNode;
					foreach (FiltersGraphNode childChildNode in childNode.AllChildNodes)
						yield return childChildNode;
				}
			}
		}

		public bool Contains(FiltersGraphNode node)
		{
			return AllChildNodes.Contains(node);
		}

		/// <summary>
		/// A null isCase prints the line with no tag, as for a root; each level adds one tab, so a
		/// child looks like "\t[case] B -&gt; 0, 0".
		/// </summary>
		public void Print(StringBuilder sb, string prefix, bool? isCase)
		{
			if (isCase != null)
				sb.AppendLine(prefix + (isCase.Value ? "[case]" : "[opp]") + " " + Filter.Name + $" -> {ChildNodesCase.Count}, {ChildNodesOpp.Count}");
			else
				sb.AppendLine(prefix + Filter.Name + $" -> {ChildNodesCase.Count}, {ChildNodesOpp.Count}");
			foreach (FiltersGraphNode childNode in ChildNodesCase)
				childNode.Print(sb, "\t" + prefix, true);
			foreach (FiltersGraphNode childNode in ChildNodesOpp)
				childNode.Print(sb, "\t" + prefix, false);
		}

		public override string ToString() => Filter?.Name;
	}
}

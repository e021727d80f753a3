/*
 * Holds a tree of nodes, each with an integer id and text. The root is a property that raises a
 * change notification only when a different node instance is assigned.
 */
using System.Collections.Generic;

namespace Domain.dto
{
	public class OrdensDeServicoTree : DTOBase
	{
		private Node _rootNode;
		public Node RootNode
		{
			get { return _rootNode; }
			set
			{
				// Reference comparison, so reassigning the same node raises no notification.
				if (_rootNode == value) return;
				_rootNode = value;
				OnPropertyChanged("RootNode");
			}
		}

		public class Node
		{
			public int Id { get; set; }
			public string Texto { get; set; }
			public List<Node> Nodes { get; set; }

			public Node()
			{
			}

			public Node(int id, string texto)
			{
				Id = id;
				Texto = texto;
				Nodes = new List<Node>();
			}

			/// <summary>
			/// Appends the new child and returns it, so callers can chain further children beneath
			/// it.
			/// </summary>
			public Node Add(int id, string texto)
			{
				var node = new Node(id, texto);
				Nodes.Add(node);
				return node;
			}
		}
	}
}

/*
 * Builds a tree of nodes, each with an id and a text, under one root, and raises a change
 * notification through the base class when the root is replaced.
 */
using System.Collections.Generic;

namespace Domain.dto
{
    public class CustosDeArmazenagemTree : DTOBase
    {
        public class Node
        {
            public int Id { get; set; }
            public string Texto { get; set; }
            public List<Node> Nodes { get; set; }

            /// <summary>
            /// Leaves Nodes null, so a node built this way needs Nodes assigned before Add is
            /// called on it.
            /// </summary>
            public Node() { }

            public Node(int id, string texto)
            {
                this.Id = id;
                this.Texto = texto;
                this.Nodes = new List<Node>();
            }

            public Node Add(int id, string texto)
            {
                Node retorno = new Node(id, texto);
                Nodes.Add(retorno);
                return retorno;
            }
        }

        private Node m_RootNode;
        public Node RootNode
        {
            get { return m_RootNode; }
            set
            {
                // Compares by reference, so only assigning a different root instance notifies;
                // adding children somewhere below the root raises nothing.
                if (this.m_RootNode == value) { return; }
                this.m_RootNode = value;
                this.OnPropertyChanged("RootNode");
            }
        }
    }
}

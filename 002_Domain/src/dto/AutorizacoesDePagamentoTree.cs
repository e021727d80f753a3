/*
 * Keeps a three-level tree of integer-keyed nodes under RootNode. LocalizaOuCriaNode walks year,
 * then month, then day, reusing a child whose Id matches or appending a new one, so repeated calls
 * with the same date return the same leaf. RootNode must be set, with a non-null Nodes list,
 * before that walk. Its setter raises a change notice only when the reference differs.
 */
using System.Collections.Generic;
using System.Linq;

namespace Domain.dto
{
    public class AutorizacoesDePagamentoTree : DTOBase
    {
        Node _rootNode;
        public Node RootNode
        {
            get { return _rootNode; }
            set
            {
                if (_rootNode != value)
                {
                    _rootNode = value;
                    OnPropertyChanged("RootNode");
                }
            }
        }
        
        public Node LocalizaOuCriaNode(int ano, int mes, int dia)
        {
            var nodeAno = localizaOuCriaNode(RootNode, ano);
            var nodeMes = localizaOuCriaNode(nodeAno, mes);
            var nodeDia = localizaOuCriaNode(nodeMes, dia);
            return nodeDia;
        }

        private Node localizaOuCriaNode( Node nodePai, int id)
        {
            // The first child with a matching Id wins, so a given id under one parent resolves to
            // the same node on every call.
            var childNode = nodePai.Nodes.Where(n => (n.Id == id)).FirstOrDefault();
            
            if (childNode != null)
                return childNode;

            childNode = new Node(id);
            childNode.Nodes = new List<Node>();
            nodePai.Nodes.Add(childNode);

            return childNode;
        }

        public class Node
        {
            public int Id { get; set; }
            public List<Node> Nodes { get; set; }

            /// <summary>
            /// This constructor leaves Nodes null, so such a node cannot be used as a parent until
            /// Nodes is assigned.
            /// </summary>
            public Node()
            {
            }

            public Node(int id)
            {
                Id = id;
                Nodes = new List<Node>();
            }

            public Node Add(int id)
            {
                var node = new Node(id);

                Nodes.Add(node);

                return node;
            }
        }
    }
}

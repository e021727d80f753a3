using System.Collections.Generic;

namespace Domain.dto
{
    /// <summary>
    /// Tree of a crop year's plantings, grouped by farm and crop or by crop and farm
    /// (LavouraRepository.ConsultaArvorePorFazendaCultura / ConsultaArvorePorCulturaFazenda).
    /// The leaves are the plantings.
    /// </summary>
    public class Tree
    {
        public List<Node> Nodes { get; set; }

        public class Node
        {
            public int Id { get; set; }

            public string Nome { get; set; }

            public List<Node> Nodes { get; set; }
        }
    }
}

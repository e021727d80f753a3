/*
 * Represents one node of a harvest-progress tree. Nivel sets the node's depth, Evolucoes holds its
 * child nodes by string key, and each node carries its own area, productivity and production
 * figures.
 */
using System;
using System.Collections.Generic;
using RENRAVO.Infra.TypeExtension;

namespace Domain.dto
{
    public class EvolucaoDeColheitaDTO
    {
        public string Chave { get; set; }
        public int Nivel { get; set; }
        public string Descricao { get; set; }
        public decimal AreaPlantada { get; set; }
        public decimal PercentagemColhida { get; set; }
        public decimal AreaColhida { get; set; }
        public decimal ProdutividadeEstimada { get; set; }
        public decimal ProdutividadeEfetiva { get; set; }
        public decimal ProducaoEstimada { get; set; }
        public decimal ProducaoEfetiva { get; set; }
        public bool IsCollapsed { get; set; }
        /// <summary>
        /// Passes (Nivel - 1) * 8 to MyString.Repeat before Descricao: 0 at level 1 and 16 at level
        /// 3.
        /// </summary>
        public string DescricaoEdentada { get { return MyString.Repeat((Nivel - 1) * 8, " ") + Descricao; } }
        public DateTime? DataMedia { get; set; }
        public Dictionary<string, EvolucaoDeColheitaDTO> Evolucoes { get; set; }
    }
}

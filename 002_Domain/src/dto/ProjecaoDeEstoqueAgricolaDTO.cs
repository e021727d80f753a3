namespace Domain.dto
{   
    public class ProjecaoDeEstoqueAgricolaDTO
    {
        public int IdCultura { get; set; }
        public string NomeDaCultura { get; set; }
        public int IdUnidadeDeNegocio { get; set; }
        public string NomeDaUnidadeDeNegocio { get; set; }
        public int IdEmpresa { get; set; }
        public string NomeDaEmpresa { get; set; }
        /// <summary>
        /// The quantities are int, so fractional amounts cannot be held. QuantidadeFinalProjetada
        /// is stored, not computed here, so nothing keeps it consistent with the other quantities.
        /// </summary>
        public int QuantidadeEmEstoque { get; set; }
        public int QuantidadeAColher { get; set; }
        public int QuantidadeEmContratosDeVenda { get; set; }
        public int QuantidadeEmOpcoesDeVenda { get; set; }
        public int QuantidadeFinalProjetada { get; set; }
        public bool IsTotal { get; set; }
    }
}

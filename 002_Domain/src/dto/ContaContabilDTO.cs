namespace Domain.dto
{
    /// <summary>
    /// Ledger account as the screens edit it. The parent's code and name and the digits of the
    /// account's level travel with it, so a new child's code can be built without another read.
    /// </summary>
    public class ContaContabilDTO
    {
        public int Id { get; set; }
        public byte[] TimeStamp { get; set; }
        public int CodigoReduzido { get; set; }
        public string Nome { get; set; }
        public string Natureza { get; set; }
        public string Classificacao { get; set; }
        public string ClassificacaoDestino { get; set; }
        public int SequenciaClassificacao { get; set; }
        public int Grau { get; set; }
        public int DigitosDoGrau { get; set; }
        public bool Ativa { get; set; }
        public string GrupoDoDRE { get; set; }
        public string GrupoDeOrcamentoAgricola { get; set; }
        public string TipoDeCustoVariavel { get; set; }
        public bool ExigeCentroDeCustos { get; set; }
        public bool ExigeUnidadeDeNegocios { get; set; }
        public int? IdContaMae { get; set; }
        public string ClassificacaoDaContaMae { get; set; }
        public string NomeDaContaMae { get; set; }
        public int? IdContaIRPF { get; set; }
    }
}

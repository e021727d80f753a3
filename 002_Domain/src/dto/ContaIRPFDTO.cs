namespace Domain.dto
{
    /// <summary>
    /// Income-tax (IRPF) chart account as the screens edit it, with the parent's code and name and
    /// the digits of the account's level.
    /// </summary>
    public class ContaIRPFDTO
    {
        public int Id { get; set; }
        public byte[] TimeStamp { get; set; }
        public int CodigoReduzido { get; set; }
        public string Nome { get; set; }
        public string Natureza { get; set; }
        public string Classificacao { get; set; }
        public int SequenciaClassificacao { get; set; }
        public int Grau { get; set; }
        public int DigitosDoGrau { get; set; }
        public bool Ativa { get; set; }
        public string GrupoDoDRE { get; set; }
        public int? IdContaMae { get; set; }
        public string ClassificacaoDaContaMae { get; set; }
        public string NomeDaContaMae { get; set; }
    }
}

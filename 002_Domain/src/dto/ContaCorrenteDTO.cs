namespace Domain.dto
{
    /// <summary>
    /// Bank details of a current account used for collection slips: bank, branch, account number,
    /// assignor code and the next "nosso número".
    /// </summary>
    [System.Serializable]
    public class ContaCorrenteDTO
    {
        public int Id { get; set; }
        public string CodigoDoBanco { get; set; }
        public string CodigoAgencia { get; set; }
        public string Numero { get; set; }
        public string CodigoDoCedente { get; set; }
        public string ProximoNossoNumero { get; set; }
    }
}

using Domain.vo;

namespace Domain.constants
{
    /// <summary>
    /// Fields a supplier invoice search can look in. The repository compares the chosen field
    /// with these by name and type (CampoDeBuscaVO's == operator).
    /// </summary>
    public class CamposDeBuscaDeNotasFiscaisDeFornecedores
    {
        public static readonly CampoDeBuscaVO NumeroDaNotaFiscal = new CampoDeBuscaVO("Número da nota fiscal", "Número");
        public static readonly CampoDeBuscaVO NumeroDaOS = new CampoDeBuscaVO("Número da OS", "Texto");
        public static readonly CampoDeBuscaVO NomeDoFornecedor = new CampoDeBuscaVO("Nome do fornecedor", "Texto");
        public static readonly CampoDeBuscaVO CNPJDoFornecedor = new CampoDeBuscaVO("CNPJ do fornecedor", "Texto");
        public static readonly CampoDeBuscaVO CPFDoFornecedor = new CampoDeBuscaVO("CPF do fornecedor", "Texto");
    }
}

using System;

namespace Domain.dto
{
    /// <summary>
    /// Detail or total row of payables grouped by due date. The flags below tell summary rows and
    /// group-total rows apart from detail rows.
    /// </summary>
    public class ContasAPagarPorVencimentoDetailDTO
    {
        //Indica se a linha é agrupada no sumário
        public bool IsSummary { get; set; }

        //Indica se a linha é de um agrupamento por grupo de estoques (totalizadoras intermediárias)
        public bool IsGroupSummary { get; set; }

        //Indica se a linha está expandida ou não
        public bool IsCollapsed { get; set; }

        //Campo a ser rebido no group summary
        public string Caption { get; set; }

        /// <summary>
        /// Every field from here on is nullable except Valor, so a row always carries an amount,
        /// which is zero when never set.
        /// </summary>
        public DateTime? DataVencimento { get; set; }
        public int? Id { get; set; }
        public string Tipo { get; set; }
        public DateTime? DataEmissao { get; set; }
        public string Observacoes { get; set; }
        public int? IdEmpresa { get; set; }
        public string NomeDaEmpresa { get; set; }
        public int? IdUnidadeDeNegocio { get; set; }
        public string NomeDaUnidadeDeNegocio { get; set; }
        public int? IdFornecedor { get; set; }
        public string NomeDoFornecedor { get; set; }
        public string NumeroDocumento { get; set; }
        public string NumeroParcela { get; set; }
        public decimal Valor { get; set; }
    }
}

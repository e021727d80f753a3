/*
 * Holds a service order's data as plain settable properties with no logic: client and agency CNPJ
 * strings, names, amounts and a list of nested quote records.
 */
using System;
using System.Collections.Generic;

namespace Domain.bo
{
	public class OrdemDeServicoJMKBO
	{
        /// <summary>
        /// Quote record nested in the order; it carries its own NumeroDaOS and amounts, and nothing
        /// here keeps them in step with the outer order's values.
        /// </summary>
        public class Orcamento
        {
            public int Id { get; set; }
            public int IdOrdem { get; set; }
            public int NumeroDaOS { get; set; }
            public int NumeroDoOrcamento { get; set; }
            public string CnpjDoFornecedor { get; set; }
            public decimal ValorDasPecas { get; set; }
            public decimal ValorDosServicos { get; set; }
            /// <summary>
            /// Stored as given; it is not computed from ValorDasPecas plus ValorDosServicos.
            /// </summary>
            public decimal ValorTotal { get; set; }
            public int Sequencia { get; set; }
        }
        public int Id { get; set; }
        public string CnpjDoCliente { get; set; }
        public string CnpjDoOrgaoUsuario { get; set; }
        public string CnpjDoDepartamento { get; set; }
        public string CnpjDaUnidade { get; set; }
        public string CnpjDoCentroDeCustos { get; set; }
        public string CnpjDoOrgaoDoEmpenho { get; set; }
        public string NumeroDaNotaDeEmpenho { get; set; }
        public string NumeroDaDotacao { get; set; }
        public int NumeroDaOS { get; set; }
        /// <summary>
        /// Left unset, this holds DateTime.MinValue, not null.
        /// </summary>
        public DateTime DataDeFaturamento { get; set; }
        public decimal ValorTotal { get; set; }
        public decimal ValorDasPecas { get; set; }
        public decimal ValorDosServicos { get; set; }
        public string SituacaoOS { get; set; }
        public string NomeOrgao { get; set; }
        public string NomeDepartamento { get; set; }
        public string NomeUnidade { get; set; }
        public string NomeCentroDeCusto { get; set; }
        public string PlacaOuIdentificacao { get; set; }
        public int Sequencia { get; set; }
        /// <summary>
        /// The contractual discounts are kept apart from the amounts; nothing here subtracts them
        /// from ValorTotal.
        /// </summary>
        public decimal ValorDescontoContratualPecas { get; set; }
        public decimal ValorDescontoContratualServicos { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        public List<Orcamento> Orcamentos { get; set; }
    }
}

/*
 * Describes rows of a financial movement listing: each ItemDTO is told apart by Tipo, compared
 * against the SALDO_INICIAL, LANCAMENTO, SALDO_FINAL and SUMARIO texts, and may carry
 * ApropriacaoDTO entries. An item's Entrada and Saida fall back to Valor, split by Natureza,
 * unless set explicitly, and its dates are relabelled as UTC when assigned. NaturezaDTO and
 * AnoAgricolaDTO are plain pairs of a code or id and a text. Items sit in a private BindingList
 * that FindItem searches by IdMovimentacao.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System;
using Domain.type;

namespace Domain.dto 
{
    public class MovimentacaoFinanceiraDTO
    {
        public class ItemDTO
        {
            private string tipo;
            public string Tipo
            {
                get { return tipo; }
                set { tipo = value; }
            }

            public int IdMovimentacao { get; set; }

            public int? Numero { get; set; }

            private DateTime? data;
            public DateTime? Data {
                get { return data; }
                // SpecifyKind only relabels the Kind and does not convert: 10:00 Local is stored
                // as 10:00 Utc, and null stays null. DataVencimento does the same.
                set { data = value == null ? null : (DateTime?)DateTime.SpecifyKind(value.Value, DateTimeKind.Utc); }
            }

            private string descricao = string.Empty;
            public string Descricao
            {
                get { return descricao; }
                set { descricao = value; }
            }

            /// <summary>
            /// Defaults to ENTRADA, so a new item with only Valor set reports that amount as
            /// Entrada and 0 as Saida.
            /// </summary>
            private string natureza = "ENTRADA";

            public string Natureza
            {
                get { return natureza; }
                set { natureza = value; }
            }

            private decimal? entrada;
            public decimal? Entrada
            {
                // An explicitly set entrada wins; otherwise the result is Valor when Natureza is
                // exactly ENTRADA (ordinal, case-sensitive) and 0 otherwise. Example: Valor 150,
                // Natureza SAIDA and nothing set gives Entrada 0 and Saida 150; setting Entrada
                // back to null restores the fallback.
                get { return entrada.HasValue ? entrada : new decimal?("ENTRADA".Equals(natureza) ? valor : 0); }
                set { entrada = value; }
            }

            private decimal? saida;
            public decimal? Saida
            {
                get { return saida.HasValue ? saida : new decimal?("SAIDA".Equals(natureza) ? valor : 0); }
                set { saida = value; }
            }

            public decimal Saldo { get; set; }

            public ItemDTO ItemOriginal { get; set; }

            public string Situacao { get; set; }

            public int? IdConciliacaoDeSaldo { get; set; }

            private State state = State.UNCHANGED;
            public State State
            {
                get { return state; }
                set {state = value; }
            }

            public int IdContaCorrente { get; set; }

            public String Origem { get; set; }

            private decimal valor;
            public decimal Valor
            {
                get { return valor; }
                set { valor = value; }
            }

            public DateTime? DataExportacaoWelrelinCampo { get; set; }

            public bool IsReadOnly
            {
                // True for rows whose Tipo is SALDO_INICIAL, SALDO_FINAL or SUMARIO; every check
                // is an exact ordinal match, so the accented texts below must match character for
                // character.
                get { return IsSaldoInicial || IsSaldoFinal || Tipo == SUMARIO; }
            }

            public bool IsSaldoInicial
            {
                get { return SALDO_INICIAL.Equals(tipo); }
            }

            public bool IsSaldoFinal
            {
                get {return SALDO_FINAL.Equals(tipo);  }
            }

            public bool IsLancamento
            {
                get { return LANCAMENTO.Equals(tipo); }
            }

            public int IdAnoAgricola { get; set; }

            public string NomeDoFavorecido { get; set; }

            public List<ApropriacaoDTO> Apropriacoes { get; set; }

            public const string SALDO_INICIAL = "Saldo inicial";

            public const string LANCAMENTO = "Lançamento";

            public const string SALDO_FINAL = "Saldo final";

            public const string SUMARIO = "Sumário";

            private bool isVisible = true;
            public bool IsVisible
            {
                get{return isVisible;}
                set { isVisible = value; }
            }

            public string NumeroDoDocumento { get; set; }

            private DateTime? dataVencimento;
            public DateTime? DataVencimento
            {
                get { return dataVencimento; }
                set { dataVencimento = value == null ? null : (DateTime?)DateTime.SpecifyKind(value.Value, DateTimeKind.Utc); }
            }

            public int IdClienteFornecedor { get; set; }

            public ItemDTO()
			{
				ItemOriginal = null;
				IdClienteFornecedor = 0;
			}
			
			/// <summary>
			/// Assigns the backing field directly, with the same effect as setting Tipo, since its
			/// setter does a plain assignment.
			/// </summary>
			public ItemDTO(string tipo)
			{
				ItemOriginal = null;
				IdClienteFornecedor = 0;
				this.tipo = tipo;
			}			
        }

        public class ApropriacaoDTO
        {
            public ApropriacaoDTO()
            {
                // New apportionments start as State.UNCHANGED, as ItemDTO's state field does.
                State = State.UNCHANGED;
            }

            public int IdApropriacao { get; set; }
            public int? IdContaContabil { get; set; }
            public int? CodigoReduzido { get; set; }
            public string NomeDaConta { get; set; }
            public int? IdUnidadeOuCentro { get; set; }
            public string NomeDaUnidadeOuCentro { get; set; }
            public decimal Valor { get; set; }
            public State State { get; set; }
            public bool IsTotal { get; set; }
        }

        public class NaturezaDTO
        {
            public string Natureza { get; set; }

            public string Descricao { get; set; }
        }

        public class AnoAgricolaDTO
        {
            public int IdAnoAgricola { get; set; }
            public string Nome { get; set; }
        }

        public MovimentacaoFinanceiraDTO.ItemDTO FindItem(int id)
        {
            // Returns the first item with that id, even if there are duplicates, and throws
            // InvalidOperationException when none matches.
            return itens.First (c => c.IdMovimentacao == id);
        }

        /// <summary>
        /// Starts empty and is never reassigned, so FindItem never sees a null list.
        /// </summary>
        private BindingList<ItemDTO> itens = new BindingList<ItemDTO> ();
    }
}

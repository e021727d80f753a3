/*
 * Maps one row of the ItemDeNotaFiscalDeSaida table for LINQ to SQL: a key, a row version, an
 * IdNota, optional ids, two text fields, a quantity and a set of decimal amounts. Every property
 * except TimeStamp compares the incoming value with its backing field using an equality suited to
 * the type, returns early if they are equal, and otherwise stores it and calls the inherited
 * OnPropertyChanged with the property's name. The class only holds values and computes none of
 * them from the others.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    /// <summary>
    /// A bare [Column] maps to a column with the property's own name, so renaming a property here
    /// also changes the column LINQ to SQL reads and writes.
    /// </summary>
    [Table(Name = "ItemDeNotaFiscalDeSaida")]
    public class ItemDeNotaFiscalDeSaidaEntity : BasicEntity
    {
        private int id;
        private byte[] timeStamp;
        private int idNota;
        /// <summary>
        /// The int? fields start as null and are written as database NULL until a value is
        /// assigned; IdNota, by contrast, is a plain int that starts at 0.
        /// </summary>
        private int? idItem;
        private string numeroDoLote;
        private int? idUnidadeDeMedida;
        private int? idLocalDeArmazenagem;
        private int? idContaDeReceita;
        private int? idUnidadeDeNegocio;
        private int? idContratoDeVendaDeGraos;
        private int? cfopSaida;
        private string especificacoes;
        /// <summary>
        /// Every decimal field starts at 0m, so an item built in code and saved without setting an
        /// amount writes 0 for it rather than NULL.
        /// </summary>
        private decimal quantidade;
        private decimal valorUnitario;
        private decimal valorTotal;
        private decimal valorDesconto;
        private decimal valorIcms;
        private decimal valorIcmsSt;
        private decimal valorIpi;
        private decimal valorPis;
        private decimal valorPisSt;
        private decimal valorCofins;
        private decimal valorCofinsSt;
        private decimal valorFrete;
        private decimal valorSeguro;
        private decimal valorOutrasDespesas;
        private decimal valorAcrescimosEDescontos;
        private decimal valorLiquido;

        /// <summary>
        /// Generated by the database on insert; LINQ to SQL writes the new key back through this
        /// setter, so Id stays 0 on unsaved items.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Row-version column: LINQ to SQL compares it on update and delete to detect a concurrent
        /// change, and refreshes it after each write.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                // No equality check here, so each assignment notifies even when the same array is
                // passed in.
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdNota
        {
            get { return idNota; }
            set
            {
                if (idNota == value) return;
                idNota = value;
                OnPropertyChanged("IdNota");
            }
        }

        [Column]
        public int? IdItem
        {
            get { return idItem; }
            set
            {
                // Nullable.Equals treats two nulls as equal and null against any value as
                // different: null to null returns early, while null to 5 or 5 to null both store
                // and notify.
                if (Nullable.Equals(idItem, value)) return;
                idItem = value;
                OnPropertyChanged("IdItem");
            }
        }

        [Column]
        public string NumeroDoLote
        {
            get { return numeroDoLote; }
            set
            {
                // Ordinal comparison is case-sensitive and culture-free, so changing abc to ABC
                // counts as a change and notifies, while two nulls count as equal and return
                // early.
                if (String.Equals(numeroDoLote, value, StringComparison.Ordinal)) return;
                numeroDoLote = value;
                OnPropertyChanged("NumeroDoLote");
            }
        }

        [Column]
        public int? IdUnidadeDeMedida
        {
            get { return idUnidadeDeMedida; }
            set
            {
                if (Nullable.Equals(idUnidadeDeMedida, value)) return;
                idUnidadeDeMedida = value;
                OnPropertyChanged("IdUnidadeDeMedida");
            }
        }

        [Column]
        public int? IdLocalDeArmazenagem
        {
            get { return idLocalDeArmazenagem; }
            set
            {
                if (Nullable.Equals(idLocalDeArmazenagem, value)) return;
                idLocalDeArmazenagem = value;
                OnPropertyChanged("IdLocalDeArmazenagem");
            }
        }

        [Column]
        public int? IdContaDeReceita
        {
            get { return idContaDeReceita; }
            set
            {
                if (Nullable.Equals(idContaDeReceita, value)) return;
                idContaDeReceita = value;
                OnPropertyChanged("IdContaDeReceita");
            }
        }

        [Column]
        public int? IdUnidadeDeNegocio
        {
            get { return idUnidadeDeNegocio; }
            set
            {
                if (Nullable.Equals(idUnidadeDeNegocio, value)) return;
                idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        [Column]
        public int? IdContratoDeVendaDeGraos
        {
            get { return idContratoDeVendaDeGraos; }
            set
            {
                if (Nullable.Equals(idContratoDeVendaDeGraos, value)) return;
                idContratoDeVendaDeGraos = value;
                OnPropertyChanged("IdContratoDeVendaDeGraos");
            }
        }

        /// <summary>
        /// CfopSaida is an int? like the id fields above, so the same null rules of Nullable.Equals
        /// apply to it.
        /// </summary>
        [Column]
        public int? CfopSaida
        {
            get { return cfopSaida; }
            set
            {
                if (Nullable.Equals(cfopSaida, value)) return;
                cfopSaida = value;
                OnPropertyChanged("CfopSaida");
            }
        }

        [Column]
        public string Especificacoes
        {
            get { return especificacoes; }
            set
            {
                if (String.Equals(especificacoes, value, StringComparison.Ordinal)) return;
                especificacoes = value;
                OnPropertyChanged("Especificacoes");
            }
        }

        [Column]
        public decimal Quantidade
        {
            get { return quantidade; }
            set
            {
                // Decimal.Equals compares numeric value, not scale: setting 2.50m when the field
                // holds 2.5m returns early, so the field keeps 2.5m and no notification is raised.
                if (Decimal.Equals(quantidade, value)) return;
                quantidade = value;
                OnPropertyChanged("Quantidade");
            }
        }

        /// <summary>
        /// Unlike the other amounts, this column is declared decimal(17,6): 17 digits in all, 6
        /// after the point and so 11 before it, which lets the unit price keep up to six decimal
        /// places in the database.
        /// </summary>
        [Column(DbType = "decimal(17,6)")]
        public decimal ValorUnitario
        {
            get { return valorUnitario; }
            set
            {
                if (Decimal.Equals(valorUnitario, value)) return;
                valorUnitario = value;
                OnPropertyChanged("ValorUnitario");
            }
        }

        /// <summary>
        /// Stored as assigned; the class derives no amount from another, so ValorTotal changes only
        /// when set directly.
        /// </summary>
        [Column]
        public decimal ValorTotal
        {
            get { return valorTotal; }
            set
            {
                if (Decimal.Equals(valorTotal, value)) return;
                valorTotal = value;
                OnPropertyChanged("ValorTotal");
            }
        }

        [Column]
        public decimal ValorDesconto
        {
            get { return valorDesconto; }
            set
            {
                if (Decimal.Equals(valorDesconto, value)) return;
                valorDesconto = value;
                OnPropertyChanged("ValorDesconto");
            }
        }

        /// <summary>
        /// ValorIcms through ValorCofinsSt are separate columns with the same setter pattern; the
        /// class neither sums nor checks any of them.
        /// </summary>
        [Column]
        public decimal ValorIcms
        {
            get { return valorIcms; }
            set
            {
                if (Decimal.Equals(valorIcms, value)) return;
                valorIcms = value;
                OnPropertyChanged("ValorIcms");
            }
        }

        [Column]
        public decimal ValorIcmsSt
        {
            get { return valorIcmsSt; }
            set
            {
                if (Decimal.Equals(valorIcmsSt, value)) return;
                valorIcmsSt = value;
                OnPropertyChanged("ValorIcmsSt");
            }
        }

        [Column]
        public decimal ValorIpi
        {
            get { return valorIpi; }
            set
            {
                if (Decimal.Equals(valorIpi, value)) return;
                valorIpi = value;
                OnPropertyChanged("ValorIpi");
            }
        }

        [Column]
        public decimal ValorPis
        {
            get { return valorPis; }
            set
            {
                if (Decimal.Equals(valorPis, value)) return;
                valorPis = value;
                OnPropertyChanged("ValorPis");
            }
        }

        [Column]
        public decimal ValorPisSt
        {
            get { return valorPisSt; }
            set
            {
                if (Decimal.Equals(valorPisSt, value)) return;
                valorPisSt = value;
                OnPropertyChanged("ValorPisSt");
            }
        }

        [Column]
        public decimal ValorCofins
        {
            get { return valorCofins; }
            set
            {
                if (Decimal.Equals(valorCofins, value)) return;
                valorCofins = value;
                OnPropertyChanged("ValorCofins");
            }
        }

        [Column]
        public decimal ValorCofinsSt
        {
            get { return valorCofinsSt; }
            set
            {
                if (Decimal.Equals(valorCofinsSt, value)) return;
                valorCofinsSt = value;
                OnPropertyChanged("ValorCofinsSt");
            }
        }

        [Column]
        public decimal ValorFrete
        {
            get { return valorFrete; }
            set
            {
                if (Decimal.Equals(valorFrete, value)) return;
                valorFrete = value;
                OnPropertyChanged("ValorFrete");
            }
        }

        [Column]
        public decimal ValorSeguro
        {
            get { return valorSeguro; }
            set
            {
                if (Decimal.Equals(valorSeguro, value)) return;
                valorSeguro = value;
                OnPropertyChanged("ValorSeguro");
            }
        }

        [Column]
        public decimal ValorOutrasDespesas
        {
            get { return valorOutrasDespesas; }
            set
            {
                if (Decimal.Equals(valorOutrasDespesas, value)) return;
                valorOutrasDespesas = value;
                OnPropertyChanged("ValorOutrasDespesas");
            }
        }

        [Column]
        public decimal ValorAcrescimosEDescontos
        {
            get { return valorAcrescimosEDescontos; }
            set
            {
                if (Decimal.Equals(valorAcrescimosEDescontos, value)) return;
                valorAcrescimosEDescontos = value;
                OnPropertyChanged("ValorAcrescimosEDescontos");
            }
        }

        /// <summary>
        /// Also just stored: assigning other amounts never updates ValorLiquido, and its setter
        /// notifies only under the name ValorLiquido.
        /// </summary>
        [Column]
        public decimal ValorLiquido
        {
            get { return valorLiquido; }
            set
            {
                if (Decimal.Equals(valorLiquido, value)) return;
                valorLiquido = value;
                OnPropertyChanged("ValorLiquido");
            }
        }

    }
}

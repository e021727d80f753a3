/*
 * Holds one advance-account movement as a flat set of values, each behind a property: identifiers
 * such as IdContaDeAdiantamento and IdAnoAgricola, two dates, texts, stock quantities and prices,
 * several nullable links, and decimal totals. Every setter compares the incoming value with the
 * stored one and returns early when they are equal. Otherwise it writes the field first and then
 * calls OnPropertyChanged from BasicBO. The class enforces no rule between properties, so
 * derived-looking values such as Saldo are stored exactly as assigned.
 */
using System;
using System.Data.Linq.Mapping;
using Domain.bo;

namespace Domain.entity
{
    /// <summary>
    /// [Table] without a Name makes LINQ to SQL take the table name from the class name. None of
    /// the properties below carry [Column], so these attributes map no columns for this type.
    /// </summary>
    [Table]
    public class AdiantamentoBO : BasicBO
    {
        #region Campos Privados de Propriedade

        /// <summary>
        /// Backing fields are written only by the matching setters below. Until assigned they hold
        /// the type defaults: 0, DateTime.MinValue or a null string.
        /// </summary>
        private int idContaDeAdiantamento;
        private string natureza;
        private DateTime data;
        private string historico;
        private decimal valor;
        private string numeroDocumento;
        private string tipo;
        /// <summary>
        /// Nullable identifiers can hold null as well as any int. The setters treat null and 0 as
        /// different values, so moving from null to 0 raises a change.
        /// </summary>
        private Nullable<int> idLocalArmazenagem;
        private Nullable<int> idItemDeEstoque;
        private decimal quantidade;
        private decimal precoUnitario;
        private Nullable<int> idContaCorrente;
        private int idAnoAgricola;
        private Nullable<int> idMovimentacaoFinanceira;
        private decimal custoMedio;
        private int idUsuario;
        private DateTime dataEHora;
        private string origemDaBaixa;
        private Nullable<int> idOrigemDaBaixa;
        private Nullable<int> idUnidadeDeNegocio;
        private decimal valorCredito;
        private decimal valorDebito;
        private decimal saldo;

        #endregion

        #region Campos de Propriedade

        public int IdContaDeAdiantamento
        {
            get 
            { 
                return idContaDeAdiantamento;
            }
            set
            {
                // Returning on an equal value means writing the same identifier again raises no
                // notification.
                if (idContaDeAdiantamento == value)
                {
                    return;
                }

                idContaDeAdiantamento = value;

                // The field is updated before the call, so a handler that reads
                // IdContaDeAdiantamento sees the new value. The compiler does not track the name
                // string, so renaming the property means renaming this literal too.
                OnPropertyChanged("IdContaDeAdiantamento");
            }
        }

        public string Natureza
        {
            get
            {
                return natureza;
            }
            set
            {
                // The static ordinal comparison handles null on either side without throwing, and
                // two nulls count as equal. A change in letter case alone, such as "c" to "C",
                // counts as a change and notifies.
                if (String.Equals(natureza, value, StringComparison.Ordinal))
                {
                    return;
                }

                natureza = value;

                OnPropertyChanged("Natureza");
            }
        }
 
        public DateTime Data
        {
            get
            { 
                return data;
            }
            set
            {
                // DateTime equality compares ticks only. The same clock value with a different
                // Kind is treated as unchanged, and the old Kind is kept.
                if (DateTime.Equals(data, value))
                {
                    return;
                }

                data = value;

                OnPropertyChanged("Data");
            }
        }

        public string Historico
        {
            get
            {
                return historico;
            }
            set
            {
                if (String.Equals(historico, value, StringComparison.Ordinal))
                {
                    return;
                }

                historico = value;

                OnPropertyChanged("Historico");
            }
        }

        /// <summary>
        /// Valor is independent of Quantidade and PrecoUnitario; setting them never recomputes it.
        /// For example, Quantidade 2 and PrecoUnitario 5 leave Valor at whatever was last assigned,
        /// not 10.
        /// </summary>
        public decimal Valor
        {
            get
            {
                return valor;
            }
            set
            {
                // Decimal.Equals ignores scale. With valor at 10.0, assigning 10.00 returns here,
                // so the stored value keeps one decimal place and nothing is raised.
                if (Decimal.Equals(valor, value))
                {
                    return;
                }

                valor = value;

                OnPropertyChanged("Valor");
            }
        }

        public string NumeroDocumento
        {
            get
            {
                return numeroDocumento;
            }
            set
            {
                if (String.Equals(numeroDocumento, value, StringComparison.Ordinal))
                {
                    return;
                }

                numeroDocumento = value;

                OnPropertyChanged("NumeroDocumento");
            }
        }

        public string Tipo
        {
            get
            {
                return tipo;
            }
            set
            {
                if (String.Equals(tipo, value, StringComparison.Ordinal))
                {
                    return;
                }

                tipo = value;

                OnPropertyChanged("Tipo");
            }
        }

        public Nullable<int> IdLocalArmazenagem
        {
            get
            {
                return idLocalArmazenagem;
            }
            set
            {
                // Null against null counts as equal and returns. Null against 0, or 3 against 4,
                // falls through and notifies.
                if (Nullable<int>.Equals(idLocalArmazenagem, value))
                {
                    return;
                }

                idLocalArmazenagem = value;

                OnPropertyChanged("IdLocalArmazenagem");
            }
        }

        public Nullable<int> IdItemDeEstoque
        {
            get
            {
                return idItemDeEstoque;
            }
            set
            {
                if (Nullable<int>.Equals(idItemDeEstoque, value))
                {
                    return;
                }

                idItemDeEstoque = value;

                OnPropertyChanged("IdItemDeEstoque");
            }
        }

        /// <summary>
        /// Any decimal is accepted, including zero and negatives, because no range is enforced.
        /// </summary>
        public decimal Quantidade
        {
            get
            {
                return quantidade;
            }
            set
            {
                if (Decimal.Equals(quantidade, value))
                {
                    return;
                }

                quantidade = value;

                OnPropertyChanged("Quantidade");
            }
        }

        public decimal PrecoUnitario
        {
            get
            {
                return precoUnitario;
            }
            set
            {
                if (Decimal.Equals(precoUnitario, value))
                {
                    return;
                }

                precoUnitario = value;

                OnPropertyChanged("PrecoUnitario");
            }
        }

        public Nullable<int> IdContaCorrente
        {
            get
            {
                return idContaCorrente;
            }
            set
            {
                if (Nullable<int>.Equals(idContaCorrente, value))
                {
                    return;
                }

                idContaCorrente = value;

                OnPropertyChanged("IdContaCorrente");
            }
        }

        public int IdAnoAgricola
        {
            get 
            { 
                return idAnoAgricola;
            }
            set
            {
                if (idAnoAgricola == value)
                {
                    return;
                }

                idAnoAgricola = value;

                OnPropertyChanged("IdAnoAgricola");
            }
        }

        public Nullable<int> IdMovimentacaoFinanceira
        {
            get
            {
                return idMovimentacaoFinanceira;
            }
            set
            {
                if (Nullable<int>.Equals(idMovimentacaoFinanceira, value))
                {
                    return;
                }

                idMovimentacaoFinanceira = value;

                OnPropertyChanged("IdMovimentacaoFinanceira");
            }
        }

        /// <summary>
        /// CustoMedio is stored as assigned; this class never derives it from Quantidade,
        /// PrecoUnitario or Valor.
        /// </summary>
        public decimal CustoMedio
        {
            get
            {
                return custoMedio;
            }
            set
            {
                if (Decimal.Equals(custoMedio, value))
                {
                    return;
                }

                custoMedio = value;

                OnPropertyChanged("CustoMedio");
            }
        }

        public int IdUsuario
        {
            get 
            { 
                return idUsuario;
            }
            set
            {
                if (idUsuario == value)
                {
                    return;
                }

                idUsuario = value;

                OnPropertyChanged("IdUsuario");
            }
        }

        /// <summary>
        /// DataEHora is separate from Data, and setting one never changes the other.
        /// </summary>
        public DateTime DataEHora
        {
            get
            { 
                return dataEHora;
            }
            set
            {
                if (DateTime.Equals(dataEHora, value))
                {
                    return;
                }

                dataEHora = value;

                OnPropertyChanged("DataEHora");
            }
        }

        public string OrigemDaBaixa
        {
            get
            {
                return origemDaBaixa;
            }
            set
            {
                if (String.Equals(origemDaBaixa, value, StringComparison.Ordinal))
                {
                    return;
                }

                origemDaBaixa = value;

                OnPropertyChanged("OrigemDaBaixa");
            }
        }

        /// <summary>
        /// Either IdOrigemDaBaixa or OrigemDaBaixa can be null independently; the class does not
        /// require both to be set together.
        /// </summary>
        public Nullable<int> IdOrigemDaBaixa
        {
            get
            {
                return idOrigemDaBaixa;
            }
            set
            {
                if (Nullable<int>.Equals(idOrigemDaBaixa, value))
                {
                    return;
                }

                idOrigemDaBaixa = value;

                OnPropertyChanged("IdOrigemDaBaixa");
            }
        }

        public Nullable<int> IdUnidadeDeNegocio
        {
            get
            {
                return idUnidadeDeNegocio;
            }
            set
            {
                if (Nullable<int>.Equals(idUnidadeDeNegocio, value))
                {
                    return;
                }

                idUnidadeDeNegocio = value;

                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        /// <summary>
        /// ValorCredito and ValorDebito are independent decimals. Setting one leaves the other and
        /// Saldo untouched.
        /// </summary>
        public decimal ValorCredito
        {
            get
            {
                return valorCredito;
            }
            set
            {
                if (Decimal.Equals(valorCredito, value))
                {
                    return;
                }

                valorCredito = value;

                OnPropertyChanged("ValorCredito");
            }
        }
        
        public decimal ValorDebito
        {
            get
            {
                return valorDebito;
            }
            set
            {
                if (Decimal.Equals(valorDebito, value))
                {
                    return;
                }

                valorDebito = value;

                OnPropertyChanged("ValorDebito");
            }
        }

        /// <summary>
        /// Saldo is stored as given and is not computed from the other values. A credit of 100 and
        /// a debit of 30 do not produce 70 here unless a caller assigns 70.
        /// </summary>
        public decimal Saldo
        {
            get
            {
                return saldo;
            }
            set
            {
                if (Decimal.Equals(saldo, value))
                {
                    return;
                }

                saldo = value;

                OnPropertyChanged("Saldo");
            }
        }
        #endregion
    }
}

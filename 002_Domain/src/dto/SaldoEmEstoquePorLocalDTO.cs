/*
 * Holds a location id and name, a lot number, an address, and a quantity, value and average cost.
 * Each property raises a base-class notification only when its value actually changes. Strings are
 * compared ordinally and decimals by numeric value, so a change that only alters letter case
 * raises, while one that only alters decimal scale does not.
 */
using System;

namespace Domain.dto
{
    public class SaldoEmEstoquePorLocalDTO : DTOBase
    {
        #region Propriedades

        int idLocal;
        public int IdLocal
        {
            get { return this.idLocal; }
            set
            {
                if (this.idLocal != value)
                {
                    this.idLocal = value;
                    this.OnPropertyChanged("IdLocal");
                }
            }
        }

        string nomeDoLocal;
        public string NomeDoLocal
        {
            get { return this.nomeDoLocal; }
            set
            {
                // Ordinal comparison is case-sensitive and treats two nulls as equal. So "A1" to
                // "a1" raises, but null to null does not.
                if (!string.Equals(this.nomeDoLocal, value, StringComparison.Ordinal))
                {
                    this.nomeDoLocal = value;
                    this.OnPropertyChanged("NomeDoLocal");
                }
            }
        }

        string numeroDoLote;
        public string NumeroDoLote
        {
            get { return this.numeroDoLote; }
            set
            {
                if (!string.Equals(this.numeroDoLote, value, StringComparison.Ordinal))
                {
                    this.numeroDoLote = value;
                    this.OnPropertyChanged("NumeroDoLote");
                }
            }
        }

        string enderecoDeEstoque;
        public string EnderecoDeEstoque
        {
            get { return this.enderecoDeEstoque; }
            set
            {
                if (!string.Equals(this.enderecoDeEstoque, value, StringComparison.Ordinal))
                {
                    this.enderecoDeEstoque = value;
                    this.OnPropertyChanged("EnderecoDeEstoque");
                }
            }
        }

        decimal quantidade;
        public decimal Quantidade
        {
            get { return this.quantidade; }
            set
            {
                // decimal.Equals compares numeric value and ignores scale. Changing 1.0 to 1.00
                // raises nothing, while 1.0 to 1.5 raises Quantidade.
                if (!decimal.Equals(this.quantidade, value))
                {
                    this.quantidade = value;
                    this.OnPropertyChanged("Quantidade");
                }
            }
        }

        decimal valor;
        public decimal Valor
        {
            get { return this.valor; }
            set
            {
                if (!decimal.Equals(this.valor, value))
                {
                    this.valor = value;
                    this.OnPropertyChanged("Valor");
                }
            }
        }

        decimal custoMedio;
        /// <summary>
        /// Stored as given. Setting Quantidade or Valor never recomputes it, so the three values
        /// are independent here.
        /// </summary>
        public decimal CustoMedio
        {
            get { return this.custoMedio; }
            set
            {
                if (!decimal.Equals(this.custoMedio, value))
                {
                    this.custoMedio = value;
                    this.OnPropertyChanged("CustoMedio");
                }
            }
        }

        #endregion
    }
}

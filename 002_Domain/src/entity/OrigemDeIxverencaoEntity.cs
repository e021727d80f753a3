/*
 * Maps rows of the OrigemDeIxverencao table through LINQ to SQL; the class name differs from the
 * table name, so the Table attribute names the table explicitly. Each row holds an IdCliente
 * reference, five text values, five further int values and seven optional int references that can
 * be null. Setters compare before storing, ordinally for strings and with lifted operators for
 * nullable ints, and call OnPropertyChanged only when the value changes. TimeStamp is the
 * exception and notifies on every set.
 */
using RENRAVO.Infra;
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    /// <summary>
    /// Without Name, the mapping would target a table called OrigemDeIxverencaoEntity; this
    /// attribute keeps the class bound to OrigemDeIxverencao even if the class is renamed.
    /// </summary>
    [Table(Name = "OrigemDeIxverencao")]
    public class OrigemDeIxverencaoEntity : BasicEntity
    {
        #region Atributos

        private int _Id;

        private byte[] _TimeStamp;

        private int _IdCliente;

        private string _NomeDoServidor;

        private int _Porta;

        private string _NomeDoBancoDeDados;

        private string _NomeDoUsuario;

        private string _Senha;

        private int _NumeroDeOrdensDeServico;

        private int _NumeroDeOrcamentos;

        private int _NumeroDeTaxasAdm;

        private int _DiasVencimentoFaturas;

        private string _MetodoDeCalculoVencimentoFaturas;

        /// <summary>
        /// The seven nullable id fields start as null, which LINQ to SQL writes as NULL; the plain
        /// int fields above start at 0 instead.
        /// </summary>
        private int? _IdContaDebito;

        private int? _IdContaCreditoFornecedores;

        private int? _IdContaCreditoRebates;

        private int? _IdCentroDeCustos;

        private int? _IdUnidadeDeNegocio;

        private int? _IdContaDebitoValorNaoReembolsavel;
        private int? _IdCentroDeCustoValorNaoReembolsavel;


        #endregion Atributos

        /// <summary>
        /// Generated by the database on insert and copied back into this property by LINQ to SQL
        /// once the row is saved.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return this._Id; }
            set
            {
                if (this._Id != value)
                {
                    this._Id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Version column that LINQ to SQL uses for optimistic concurrency. Because arrays are
        /// compared by reference, the setter skips the change test and notifies every time.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return this._TimeStamp; }
            set
            {
                this._TimeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// A non-nullable int column, so a row with no assigned IdCliente is saved with 0 rather
        /// than NULL.
        /// </summary>
        [Column()]
        public int IdCliente
        {
            get { return this._IdCliente; }
            set
            {
                if (this._IdCliente != value)
                {
                    this._IdCliente = value;
                    this.OnPropertyChanged("IdCliente");
                }
            }
        }

        [Column()]
        public string NomeDoServidor
        {
            get { return this._NomeDoServidor; }
            set
            {
                // Compared ordinally and accepting null: "Srv" replacing "srv" is a change,
                // trailing spaces count, and null replacing null is not.
                if (!String.Equals(this._NomeDoServidor, value, StringComparison.Ordinal))
                {
                    this._NomeDoServidor = value;
                    this.OnPropertyChanged("NomeDoServidor");
                }
            }
        }

        /// <summary>
        /// Plain int with no range check in the setter, so any value, including 0 or a negative, is
        /// stored and notified.
        /// </summary>
        [Column()]
        public int Porta
        {
            get { return this._Porta; }
            set
            {
                if (this._Porta != value)
                {
                    this._Porta = value;
                    this.OnPropertyChanged("Porta");
                }
            }
        }

        [Column()]
        public string NomeDoBancoDeDados
        {
            get { return this._NomeDoBancoDeDados; }
            set
            {
                // OnPropertyChanged receives the property name as a literal string, so renaming
                // the property without updating this string would announce the old name.
                if (!String.Equals(this._NomeDoBancoDeDados, value, StringComparison.Ordinal))
                {
                    this._NomeDoBancoDeDados = value;
                    this.OnPropertyChanged("NomeDoBancoDeDados");
                }
            }
        }

        [Column()]
        public string NomeDoUsuario
        {
            get { return this._NomeDoUsuario; }
            set
            {
                if (!String.Equals(this._NomeDoUsuario, value, StringComparison.Ordinal))
                {
                    this._NomeDoUsuario = value;
                    this.OnPropertyChanged("NomeDoUsuario");
                }
            }
        }

        [Column()]
        public string Senha
        {
            get { return this._Senha; }
            set
            {
                // Uses the same ordinal test as the other text columns; the setter stores the
                // string exactly as given.
                if (!String.Equals(this._Senha, value, StringComparison.Ordinal))
                {
                    this._Senha = value;
                    this.OnPropertyChanged("Senha");
                }
            }
        }

        /// <summary>
        /// NumeroDeOrdensDeServico, NumeroDeOrcamentos and NumeroDeTaxasAdm are independent int
        /// columns; their setters apply no bounds and no relation between them.
        /// </summary>
        [Column()]
        public int NumeroDeOrdensDeServico
        {
            get { return this._NumeroDeOrdensDeServico; }
            set
            {
                if (this._NumeroDeOrdensDeServico != value)
                {
                    this._NumeroDeOrdensDeServico = value;
                    this.OnPropertyChanged("NumeroDeOrdensDeServico");
                }
            }
        }

        [Column()]
        public int NumeroDeOrcamentos
        {
            get { return this._NumeroDeOrcamentos; }
            set
            {
                if (this._NumeroDeOrcamentos != value)
                {
                    this._NumeroDeOrcamentos = value;
                    this.OnPropertyChanged("NumeroDeOrcamentos");
                }
            }
        }

        [Column()]
        public int NumeroDeTaxasAdm
        {
            get { return this._NumeroDeTaxasAdm; }
            set
            {
                if (this._NumeroDeTaxasAdm != value)
                {
                    this._NumeroDeTaxasAdm = value;
                    this.OnPropertyChanged("NumeroDeTaxasAdm");
                }
            }
        }

        /// <summary>
        /// Stored as given; the setter does no validation, so a zero or negative value reaches the
        /// database unchanged.
        /// </summary>
        [Column()]
        public int DiasVencimentoFaturas
        {
            get { return this._DiasVencimentoFaturas; }
            set
            {
                if (this._DiasVencimentoFaturas != value)
                {
                    this._DiasVencimentoFaturas = value;
                    this.OnPropertyChanged("DiasVencimentoFaturas");
                }
            }
        }

        /// <summary>
        /// Held as free text: the entity does not restrict it to any set of values, and the
        /// comparison is case-sensitive.
        /// </summary>
        [Column()]
        public string MetodoDeCalculoVencimentoFaturas
        {
            get { return this._MetodoDeCalculoVencimentoFaturas; }
            set
            {
                if (!String.Equals(this._MetodoDeCalculoVencimentoFaturas, value, StringComparison.Ordinal))
                {
                    this._MetodoDeCalculoVencimentoFaturas = value;
                    this.OnPropertyChanged("MetodoDeCalculoVencimentoFaturas");
                }
            }
        }

        /// <summary>
        /// Nullable: assigning null clears the column. The lifted != makes null replacing null no
        /// change, while null replacing 5, or 5 replacing null, is one.
        /// </summary>
        [Column()]
        public int? IdContaDebito
        {
            get { return this._IdContaDebito; }
            set
            {
                if (this._IdContaDebito != value)
                {
                    this._IdContaDebito = value;
                    this.OnPropertyChanged("IdContaDebito");
                }
            }
        }

        /// <summary>
        /// Notified under the exact name IdContaCreditoFornecedores, so anything matching on the
        /// string passed to OnPropertyChanged must use that spelling.
        /// </summary>
        [Column()]
        public int? IdContaCreditoFornecedores
        {
            get { return this._IdContaCreditoFornecedores; }
            set
            {
                if (this._IdContaCreditoFornecedores != value)
                {
                    this._IdContaCreditoFornecedores = value;
                    this.OnPropertyChanged("IdContaCreditoFornecedores");
                }
            }
        }

        [Column()]
        public int? IdContaCreditoRebates
        {
            get { return this._IdContaCreditoRebates; }
            set
            {
                if (this._IdContaCreditoRebates != value)
                {
                    this._IdContaCreditoRebates = value;
                    this.OnPropertyChanged("IdContaCreditoRebates");
                }
            }
        }

        /// <summary>
        /// Like the other nullable ids, null here means no value is stored, which is distinct from
        /// 0.
        /// </summary>
        [Column()]
        public int? IdCentroDeCustos
        {
            get { return this._IdCentroDeCustos; }
            set
            {
                if (this._IdCentroDeCustos != value)
                {
                    this._IdCentroDeCustos = value;
                    this.OnPropertyChanged("IdCentroDeCustos");
                }
            }
        }

        /// <summary>
        /// IdUnidadeDeNegocio and IdCentroDeCustos are independent columns; the entity enforces no
        /// link between them.
        /// </summary>
        [Column()]
        public int? IdUnidadeDeNegocio
        {
            get { return this._IdUnidadeDeNegocio; }
            set
            {
                if (this._IdUnidadeDeNegocio != value)
                {
                    this._IdUnidadeDeNegocio = value;
                    this.OnPropertyChanged("IdUnidadeDeNegocio");
                }
            }
        }

        /// <summary>
        /// Its companion IdCentroDeCustoValorNaoReembolsavel is a separate nullable column, and
        /// setting one never changes the other.
        /// </summary>
        [Column()]
        public int? IdContaDebitoValorNaoReembolsavel
        {
            get { return this._IdContaDebitoValorNaoReembolsavel; }
            set
            {
                if (this._IdContaDebitoValorNaoReembolsavel != value)
                {
                    this._IdContaDebitoValorNaoReembolsavel = value;
                    this.OnPropertyChanged("IdContaDebitoValorNaoReembolsavel");
                }
            }
        }

        /// <summary>
        /// Follows the same compare-then-notify rule as the other columns and raises the change
        /// under its own property name.
        /// </summary>
        [Column()]
        public int? IdCentroDeCustoValorNaoReembolsavel
        {
            get { return this._IdCentroDeCustoValorNaoReembolsavel; }
            set
            {
                if (this._IdCentroDeCustoValorNaoReembolsavel != value)
                {
                    this._IdCentroDeCustoValorNaoReembolsavel = value;
                    this.OnPropertyChanged("IdCentroDeCustoValorNaoReembolsavel");
                }
            }
        }

    }
}

/*
 * Holds a NotaDeDebito as a LINQ to SQL entity. Only the Column members are mapped: the key, the
 * row version, the issue date, the three Id links, the discount and the notes. The client,
 * company, account and invoice details, both totals and the item list have no mapping and hold
 * only what is assigned to them. Every setter except TimeStamp compares against the current value,
 * then stores it and calls OnPropertyChanged, so bound views refresh only on a real change.
 * Setters that feed a formatted read-only property also raise that property's name. Item finds one
 * non-summary line in Itens.
 */
using System;
using System.Data.Linq.Mapping;
using System.ComponentModel;
using RENRAVO.Infra.TypeExtension;
using System.Linq;

namespace Domain.entity
{
    [Table]
    public class NotaDeDebito : BasicEntity
    {
        private DateTime _dataDeEmissao;
        private int _id;
        private byte[] _timeStamp;
        private int _idEmpresa;
        private int _idCliente;
        private int _idContaCredito;
        private decimal _valorDoDesconto;
        private string _observacoes;
        private string _nomeDaEmpresa;
        private string _cpfDoCliente;
        private string _cnpjDoCliente;
        private string _inscricaoEstadualDoCliente;
        private string _nomeDoCliente;
        private string _captionDoCliente;
        private string _enderecoDoClienteLogradouro;
        private string _enderecoDoClienteNumero;
        private string _enderecoDoClienteComplemento;
        private string _enderecoDoClienteCep;
        private string _enderecoDoClienteBairro;
        private string _enderecoDoClienteNomeDoMunicipio;
        private string _enderecoDoClienteSiglaDoEstado;
        private string _nomeDaContaDeCredito;
        private string _nomeDaUnidadeDeNegocio;
        private string _nomeDoAnoAgricola;
        private int? _idFatura;
        private DateTime? _dataDaFatura;
        private decimal _valorTotal;
        private decimal _valorTotalLíquido;
        /// <summary>
        /// Starts as null and nothing in this class creates the list, which is why Item checks for
        /// null before querying.
        /// </summary>
        private BindingList<ItemDeNotaDeDebito> _itens;
        private DateTime? _dataDeVencimento;

        /// <summary>
        /// IsDbGenerated lets the database assign the key on insert. LINQ to SQL then writes it
        /// back through this setter, which notifies once the value moves off its default of 0.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return _id; }

            set
            {
                if (_id == value)
                {
                    return;
                }

                _id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// IsVersion makes this the row-version column that LINQ to SQL checks for optimistic
        /// concurrency on update. The setter has no equality test, so every assignment, even of the
        /// same array, raises the notification.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return _timeStamp; }

            set
            {
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public DateTime DataDeEmissao
        {
            get
            {
                return _dataDeEmissao;
            }
            set
            {
                // DateTime.Equals compares ticks and ignores Kind, and this test runs on the
                // incoming value before it is relabeled. Assigning the same clock time with a
                // different Kind therefore returns here and leaves the stored value unchanged.
                if (DateTime.Equals(_dataDeEmissao, value))
                {
                    return;
                }

                // SpecifyKind relabels without converting: a Local value of 10:00 is stored as
                // 10:00 Utc. The caller must pass a time that is already in UTC for the label to
                // be true.
                _dataDeEmissao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDeEmissao");
            }
        }

        /// <summary>
        /// IdEmpresa, IdCliente and IdContaCredito are plain int columns. This class declares no
        /// LINQ to SQL Association for them, and the name properties below are not filled from
        /// these ids here.
        /// </summary>
        [Column]
        public int IdEmpresa
        {
            get { return _idEmpresa; }

            set
            {
                if (_idEmpresa == value)
                {
                    return;
                }

                _idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        [Column]
        public int IdCliente
        {
            get { return _idCliente; }

            set
            {
                if (_idCliente == value)
                {
                    return;
                }

                _idCliente = value;
                OnPropertyChanged("IdCliente");
            }
        }

        [Column]
        public int IdContaCredito
        {
            get { return _idContaCredito; }

            set
            {
                if (_idContaCredito == value)
                {
                    return;
                }

                _idContaCredito = value;
                OnPropertyChanged("IdContaCredito");
            }
        }

        [Column]
        public decimal ValorDoDesconto
        {
            get { return _valorDoDesconto; }

            set
            {
                // decimal.Equals compares numeric value, not scale. Assigning 5.00m over a stored
                // 5.0m returns here, keeps the old scale and does not notify.
                if (decimal.Equals(_valorDoDesconto, value))
                {
                    return;
                }

                _valorDoDesconto = value;
                OnPropertyChanged("ValorDoDesconto");
            }
        }

        [Column]
        public string Observacoes
        {
            get { return _observacoes; }

            set
            {
                // Ordinal comparison is case-sensitive and tells null from the empty string, so
                // switching between null and "" still counts as a change.
                if (String.Equals(_observacoes, value, StringComparison.Ordinal))
                {
                    return;
                }

                _observacoes = value;
                OnPropertyChanged("Observacoes");
            }
        }

        /// <summary>
        /// This property and every one below it lack a Column attribute, so the LINQ to SQL mapping
        /// ignores them. They are neither loaded nor saved with the row and hold only what is
        /// assigned in memory.
        /// </summary>
        public string NomeDaEmpresa
        {
            get { return _nomeDaEmpresa; }

            set
            {
                if (String.Equals(_nomeDaEmpresa, value, StringComparison.Ordinal))
                {
                    return;
                }

                _nomeDaEmpresa = value;
                OnPropertyChanged("NomeDaEmpresa");
            }
        }

        public string CpfDoCliente
        {
            get { return _cpfDoCliente; }

            set
            {
                if (String.Equals(_cpfDoCliente, value, StringComparison.Ordinal))
                {
                    return;
                }

                _cpfDoCliente = value;
                // CnpjCpfFormatadoDoCliente has no field or setter of its own, so this source
                // setter must raise its name for bound views to re-read it.
                OnPropertyChanged("CnpjCpfFormatadoDoCliente");
                OnPropertyChanged("CpfDoCliente");
            }
        }

        public string CnpjDoCliente
        {
            get { return _cnpjDoCliente; }

            set
            {
                if (String.Equals(_cnpjDoCliente, value, StringComparison.Ordinal))
                {
                    return;
                }

                _cnpjDoCliente = value;
                // This is the same dependency as in CpfDoCliente, since a new CNPJ can change
                // which document the formatted property shows.
                OnPropertyChanged("CnpjCpfFormatadoDoCliente");
                OnPropertyChanged("CnpjDoCliente");
            }
        }

        /// <summary>
        /// Picks one document to show. A CNPJ of exactly 14 characters wins even when an
        /// 11-character CPF is also set. A 13-character CNPJ falls through to the CPF test, and if
        /// neither length matches the result is an empty string, never null.
        /// </summary>
        public string CnpjCpfFormatadoDoCliente
        {
            get
            {
                if(CnpjDoCliente != null && CnpjDoCliente.Length == 14)
                {
                    return CnpjDoCliente.Formatted("##.###.###/####-##");
                }
                if (CpfDoCliente != null && CpfDoCliente.Length == 11)
                {
                    return CpfDoCliente.Formatted("###.###.###-##");
                }
                return string.Empty;
            }
        }

        public string InscricaoEstadualDoCliente
        {
            get { return _inscricaoEstadualDoCliente; }

            set
            {
                if (String.Equals(_inscricaoEstadualDoCliente, value, StringComparison.Ordinal))
                {
                    return;
                }

                _inscricaoEstadualDoCliente = value;
                OnPropertyChanged("InscricaoEstadualDoCliente");
            }
        }

        public string NomeDoCliente
        {
            get { return _nomeDoCliente; }

            set
            {
                if (String.Equals(_nomeDoCliente, value, StringComparison.Ordinal))
                {
                    return;
                }

                _nomeDoCliente = value;
                OnPropertyChanged("NomeDoCliente");
            }
        }

        public string CaptionDoCliente
        {
            get { return _captionDoCliente; }

            set
            {
                if (String.Equals(_captionDoCliente, value, StringComparison.Ordinal))
                {
                    return;
                }

                _captionDoCliente = value;
                OnPropertyChanged("CaptionDoCliente");
            }
        }

        public string EnderecoDoClienteLogradouro
        {
            get { return _enderecoDoClienteLogradouro; }

            set
            {
                if (String.Equals(_enderecoDoClienteLogradouro, value, StringComparison.Ordinal))
                {
                    return;
                }

                _enderecoDoClienteLogradouro = value;
                OnPropertyChanged("EnderecoDoClienteLogradouro");
            }
        }

        public string EnderecoDoClienteNumero
        {
            get { return _enderecoDoClienteNumero; }

            set
            {
                if (String.Equals(_enderecoDoClienteNumero, value, StringComparison.Ordinal))
                {
                    return;
                }

                _enderecoDoClienteNumero = value;
                OnPropertyChanged("EnderecoDoClienteNumero");
            }
        }

        public string EnderecoDoClienteComplemento
        {
            get { return _enderecoDoClienteComplemento; }

            set
            {
                if (String.Equals(_enderecoDoClienteComplemento, value, StringComparison.Ordinal))
                {
                    return;
                }

                _enderecoDoClienteComplemento = value;
                OnPropertyChanged("EnderecoDoClienteComplemento");
            }
        }

        public string EnderecoDoClienteCep
        {
            get { return _enderecoDoClienteCep; }

            set
            {
                if (String.Equals(_enderecoDoClienteCep, value, StringComparison.Ordinal))
                {
                    return;
                }

                _enderecoDoClienteCep = value;
                // Raised before the plain name so that the masked value from
                // EnderecoDoClienteCepFormatado is refreshed too.
                OnPropertyChanged("EnderecoDoClienteCepFormatado");
                OnPropertyChanged("EnderecoDoClienteCep");
            }
        }

        public string EnderecoDoClienteCepFormatado
        {
            get
            {
                // Only null or empty short-circuits. A CEP of any other length, such as 7
                // characters, is still passed to the mask, because there is no length check here
                // as there is for CNPJ and CPF.
                if (string.IsNullOrEmpty(EnderecoDoClienteCep)) return string.Empty;
                return EnderecoDoClienteCep.Formatted("#####-###");
            }
        }

        public string EnderecoDoClienteBairro
        {
            get { return _enderecoDoClienteBairro; }

            set
            {
                if (String.Equals(_enderecoDoClienteBairro, value, StringComparison.Ordinal))
                {
                    return;
                }

                _enderecoDoClienteBairro = value;
                OnPropertyChanged("EnderecoDoClienteBairro");
            }
        }

        public string EnderecoDoClienteNomeDoMunicipio
        {
            get { return _enderecoDoClienteNomeDoMunicipio; }

            set
            {
                if (String.Equals(_enderecoDoClienteNomeDoMunicipio, value, StringComparison.Ordinal))
                {
                    return;
                }

                _enderecoDoClienteNomeDoMunicipio = value;
                OnPropertyChanged("EnderecoDoClienteNomeDoMunicipio");
            }
        }

        public string EnderecoDoClienteSiglaDoEstado
        {
            get { return _enderecoDoClienteSiglaDoEstado; }

            set
            {
                if (String.Equals(_enderecoDoClienteSiglaDoEstado, value, StringComparison.Ordinal))
                {
                    return;
                }

                _enderecoDoClienteSiglaDoEstado = value;
                OnPropertyChanged("EnderecoDoClienteSiglaDoEstado");
            }
        }

        public string NomeDaContaDeCredito
        {
            get { return _nomeDaContaDeCredito; }

            set
            {
                if (String.Equals(_nomeDaContaDeCredito, value, StringComparison.Ordinal))
                {
                    return;
                }

                _nomeDaContaDeCredito = value;
                OnPropertyChanged("NomeDaContaDeCredito");
            }
        }

        public string NomeDaUnidadeDeNegocio
        {
            get { return _nomeDaUnidadeDeNegocio; }

            set
            {
                if (String.Equals(_nomeDaUnidadeDeNegocio, value, StringComparison.Ordinal))
                {
                    return;
                }

                _nomeDaUnidadeDeNegocio = value;
                OnPropertyChanged("NomeDaUnidadeDeNegocio");
            }
        }

        public string NomeDoAnoAgricola
        {
            get { return _nomeDoAnoAgricola; }

            set
            {
                if (String.Equals(_nomeDoAnoAgricola, value, StringComparison.Ordinal))
                {
                    return;
                }

                _nomeDoAnoAgricola = value;
                OnPropertyChanged("NomeDoAnoAgricola");
            }
        }

        public int? IdFatura
        {
            get { return _idFatura; }

            set
            {
                // Nullable.Equals treats two nulls as equal and treats null against any value as
                // different. Clearing a set invoice id therefore notifies, while clearing one that
                // is already null does not.
                if (Nullable.Equals(_idFatura, value))
                {
                    return;
                }

                _idFatura = value;
                OnPropertyChanged("IdFatura");
            }
        }

        public DateTime? DataDaFatura
        {
            get { return _dataDaFatura; }

            set
            {
                if (Nullable.Equals(_dataDaFatura, value))
                {
                    return;
                }

                _dataDaFatura = value;
                OnPropertyChanged("DataDaFatura");
            }
        }

        /// <summary>
        /// Neither total is computed from Itens or ValorDoDesconto in this class; both hold
        /// whatever is assigned.
        /// </summary>
        public decimal ValorTotal
        {
            get { return _valorTotal; }

            set
            {
                if (decimal.Equals(_valorTotal, value))
                {
                    return;
                }

                _valorTotal = value;
                OnPropertyChanged("ValorTotal");
            }
        }

        public decimal ValorTotalLiquido
        {
            get { return _valorTotalLíquido; }

            set
            {
                if (decimal.Equals(_valorTotalLíquido, value))
                {
                    return;
                }

                _valorTotalLíquido = value;
                OnPropertyChanged("ValorTotalLiquido");
            }
        }

        public BindingList<ItemDeNotaDeDebito> Itens
        {
            get { return _itens; }

            set
            {
                // BindingList does not override Equals, so this is a reference test. Assigning a
                // different list with the same items still notifies, while adding or removing
                // items in the current list raises no Itens notification here.
                if (Equals(_itens, value))
                {
                    return;
                }

                _itens = value;
                OnPropertyChanged("Itens");
            }
        }

        /// <summary>
        /// Unlike DataDeEmissao, this date is unmapped and stored without SpecifyKind, so it keeps
        /// whatever Kind it is given.
        /// </summary>
        public DateTime? DataDeVencimento
        {
            get
            {
                return _dataDeVencimento;
            }
            set
            {
                if (Nullable.Equals(_dataDeVencimento, value))
                {
                    return;
                }

                _dataDeVencimento = value;
                OnPropertyChanged("DataDeVencimento");
            }
        }

        /// <summary>
        /// Returns the first non-summary item whose Origem and IdOrigem both match. Returns null
        /// when Itens is null or nothing matches.
        /// </summary>
        public ItemDeNotaDeDebito Item(string origem, int idOrigem)
        {
            if (Itens == null) return null;
            // Lines with Sumario set are never returned, even when their origin matches. Origem is
            // compared with ==, which for strings is ordinal and case-sensitive, and among
            // duplicate matches the earliest in list order wins.
            return Itens.Where(i => !i.Sumario && i.Origem == origem && i.IdOrigem == idOrigem).FirstOrDefault();
        }
    }
}

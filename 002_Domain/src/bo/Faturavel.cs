/*
 * Holds one billable item as a serializable business object: identifiers of the company, client,
 * payer, contract, service, business unit and revenue account, quantities and monetary values, and
 * the numbers of the invoice or receipt it ended up on. Each stored value sits behind a property
 * whose setter calls OnPropertyChanged with the property's name, and most setters do so only when
 * the value actually changes. ValorTotalAjustado is computed from ValorTotal plus ValorAjuste, so
 * the setters of those two also announce it. Copia moves every stored value from one instance to
 * another through the public setters, and Clona builds a fresh instance on top of Copia.
 */
using System;
using System.Runtime.Serialization;

namespace Domain.bo
{
    /// <summary>
    /// The contract name and the empty namespace, together with the one- or two-letter member names
    /// below, form the serialized shape. Renaming a C# property leaves the wire format alone, but
    /// changing any Name value here breaks data already written or clients that expect the old
    /// names.
    /// </summary>
    [DataContract(Name = "DC024", Namespace = "")]
    public class Faturavel : BusinessObjectBase
    {
        #region Campos
        int id;
        /// <summary>
        /// Kept as a raw byte array and never compared in its setter; assigning it stores the
        /// reference, so two instances can end up holding the same array.
        /// </summary>
        byte[] timeStamp;
        int idEmpresa;
        int idCliente;
        string origem;
        int idOrigem;
        string descricao;
        /// <summary>
        /// Quantidade, valorUnitario and valorTotal are stored independently; nothing in this class
        /// recomputes the total when quantity or unit price changes.
        /// </summary>
        decimal quantidade;
        decimal saldoFaturamentoAntecipado;
        string unidadeDeMedida;
        decimal valorUnitario;
        DateTime dataDeVencimento;
        /// <summary>
        /// The two nullable item identifiers stay null until the item is linked to an invoice item
        /// or a receipt item respectively.
        /// </summary>
        int? idItemDeNotaFiscal;
        int? idItemDeRecibo;
        int idSacado;
        int? idContrato;
        int idServico;
        int idUnidadeDeNegocio;
        int idContaDeReceita;
        string numeroDoContrato;
        string numeroOuIdDoContrato;
        string numeroDaNotaFiscal;
        int? numeroDoRecibo;
        string situacao;
        decimal? valorMateriais;
        decimal? valorServicos;
        string numeroDaNotaDeEmpenho;
        string numeroDaDotacao;
        string nomeDoDepartamento;
        string nomeDaUnidade;
        string nomeDoCentroDeCustos;
        string placaOuIdentificacao;
        DateTime? dataDeCriacao;
        decimal valorNFsFornecedores;
        decimal valorRetencoes;
        decimal valorTotal;
        /// <summary>
        /// Added to valorTotal by ValorTotalAjustado; it can be negative to reduce the total.
        /// </summary>
        decimal valorAjuste;
        /// <summary>
        /// Not serialized (see IgnoreDataMember on its property) but still copied by Copia, so it
        /// survives Clona but not a round trip through the serializer.
        /// </summary>
        string observacoes;
        #endregion

        #region Propriedades
        [DataMember(Name = "A")]
        public int Id
        {
            get { return this.id; }
            // Same pattern as every setter below except TimeStamp: write and notify only on a real
            // change, so assigning the current value raises nothing.
            set
            {
                if (this.id != value)
                {
                    this.id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }
        [DataMember(Name = "B")]
        public byte[] TimeStamp
        {
            get
            {
                return timeStamp;
            }
            // Unlike the other setters there is no equality check, so every assignment, even of
            // the same array or null, raises a change notification.
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }
        [DataMember(Name = "C")]
        public int IdEmpresa
        {
            get { return this.idEmpresa; }
            set
            {
                if (this.idEmpresa != value)
                {
                    this.idEmpresa = value;
                    this.OnPropertyChanged("IdEmpresa");
                }
            }
        }
        [DataMember(Name = "D")]
        public int IdCliente
        {
            get { return this.idCliente; }
            set
            {
                if (this.idCliente != value)
                {
                    this.idCliente = value;
                    this.OnPropertyChanged("IdCliente");
                }
            }
        }
        [DataMember(Name = "E")]
        public string Origem
        {
            get { return this.origem; }
            // String != compares contents, so assigning an equal but distinct string raises no
            // notification; null to null is also treated as unchanged.
            set
            {
                if (this.origem != value)
                {
                    this.origem = value;
                    this.OnPropertyChanged("Origem");
                }
            }
        }
        [DataMember(Name = "F")]
        public int IdOrigem
        {
            get { return this.idOrigem; }
            set
            {
                if (this.idOrigem != value)
                {
                    this.idOrigem = value;
                    this.OnPropertyChanged("IdOrigem");
                }
            }
        }
        [DataMember(Name = "G")]
        public string Descricao
        {
            get { return this.descricao; }
            set
            {
                if (this.descricao != value)
                {
                    this.descricao = value;
                    this.OnPropertyChanged("Descricao");
                }
            }
        }
        [DataMember(Name = "H")]
        public decimal Quantidade
        {
            get { return this.quantidade; }
            set
            {
                if (this.quantidade != value)
                {
                    this.quantidade = value;
                    this.OnPropertyChanged("Quantidade");
                }
            }
        }
        /// <summary>
        /// With EmitDefaultValue false a null unit is left out of the output entirely; on reading,
        /// a missing member leaves the field at its default, so null round-trips as null.
        /// </summary>
        [DataMember(Name = "I", EmitDefaultValue=false)]
        public string UnidadeDeMedida
        {
            get { return this.unidadeDeMedida; }
            set
            {
                if (this.unidadeDeMedida != value)
                {
                    this.unidadeDeMedida = value;
                    this.OnPropertyChanged("UnidadeDeMedida");
                }
            }
        }
        [DataMember(Name = "J")]
        public decimal ValorUnitario
        {
            get { return this.valorUnitario; }
            set
            {
                if (this.valorUnitario != value)
                {
                    this.valorUnitario = value;
                    this.OnPropertyChanged("ValorUnitario");
                }
            }
        }

        [DataMember(Name = "K")]
        public decimal ValorTotal
        {
            get { return this.valorTotal; }
            // Raises the notification for the computed ValorTotalAjustado before its own, because
            // that property has no setter and would otherwise never announce that it changed.
            // Example: moving ValorTotal from 100 to 120 with ValorAjuste at -15 changes
            // ValorTotalAjustado from 85 to 105.
            set
            {
                if (this.valorTotal != value)
                {
                    this.valorTotal = value;
                    this.OnPropertyChanged("ValorTotalAjustado");
                    this.OnPropertyChanged("ValorTotal");
                }
            }
        }
        [DataMember(Name = "L")]
        public DateTime DataDeVencimento
        {
            get { return this.dataDeVencimento; }
            set
            {
                // DataDeVencimento is not nullable, so an instance that was never given a due date
                // holds DateTime.MinValue rather than null.
                if (this.dataDeVencimento != value)
                {
                    this.dataDeVencimento = value;
                    this.OnPropertyChanged("DataDeVencimento");
                }
            }
        }
        [DataMember(Name = "M", EmitDefaultValue=false)]
        public int? IdItemDeNotaFiscal
        {
            get { return this.idItemDeNotaFiscal; }
            set
            {
                // Lifted comparison on int?: null versus null counts as equal and null versus any
                // number counts as different, so clearing a linked item raises a notification
                // once.
                if (this.idItemDeNotaFiscal != value)
                {
                    this.idItemDeNotaFiscal = value;
                    this.OnPropertyChanged("IdItemDeNotaFiscal");
                }
            }
        }
        [DataMember(Name = "N", EmitDefaultValue = false)]
        public int? IdItemDeRecibo
        {
            get { return this.idItemDeRecibo; }
            set
            {
                if (this.idItemDeRecibo != value)
                {
                    this.idItemDeRecibo = value;
                    this.OnPropertyChanged("IdItemDeRecibo");
                }
            }
        }
        [DataMember(Name = "O")]
        public int IdSacado
        {
            get { return this.idSacado; }
            set
            {
                if (this.idSacado != value)
                {
                    this.idSacado = value;
                    this.OnPropertyChanged("IdSacado");
                }
            }
        }
        [DataMember(Name = "P", EmitDefaultValue=false)]
        public int? IdContrato
        {
            get { return this.idContrato; }
            set
            {
                if (this.idContrato != value)
                {
                    this.idContrato = value;
                    this.OnPropertyChanged("IdContrato");
                }
            }
        }
        [DataMember(Name = "Q")]
        public int IdServico
        {
            get { return this.idServico; }
            set
            {
                if (this.idServico != value)
                {
                    this.idServico = value;
                    this.OnPropertyChanged("IdServico");
                }
            }
        }
        [DataMember(Name = "R")]
        public int IdUnidadeDeNegocio
        {
            get { return this.idUnidadeDeNegocio; }
            set
            {
                if (this.idUnidadeDeNegocio != value)
                {
                    this.idUnidadeDeNegocio = value;
                    this.OnPropertyChanged("IdUnidadeDeNegocio");
                }
            }
        }
        [DataMember(Name = "S")]
        public int IdContaDeReceita
        {
            get { return this.idContaDeReceita; }
            set
            {
                if (this.idContaDeReceita != value)
                {
                    this.idContaDeReceita = value;
                    this.OnPropertyChanged("IdContaDeReceita");
                }
            }
        }

        [DataMember(Name = "T", EmitDefaultValue=false)]
        public string NumeroDoContrato
        {
            get { return this.numeroDoContrato; }
            set
            {
                if (this.numeroDoContrato != value)
                {
                    this.numeroDoContrato = value;
                    this.OnPropertyChanged("NumeroDoContrato");
                }
            }
        }
        [DataMember(Name = "U", EmitDefaultValue = false)]
        public string NumeroOuIdDoContrato
        {
            get { return this.numeroOuIdDoContrato; }
            set
            {
                if (this.numeroOuIdDoContrato != value)
                {
                    this.numeroOuIdDoContrato = value;
                    this.OnPropertyChanged("NumeroOuIdDoContrato");
                }
            }
        }
        [DataMember(Name = "V", EmitDefaultValue=false)]
        public string NumeroDaNotaFiscal
        {
            get { return this.numeroDaNotaFiscal; }
            set
            {
                if (this.numeroDaNotaFiscal != value)
                {
                    this.numeroDaNotaFiscal = value;
                    this.OnPropertyChanged("NumeroDaNotaFiscal");
                }
            }
        }
        /// <summary>
        /// The names are not in the same order as the properties: NumeroDoRecibo uses "X" and
        /// Situacao uses "W". Without an explicit Order, DataContractSerializer writes members
        /// sorted by name, so "W" comes before "X" in the output.
        /// </summary>
        [DataMember(Name = "X", EmitDefaultValue=false)]
        public int? NumeroDoRecibo
        {
            get { return this.numeroDoRecibo; }
            set
            {
                if (this.numeroDoRecibo != value)
                {
                    this.numeroDoRecibo = value;
                    this.OnPropertyChanged("NumeroDoRecibo");
                }
            }
        }
        [DataMember(Name = "W")]
        public string Situacao
        {
            get { return this.situacao; }
            set
            {
                if (this.situacao != value)
                {
                    this.situacao = value;
                    this.OnPropertyChanged("Situacao");
                }
            }
        }
        /// <summary>
        /// Unlike the optional decimals below, this one always serializes, including a zero
        /// balance.
        /// </summary>
        [DataMember(Name = "Y")]
        public decimal SaldoFaturamentoAntecipado
        {
            get { return this.saldoFaturamentoAntecipado; }
            set
            {
                if (this.saldoFaturamentoAntecipado != value)
                {
                    this.saldoFaturamentoAntecipado = value;
                    this.OnPropertyChanged("SaldoFaturamentoAntecipado");
                }
            }
        }
        /// <summary>
        /// Nullable decimals with EmitDefaultValue false are omitted when null, while an explicit
        /// zero is still written, so null and zero stay distinguishable after serialization.
        /// </summary>
        [DataMember(Name = "Z", EmitDefaultValue = false)]
        public decimal? ValorMateriais
        {
            get { return this.valorMateriais; }
            set
            {
                if (this.valorMateriais != value)
                {
                    this.valorMateriais = value;
                    this.OnPropertyChanged("ValorMateriais");
                }
            }
        }
        [DataMember(Name = "a", EmitDefaultValue = false)]
        public decimal? ValorServicos
        {
            get { return this.valorServicos; }
            set
            {
                if (this.valorServicos != value)
                {
                    this.valorServicos = value;
                    this.OnPropertyChanged("ValorServicos");
                }
            }
        }
        [DataMember(Name = "b", EmitDefaultValue = false)]
        public string NumeroDaNotaDeEmpenho
        {
            get { return this.numeroDaNotaDeEmpenho; }
            set
            {
                if (this.numeroDaNotaDeEmpenho != value)
                {
                    this.numeroDaNotaDeEmpenho = value;
                    this.OnPropertyChanged("NumeroDaNotaDeEmpenho");
                }
            }
        }
        [DataMember(Name = "c", EmitDefaultValue = false)]
        public string NumeroDaDotacao
        {
            get { return this.numeroDaDotacao; }
            set
            {
                if (this.numeroDaDotacao != value)
                {
                    this.numeroDaDotacao = value;
                    this.OnPropertyChanged("NumeroDaDotacao");
                }
            }
        }
        [DataMember(Name = "d", EmitDefaultValue = false)]
        public string NomeDoDepartamento
        {
            get { return this.nomeDoDepartamento; }
            set
            {
                if (this.nomeDoDepartamento != value)
                {
                    this.nomeDoDepartamento = value;
                    this.OnPropertyChanged("NomeDoDepartamento");
                }
            }
        }
        [DataMember(Name = "e", EmitDefaultValue = false)]
        public string NomeDaUnidade
        {
            get { return this.nomeDaUnidade; }
            set
            {
                if (this.nomeDaUnidade != value)
                {
                    this.nomeDaUnidade = value;
                    this.OnPropertyChanged("NomeDaUnidade");
                }
            }
        }
        [DataMember(Name = "f", EmitDefaultValue = false)]
        public string NomeDoCentroDeCustos
        {
            get { return this.nomeDoCentroDeCustos; }
            set
            {
                if (this.nomeDoCentroDeCustos != value)
                {
                    this.nomeDoCentroDeCustos = value;
                    this.OnPropertyChanged("NomeDoCentroDeCustos");
                }
            }
        }
        [DataMember(Name = "g", EmitDefaultValue = false)]
        public string PlacaOuIdentificacao
        {
            get { return this.placaOuIdentificacao; }
            set
            {
                if (this.placaOuIdentificacao != value)
                {
                    this.placaOuIdentificacao = value;
                    this.OnPropertyChanged("PlacaOuIdentificacao");
                }
            }
        }
        [DataMember(Name = "h", EmitDefaultValue = false)]
        public DateTime? DataDeCriacao
        {
            get { return this.dataDeCriacao; }
            set
            {
                if (this.dataDeCriacao != value)
                {
                    this.dataDeCriacao = value;
                    this.OnPropertyChanged("DataDeCriacao");
                }
            }
        }
        /// <summary>
        /// Here the type is a plain decimal, so EmitDefaultValue false omits a value of 0; a
        /// missing member reads back as 0, so the value still round-trips.
        /// </summary>
        [DataMember(Name="i", EmitDefaultValue=false)]
        public decimal ValorNFsFornecedores
        {
            get
            {
                return this.valorNFsFornecedores;
            }
            set
            {
                if (this.valorNFsFornecedores != value)
                {
                    this.valorNFsFornecedores = value;
                    this.OnPropertyChanged("ValorNFsFornecedores");
                }
            }
        }
        [DataMember(Name="j", EmitDefaultValue=false)]
        public decimal ValorRetencoes
        {
            get
            {
                return this.valorRetencoes;
            }
            set
            {
                if (this.valorRetencoes != value)
                {
                    this.valorRetencoes = value;
                    this.OnPropertyChanged("ValorRetencoes");
                }
            }
        }
        [DataMember(Name = "k", EmitDefaultValue = false)]
        public decimal ValorAjuste
        {
            get
            {
                return this.valorAjuste;
            }
            // Mirrors ValorTotal: announces ValorTotalAjustado first because the sum depends on
            // this value. Example: ValorTotal 200 and ValorAjuste moving from 0 to -30 turns
            // ValorTotalAjustado from 200 into 170.
            set
            {
                if (this.valorAjuste != value)
                {
                    this.valorAjuste = value;
                    this.OnPropertyChanged("ValorTotalAjustado");
                    this.OnPropertyChanged("ValorAjuste");
                }
            }
        }
        /// <summary>
        /// Excluded from the data contract, so serialized copies of this object carry no
        /// observations even when the field is set.
        /// </summary>
        [IgnoreDataMember]
        public string Observacoes
        {
            get
            {
                return this.observacoes;
            }
            set
            {
                if (this.observacoes != value)
                {
                    this.observacoes = value;
                    this.OnPropertyChanged("Observacoes");
                }
            }
        }
        #endregion

        #region Calculados
        /// <summary>
        /// Read-only and unstored, hence not a data member; it is always recomputed from the two
        /// properties and relies on their setters for change notification.
        /// </summary>
        public decimal ValorTotalAjustado
        {
            get
            {
                return this.ValorTotal + this.ValorAjuste;
            }
        }
        #endregion

        /// <summary>
        /// Copies all 38 stored fields, including Id and TimeStamp, so the target takes on the
        /// source's identity and concurrency stamp. Each assignment goes through a setter, which
        /// means the target raises a notification for every value that differs, and TimeStamp
        /// always raises one. A null source or target throws NullReferenceException on the first
        /// line. A field added to the class must also be added here, or Clona will silently drop
        /// it.
        /// </summary>
        public static void Copia(Faturavel origem, Faturavel destino)
        {
            destino.DataDeVencimento = origem.DataDeVencimento;
            destino.Descricao = origem.Descricao;
            destino.Id = origem.Id;
            destino.IdCliente = origem.IdCliente;
            destino.IdContaDeReceita = origem.IdContaDeReceita;
            destino.IdContrato = origem.IdContrato;
            destino.IdEmpresa = origem.IdEmpresa;
            destino.IdItemDeNotaFiscal = origem.IdItemDeNotaFiscal;
            destino.IdItemDeRecibo = origem.IdItemDeRecibo;
            destino.IdOrigem = origem.IdOrigem;
            destino.IdSacado = origem.IdSacado;
            destino.IdServico = origem.IdServico;
            destino.IdUnidadeDeNegocio = origem.IdUnidadeDeNegocio;
            destino.NumeroDaNotaFiscal = origem.NumeroDaNotaFiscal;
            destino.NumeroDoContrato = origem.NumeroDoContrato;
            destino.NumeroDoRecibo = origem.NumeroDoRecibo;
            destino.Origem = origem.Origem;
            destino.Quantidade = origem.Quantidade;
            destino.SaldoFaturamentoAntecipado = origem.SaldoFaturamentoAntecipado;
            destino.Situacao = origem.Situacao;
            // Only the array reference is assigned, so source and target share one array and
            // writing into its bytes affects both.
            destino.TimeStamp = origem.TimeStamp;
            destino.UnidadeDeMedida = origem.UnidadeDeMedida;
            destino.ValorMateriais = origem.ValorMateriais;
            destino.ValorServicos = origem.ValorServicos;
            // ValorTotal is copied before ValorAjuste, so the target can announce
            // ValorTotalAjustado twice, once with an intermediate sum made of the new total and
            // the old adjustment.
            destino.ValorTotal = origem.ValorTotal;
            destino.ValorUnitario = origem.ValorUnitario;
            destino.NumeroDaNotaDeEmpenho = origem.NumeroDaNotaDeEmpenho;
            destino.NumeroDaDotacao = origem.NumeroDaDotacao;
            destino.NomeDoDepartamento = origem.NomeDoDepartamento;
            destino.NomeDaUnidade = origem.NomeDaUnidade;
            destino.NomeDoCentroDeCustos = origem.NomeDoCentroDeCustos;
            destino.PlacaOuIdentificacao = origem.PlacaOuIdentificacao;
            destino.DataDeCriacao = origem.DataDeCriacao;
            destino.NumeroOuIdDoContrato = origem.NumeroOuIdDoContrato;
            destino.ValorNFsFornecedores = origem.ValorNFsFornecedores;
            destino.ValorRetencoes = origem.ValorRetencoes;
            // Copied even though it never serializes, which keeps observations on in-memory
            // copies.
            destino.Observacoes = origem.Observacoes;
            // Last assignment; after it the target's ValorTotalAjustado equals the source's.
            destino.ValorAjuste = origem.ValorAjuste;
        }

        /// <summary>
        /// Builds a new instance with the parameterless constructor and fills it through Copia, so
        /// the result has the same Id and TimeStamp as this object. Only the values of this class
        /// are transferred, and the byte array is shared rather than duplicated.
        /// </summary>
        public Faturavel Clona()
        {
            Faturavel c = new Faturavel();
            // Copia runs on a fresh object, so any notifications it raises reach only handlers
            // attached during construction; none can have been attached from outside yet.
            Faturavel.Copia(this, c);
            return c;
        }
    }
}

/*
 * Holds one screen's worth of billing-queue data: a list of Item rows plus twelve GenericoVO lists
 * and a list of RequisitosParaFaturamentoDTO. Every property setter skips unchanged values and
 * otherwise calls OnPropertyChanged, inherited from DTOBase, with the property's name. Setters
 * whose field feeds a computed total also call OnPropertyChanged for that total, so watchers of
 * derived values hear about the change. The nested Item type is the only part marked for
 * data-contract serialization, and it carries short wire names. Item also decides, through
 * AptoParaFaturamento, whether a row's invoice amounts and attached documents meet what is needed
 * for billing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Domain.vo;

namespace Domain.dto
{
    /// <summary>
    /// Container for the queue; it has no DataContract attribute, unlike the nested Item, and all
    /// of its members are lists that are replaced as a whole.
    /// </summary>
    public class FilaDeFaturamentoDTO : DTOBase
    {
        /// <summary>
        /// Rows of the queue, one Item per billable entry.
        /// </summary>
        private List<Item> _itens;
        /// <summary>
        /// The twelve GenericoVO lists follow, in declaration order, the same sequence as Item's
        /// twelve name/Key pairs (Empresa, Cliente, Sacado, Origem, Situacao, NotaDeEmpenho,
        /// Dotacao, Departamento, Unidade, CentroDeCustos, Fornecedor name, Fornecedor CNPJ).
        /// </summary>
        private List<GenericoVO> _empresas;
        private List<GenericoVO> _clientes;
        private List<GenericoVO> _sacados;
        private List<GenericoVO> _origens;
        private List<GenericoVO> _situacoes;
        private List<GenericoVO> _notasDeEmpenho;
        private List<GenericoVO> _dotacoes;
        private List<GenericoVO> _departamentos;
        private List<GenericoVO> _unidades;
        private List<GenericoVO> _centrosDeCustos;
        private List<GenericoVO> _nomesDeFornecedores;
        private List<GenericoVO> _cnpjsDeFornecedores;
        /// <summary>
        /// Billing requirements carried alongside the rows, held as their own DTO type rather than
        /// as GenericoVO.
        /// </summary>
        private List<RequisitosParaFaturamentoDTO> _requisitosParaFaturamento;

        /// <summary>
        /// The list setters compare by reference, so assigning the same list instance returns early
        /// and raises nothing, and adding to or removing from the current list in place raises
        /// nothing either; only assigning a different List object, even one with identical
        /// contents, calls OnPropertyChanged.
        /// </summary>
        public List<Item> Itens { get { return _itens; } set { if (ReferenceEquals(_itens, value)) { return; } _itens = value; OnPropertyChanged("Itens"); } }
        public List<GenericoVO> Empresas { get { return _empresas; } set { if (ReferenceEquals(_empresas, value)) { return; } _empresas = value; OnPropertyChanged("Empresas"); } }
        public List<GenericoVO> Clientes { get { return _clientes; } set { if (ReferenceEquals(_clientes, value)) { return; } _clientes = value; OnPropertyChanged("Clientes"); } }
        public List<GenericoVO> Sacados { get { return _sacados; } set { if (ReferenceEquals(_sacados, value)) { return; } _sacados = value; OnPropertyChanged("Sacados"); } }
        public List<GenericoVO> Origens { get { return _origens; } set { if (ReferenceEquals(_origens, value)) { return; } _origens = value; OnPropertyChanged("Origens"); } }
        public List<GenericoVO> Situacoes { get { return _situacoes; } set { if (ReferenceEquals(_situacoes, value)) { return; } _situacoes = value; OnPropertyChanged("Situacoes"); } }
        public List<GenericoVO> NotasDeEmpenho { get { return _notasDeEmpenho; } set { if (ReferenceEquals(_notasDeEmpenho, value)) { return; } _notasDeEmpenho = value; OnPropertyChanged("NotasDeEmpenho"); } }
        public List<GenericoVO> Dotacoes { get { return _dotacoes; } set { if (ReferenceEquals(_dotacoes, value)) { return; } _dotacoes = value; OnPropertyChanged("Dotacoes"); } }
        public List<GenericoVO> Departamentos { get { return _departamentos; } set { if (ReferenceEquals(_departamentos, value)) { return; } _departamentos = value; OnPropertyChanged("Departamentos"); } }
        public List<GenericoVO> Unidades { get { return _unidades; } set { if (ReferenceEquals(_unidades, value)) { return; } _unidades = value; OnPropertyChanged("Unidades"); } }
        public List<GenericoVO> CentrosDeCustos { get { return _centrosDeCustos; } set { if (ReferenceEquals(_centrosDeCustos, value)) { return; } _centrosDeCustos = value; OnPropertyChanged("CentrosDeCustos"); } }
        public List<GenericoVO> NomesDeFornecedores { get { return _nomesDeFornecedores; } set { if (ReferenceEquals(_nomesDeFornecedores, value)) { return; } _nomesDeFornecedores = value; OnPropertyChanged("NomesDeFornecedores"); } }
        public List<GenericoVO> CnpjsDeFornecedores { get { return _cnpjsDeFornecedores; } set { if (ReferenceEquals(_cnpjsDeFornecedores, value)) { return; } _cnpjsDeFornecedores = value; OnPropertyChanged("CnpjsDeFornecedores"); } }
        public List<RequisitosParaFaturamentoDTO> RequisitosParaFaturamento { get { return _requisitosParaFaturamento; } set { if (ReferenceEquals(_requisitosParaFaturamento, value)) { return; } _requisitosParaFaturamento = value; OnPropertyChanged("RequisitosParaFaturamento"); } }

        /// <summary>
        /// With a DataContract only members marked DataMember are written, so the computed totals
        /// and the IgnoreDataMember strings and flags stay local while the integer Key properties
        /// travel instead. The contract name, the empty namespace and the one- or two-character
        /// member names form the wire format; renaming any of them stops the data from matching
        /// what the other side reads or writes.
        /// </summary>
        [DataContract(Name = "DC135", Namespace = "")]
        public class Item : DTOBase
        {
            /// <summary>
            /// Nullable creation date; its setter stores any non-null value with DateTimeKind.Utc.
            /// </summary>
            private DateTime? _dataDeCriacao;
            /// <summary>
            /// Non-nullable, so it is always a number and defaults to 0, while the material and
            /// service values below are nullable and AptoParaFaturamento reads a null as 0.
            /// </summary>
            private decimal _saldoFaturamentoAntecipado;
            private decimal? _valorMateriais;
            private decimal? _valorServicos;
            private bool _possuiObservacoes;
            private bool _possuiNFPdf;
            private bool _possuiNFXml;
            private bool _possuiRSE;
            /// <summary>
            /// The three Exige flags are not serialized, so on an Item that has just been
            /// deserialized they are false until local code sets them, and AptoParaFaturamento then
            /// requires no documents.
            /// </summary>
            private bool _exigeNotaFiscalEmPdf;
            private bool _exigeNotaFiscalEmXml;
            private bool _exigeRequisicaoDeServicoExterno;
            private int _id;
            private int _idEmpresa;
            private int _idCliente;
            private int _idOrigem;
            private string _descricao;
            private decimal _quantidade;
            private string _unidadeDeMedida;
            private decimal _valorUnitario;
            private decimal _valorTotal;
            private DateTime _dataDeVencimento;
            private int? _idItemDeNotaFiscal;
            private int? _idItemDeRecibo;
            private string _numeroDoContrato;
            private string _numeroOuIdDoContrato;
            private string _numeroDaNotaFiscal;
            private int? _numeroDoRecibo;
            private string _placaOuIdentificacao;
            private string _numeroNFPecas;
            private string _numeroNFServicos;
            private decimal _valorNFPecas;
            private decimal _valorNFServicos;
            private decimal _valorRetencoes;
            private string _numerosNFsCanceladas;
            private string _observacoes;
            private decimal _valorAjuste;
            private string _nomeDaEmpresa;
            private string _nomeDoCliente;
            private string _nomeDoSacado;
            private string _origem;
            private string _situacao;
            private string _numeroDaNotaDeEmpenho;
            private string _numeroDaDotacao;
            private string _nomeDoDepartamento;
            private string _nomeDaUnidade;
            private string _nomeDoCentroDeCustos;
            private string _nomeDoFornecedor;
            private string _cnpjDoFornecedor;
            /// <summary>
            /// Integer keys paired with the display strings above; these are what serialization
            /// carries, and the strings are not.
            /// </summary>
            private int? _nomeDaEmpresaKey;
            private int? _nomeDoClienteKey;
            private int? _nomeDoSacadoKey;
            private int? _origemKey;
            private int? _situacaoKey;
            private int? _numeroDaNotaDeEmpenhoKey;
            private int? _numeroDaDotacaoKey;
            private int? _nomeDoDepartamentoKey;
            private int? _nomeDaUnidadeKey;
            private int? _nomeDoCentroDeCustosKey;
            private int? _nomeDoFornecedorKey;
            private int? _cnpjDoFornecedorKey;

            /// <summary>
            /// Id and the three Id* members have no EmitDefaultValue setting, so they are written
            /// even when 0.
            /// </summary>
            [DataMember(Name = "A")]
            public int Id { get { return _id; } set { if (_id == value) { return; } _id = value; OnPropertyChanged("Id"); } }
            [DataMember(Name = "B")]
            public int IdEmpresa { get { return _idEmpresa; } set { if (_idEmpresa == value) { return; } _idEmpresa = value; OnPropertyChanged("IdEmpresa"); } }
            [DataMember(Name = "C")]
            public int IdCliente { get { return _idCliente; } set { if (_idCliente == value) { return; } _idCliente = value; OnPropertyChanged("IdCliente"); } }
            [DataMember(Name = "D")]
            public int IdOrigem { get { return _idOrigem; } set { if (_idOrigem == value) { return; } _idOrigem = value; OnPropertyChanged("IdOrigem"); } }
            /// <summary>
            /// EmitDefaultValue = false leaves a null string out of the output; on reading, a
            /// missing member leaves the field at null.
            /// </summary>
            [DataMember(Name = "E", EmitDefaultValue = false)]
            public string Descricao { get { return _descricao; } set { if (Equals(_descricao, value)) { return; } _descricao = value; OnPropertyChanged("Descricao"); } }
            /// <summary>
            /// Equals(object, object) boxes the decimals and compares them by value, so 1.0m and
            /// 1.00m count as equal. Setting a value that differs only in scale returns early and
            /// keeps the old scale.
            /// </summary>
            [DataMember(Name = "F")]
            public decimal Quantidade { get { return _quantidade; } set { if (Equals(_quantidade, value)) { return; } _quantidade = value; OnPropertyChanged("Quantidade"); } }
            [DataMember(Name = "G", EmitDefaultValue = false)]
            public string UnidadeDeMedida { get { return _unidadeDeMedida; } set { if (Equals(_unidadeDeMedida, value)) { return; } _unidadeDeMedida = value; OnPropertyChanged("UnidadeDeMedida"); } }
            [DataMember(Name = "H")]
            public decimal ValorUnitario { get { return _valorUnitario; } set { if (Equals(_valorUnitario, value)) { return; } _valorUnitario = value; OnPropertyChanged("ValorUnitario"); } }
            /// <summary>
            /// Raises ValorTotalAjustado before ValorTotal because the adjusted total is computed
            /// from this field and has no setter of its own to raise it.
            /// </summary>
            [DataMember(Name = "I")]
            public decimal ValorTotal { get { return _valorTotal; } set { if (Equals(_valorTotal, value)) { return; } _valorTotal = value; OnPropertyChanged("ValorTotalAjustado"); OnPropertyChanged("ValorTotal"); } }
            [DataMember(Name = "J")]
            public DateTime DataDeVencimento { get { return _dataDeVencimento; } set { if (Equals(_dataDeVencimento, value)) { return; } _dataDeVencimento = value; OnPropertyChanged("DataDeVencimento"); } }
            /// <summary>
            /// The nullable setters use Equals, so null to null returns early, while null to 0
            /// counts as a change and raises the event.
            /// </summary>
            [DataMember(Name = "K", EmitDefaultValue = false)]
            public int? IdItemDeNotaFiscal { get { return _idItemDeNotaFiscal; } set { if (Equals(_idItemDeNotaFiscal, value)) { return; } _idItemDeNotaFiscal = value; OnPropertyChanged("IdItemDeNotaFiscal"); } }
            [DataMember(Name = "L", EmitDefaultValue = false)]
            public int? IdItemDeRecibo { get { return _idItemDeRecibo; } set { if (Equals(_idItemDeRecibo, value)) { return; } _idItemDeRecibo = value; OnPropertyChanged("IdItemDeRecibo"); } }
            [DataMember(Name = "M", EmitDefaultValue = false)]
            public string NumeroDoContrato { get { return _numeroDoContrato; } set { if (Equals(_numeroDoContrato, value)) { return; } _numeroDoContrato = value; OnPropertyChanged("NumeroDoContrato"); } }
            [DataMember(Name = "N", EmitDefaultValue = false)]
            public string NumeroOuIdDoContrato { get { return _numeroOuIdDoContrato; } set { if (Equals(_numeroOuIdDoContrato, value)) { return; } _numeroOuIdDoContrato = value; OnPropertyChanged("NumeroOuIdDoContrato"); } }
            [DataMember(Name = "O", EmitDefaultValue = false)]
            public string NumeroDaNotaFiscal { get { return _numeroDaNotaFiscal; } set { if (Equals(_numeroDaNotaFiscal, value)) { return; } _numeroDaNotaFiscal = value; OnPropertyChanged("NumeroDaNotaFiscal"); } }
            [DataMember(Name = "P", EmitDefaultValue = false)]
            public int? NumeroDoRecibo { get { return _numeroDoRecibo; } set { if (Equals(_numeroDoRecibo, value)) { return; } _numeroDoRecibo = value; OnPropertyChanged("NumeroDoRecibo"); } }
            /// <summary>
            /// Written even when 0, since it has no EmitDefaultValue = false.
            /// </summary>
            [DataMember(Name = "Q")]
            public decimal SaldoFaturamentoAntecipado { get { return _saldoFaturamentoAntecipado; } set { if (Equals(_saldoFaturamentoAntecipado, value)) { return; } _saldoFaturamentoAntecipado = value; OnPropertyChanged("SaldoFaturamentoAntecipado"); } }
            /// <summary>
            /// For a decimal? the default is null, so EmitDefaultValue = false omits only null; a
            /// value of 0 is still written.
            /// </summary>
            [DataMember(Name = "R", EmitDefaultValue = false)]
            public decimal? ValorMateriais { get { return _valorMateriais; } set { if (Equals(_valorMateriais, value)) { return; } _valorMateriais = value; OnPropertyChanged("ValorMateriais"); } }
            [DataMember(Name = "S", EmitDefaultValue = false)]
            public decimal? ValorServicos { get { return _valorServicos; } set { if (Equals(_valorServicos, value)) { return; } _valorServicos = value; OnPropertyChanged("ValorServicos"); } }
            [DataMember(Name = "T", EmitDefaultValue = false)]
            public string PlacaOuIdentificacao { get { return _placaOuIdentificacao; } set { if (Equals(_placaOuIdentificacao, value)) { return; } _placaOuIdentificacao = value; OnPropertyChanged("PlacaOuIdentificacao"); } }
            /// <summary>
            /// SpecifyKind relabels the value without moving the clock time, so a local 10:00 is
            /// stored as 10:00 UTC. Because DataMember sits on the property, values read from the
            /// wire also pass through this setter and become UTC. The early-return check compares
            /// ticks only and ignores Kind, so assigning the same ticks with another Kind keeps the
            /// stored Utc value.
            /// </summary>
            [DataMember(Name = "U", EmitDefaultValue = false)]
            public DateTime? DataDeCriacao { get { return _dataDeCriacao; } set { if (Equals(_dataDeCriacao, value)) { return; } _dataDeCriacao = value != null ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null; OnPropertyChanged("DataDeCriacao"); } }
            [DataMember(Name = "V", EmitDefaultValue = false)]
            public string NumeroNFPecas { get { return _numeroNFPecas; } set { if (Equals(_numeroNFPecas, value)) { return; } _numeroNFPecas = value; OnPropertyChanged("NumeroNFPecas"); } }
            [DataMember(Name = "W", EmitDefaultValue = false)]
            public string NumeroNFServicos { get { return _numeroNFServicos; } set { if (Equals(_numeroNFServicos, value)) { return; } _numeroNFServicos = value; OnPropertyChanged("NumeroNFServicos"); } }
            /// <summary>
            /// Changing the parts amount raises both NF totals, because ValorTotalBrutoNFs adds it
            /// and ValorTotalLiquidoNFs builds on the gross figure.
            /// </summary>
            [DataMember(Name = "X", EmitDefaultValue = false)]
            public decimal ValorNFPecas { get { return _valorNFPecas; } set { if (Equals(_valorNFPecas, value)) { return; } _valorNFPecas = value; OnPropertyChanged("ValorTotalBrutoNFs"); OnPropertyChanged("ValorTotalLiquidoNFs"); OnPropertyChanged("ValorNFPecas"); } }
            /// <summary>
            /// Same chain as ValorNFPecas: the gross and net NF totals are raised before the
            /// property itself.
            /// </summary>
            [DataMember(Name = "Y", EmitDefaultValue = false)]
            public decimal ValorNFServicos { get { return _valorNFServicos; } set { if (Equals(_valorNFServicos, value)) { return; } _valorNFServicos = value; OnPropertyChanged("ValorTotalBrutoNFs"); OnPropertyChanged("ValorTotalLiquidoNFs"); OnPropertyChanged("ValorNFServicos"); } }
            /// <summary>
            /// Withholdings enter only the net total, so ValorTotalBrutoNFs is not raised here.
            /// </summary>
            [DataMember(Name = "Z", EmitDefaultValue = false)]
            public decimal ValorRetencoes { get { return _valorRetencoes; } set { if (Equals(_valorRetencoes, value)) { return; } _valorRetencoes = value; OnPropertyChanged("ValorTotalLiquidoNFs"); OnPropertyChanged("ValorRetencoes"); } }
            /// <summary>
            /// With EmitDefaultValue = false a false flag is omitted and reads back as false, so
            /// only true values appear in the output.
            /// </summary>
            [DataMember(Name = "A1", EmitDefaultValue = false)]
            public bool PossuiObservacoes { get { return _possuiObservacoes; } set { if (_possuiObservacoes == value) { return; } _possuiObservacoes = value; OnPropertyChanged("PossuiObservacoes"); } }
            [DataMember(Name = "A2", EmitDefaultValue = false)]
            public bool PossuiNFPdf { get { return _possuiNFPdf; } set { if (_possuiNFPdf == value) { return; } _possuiNFPdf = value; OnPropertyChanged("PossuiNFPdf"); } }
            [DataMember(Name = "A3", EmitDefaultValue = false)]
            public bool PossuiNFXml { get { return _possuiNFXml; } set { if (_possuiNFXml == value) { return; } _possuiNFXml = value; OnPropertyChanged("PossuiNFXml"); } }
            [DataMember(Name = "A4", EmitDefaultValue = false)]
            public bool PossuiRSE { get { return _possuiRSE; } set { if (_possuiRSE == value) { return; } _possuiRSE = value; OnPropertyChanged("PossuiRSE"); } }
            [DataMember(Name = "A5", EmitDefaultValue = false)]
            public string NumerosNFsCanceladas { get { return _numerosNFsCanceladas; } set { if (Equals(_numerosNFsCanceladas, value)) { return; } _numerosNFsCanceladas = value; OnPropertyChanged("NumerosNFsCanceladas"); } }
            [DataMember(Name = "A6", EmitDefaultValue = false)]
            public string Observacoes { get { return _observacoes; } set { if (Equals(_observacoes, value)) { return; } _observacoes = value; OnPropertyChanged("Observacoes"); } }
            /// <summary>
            /// The adjustment feeds ValorTotalAjustado, so that computed property is raised before
            /// ValorAjuste.
            /// </summary>
            [DataMember(Name = "A7", EmitDefaultValue = false)]
            public decimal ValorAjuste { get { return _valorAjuste; } set { if (Equals(_valorAjuste, value)) { return; } _valorAjuste = value; OnPropertyChanged("ValorTotalAjustado"); OnPropertyChanged("ValorAjuste"); } }
            /// <summary>
            /// The display strings from here to CnpjDoFornecedor are excluded from serialization
            /// and have to be filled locally, for example from the matching Key.
            /// </summary>
            [IgnoreDataMember]
            public string NomeDaEmpresa { get { return _nomeDaEmpresa; } set { if (Equals(_nomeDaEmpresa, value)) { return; } _nomeDaEmpresa = value; OnPropertyChanged("NomeDaEmpresa"); } }
            [IgnoreDataMember]
            public string NomeDoCliente { get { return _nomeDoCliente; } set { if (Equals(_nomeDoCliente, value)) { return; } _nomeDoCliente = value; OnPropertyChanged("NomeDoCliente"); } }
            [IgnoreDataMember]
            public string NomeDoSacado { get { return _nomeDoSacado; } set { if (Equals(_nomeDoSacado, value)) { return; } _nomeDoSacado = value; OnPropertyChanged("NomeDoSacado"); } }
            [IgnoreDataMember]
            public string Origem { get { return _origem; } set { if (Equals(_origem, value)) { return; } _origem = value; OnPropertyChanged("Origem"); } }
            [IgnoreDataMember]
            public string Situacao { get { return _situacao; } set { if (Equals(_situacao, value)) { return; } _situacao = value; OnPropertyChanged("Situacao"); } }
            [IgnoreDataMember]
            public string NumeroDaNotaDeEmpenho { get { return _numeroDaNotaDeEmpenho; } set { if (Equals(_numeroDaNotaDeEmpenho, value)) { return; } _numeroDaNotaDeEmpenho = value; OnPropertyChanged("NumeroDaNotaDeEmpenho"); } }
            [IgnoreDataMember]
            public string NumeroDaDotacao { get { return _numeroDaDotacao; } set { if (Equals(_numeroDaDotacao, value)) { return; } _numeroDaDotacao = value; OnPropertyChanged("NumeroDaDotacao"); } }
            [IgnoreDataMember]
            public string NomeDoDepartamento { get { return _nomeDoDepartamento; } set { if (Equals(_nomeDoDepartamento, value)) { return; } _nomeDoDepartamento = value; OnPropertyChanged("NomeDoDepartamento"); } }
            [IgnoreDataMember]
            public string NomeDaUnidade { get { return _nomeDaUnidade; } set { if (Equals(_nomeDaUnidade, value)) { return; } _nomeDaUnidade = value; OnPropertyChanged("NomeDaUnidade"); } }
            [IgnoreDataMember]
            public string NomeDoCentroDeCustos { get { return _nomeDoCentroDeCustos; } set { if (Equals(_nomeDoCentroDeCustos, value)) { return; } _nomeDoCentroDeCustos = value; OnPropertyChanged("NomeDoCentroDeCustos"); } }
            [IgnoreDataMember]
            public string NomeDoFornecedor { get { return _nomeDoFornecedor; } set { if (Equals(_nomeDoFornecedor, value)) { return; } _nomeDoFornecedor = value; OnPropertyChanged("NomeDoFornecedor"); } }
            [IgnoreDataMember]
            public string CnpjDoFornecedor { get { return _cnpjDoFornecedor; } set { if (Equals(_cnpjDoFornecedor, value)) { return; } _cnpjDoFornecedor = value; OnPropertyChanged("CnpjDoFornecedor"); } }
            /// <summary>
            /// Requirement flags that AptoParaFaturamento checks against the matching Possui*
            /// flags.
            /// </summary>
            [IgnoreDataMember]
            public bool ExigeNotaFiscalEmPdf { get { return _exigeNotaFiscalEmPdf; } set { if (_exigeNotaFiscalEmPdf == value) { return; } _exigeNotaFiscalEmPdf = value; OnPropertyChanged("ExigeNotaFiscalEmPdf"); } }
            [IgnoreDataMember]
            public bool ExigeNotaFiscalEmXml { get { return _exigeNotaFiscalEmXml; } set { if (_exigeNotaFiscalEmXml == value) { return; } _exigeNotaFiscalEmXml = value; OnPropertyChanged("ExigeNotaFiscalEmXml"); } }
            [IgnoreDataMember]
            public bool ExigeRequisicaoDeServicoExterno { get { return _exigeRequisicaoDeServicoExterno; } set { if (_exigeRequisicaoDeServicoExterno == value) { return; } _exigeRequisicaoDeServicoExterno = value; OnPropertyChanged("ExigeRequisicaoDeServicoExterno"); } }
            /// <summary>
            /// Lowercase wire names "a" to "l" are separate from the uppercase "A" to "Z" names,
            /// because element names in the data contract are case-sensitive.
            /// </summary>
            [DataMember(Name = "a", EmitDefaultValue = false)]
            public int? NomeDaEmpresaKey { get { return _nomeDaEmpresaKey; } set { if (Equals(_nomeDaEmpresaKey, value)) { return; } _nomeDaEmpresaKey = value; OnPropertyChanged("NomeDaEmpresaKey"); } }
            [DataMember(Name = "b", EmitDefaultValue = false)]
            public int? NomeDoClienteKey { get { return _nomeDoClienteKey; } set { if (Equals(_nomeDoClienteKey, value)) { return; } _nomeDoClienteKey = value; OnPropertyChanged("NomeDoClienteKey"); } }
            [DataMember(Name = "c", EmitDefaultValue = false)]
            public int? NomeDoSacadoKey { get { return _nomeDoSacadoKey; } set { if (Equals(_nomeDoSacadoKey, value)) { return; } _nomeDoSacadoKey = value; OnPropertyChanged("NomeDoSacadoKey"); } }
            [DataMember(Name = "d", EmitDefaultValue = false)]
            public int? OrigemKey { get { return _origemKey; } set { if (Equals(_origemKey, value)) { return; } _origemKey = value; OnPropertyChanged("OrigemKey"); } }
            [DataMember(Name = "e", EmitDefaultValue = false)]
            public int? SituacaoKey { get { return _situacaoKey; } set { if (Equals(_situacaoKey, value)) { return; } _situacaoKey = value; OnPropertyChanged("SituacaoKey"); } }
            [DataMember(Name = "f", EmitDefaultValue = false)]
            public int? NumeroDaNotaDeEmpenhoKey { get { return _numeroDaNotaDeEmpenhoKey; } set { if (Equals(_numeroDaNotaDeEmpenhoKey, value)) { return; } _numeroDaNotaDeEmpenhoKey = value; OnPropertyChanged("NumeroDaNotaDeEmpenhoKey"); } }
            [DataMember(Name = "g", EmitDefaultValue = false)]
            public int? NumeroDaDotacaoKey { get { return _numeroDaDotacaoKey; } set { if (Equals(_numeroDaDotacaoKey, value)) { return; } _numeroDaDotacaoKey = value; OnPropertyChanged("NumeroDaDotacaoKey"); } }
            [DataMember(Name = "h", EmitDefaultValue = false)]
            public int? NomeDoDepartamentoKey { get { return _nomeDoDepartamentoKey; } set { if (Equals(_nomeDoDepartamentoKey, value)) { return; } _nomeDoDepartamentoKey = value; OnPropertyChanged("NomeDoDepartamentoKey"); } }
            [DataMember(Name = "i", EmitDefaultValue = false)]
            public int? NomeDaUnidadeKey { get { return _nomeDaUnidadeKey; } set { if (Equals(_nomeDaUnidadeKey, value)) { return; } _nomeDaUnidadeKey = value; OnPropertyChanged("NomeDaUnidadeKey"); } }
            [DataMember(Name = "j", EmitDefaultValue = false)]
            public int? NomeDoCentroDeCustosKey { get { return _nomeDoCentroDeCustosKey; } set { if (Equals(_nomeDoCentroDeCustosKey, value)) { return; } _nomeDoCentroDeCustosKey = value; OnPropertyChanged("NomeDoCentroDeCustosKey"); } }
            [DataMember(Name = "k", EmitDefaultValue = false)]
            public int? NomeDoFornecedorKey { get { return _nomeDoFornecedorKey; } set { if (Equals(_nomeDoFornecedorKey, value)) { return; } _nomeDoFornecedorKey = value; OnPropertyChanged("NomeDoFornecedorKey"); } }
            [DataMember(Name = "l", EmitDefaultValue = false)]
            public int? CnpjDoFornecedorKey { get { return _cnpjDoFornecedorKey; } set { if (Equals(_cnpjDoFornecedorKey, value)) { return; } _cnpjDoFornecedorKey = value; OnPropertyChanged("CnpjDoFornecedorKey"); } }

            /// <summary>
            /// Adjusted total, computed on every read: ValorTotal 100 with ValorAjuste -15 gives
            /// 85. It has no field, so the ValorTotal and ValorAjuste setters raise its change
            /// event.
            /// </summary>
            public decimal ValorTotalAjustado
            {
                get
                {
                    return ValorTotal + ValorAjuste;
                }
            }

            /// <summary>
            /// Returns true only when the NF amounts are short of the expected material and service
            /// values by no more than tolerancia, and every document the row requires is present.
            /// Example: ValorMateriais 1000, ValorNFPecas 999.50, tolerancia 1 gives a gap of 0.50
            /// ≤ 1, which passes; an NF above the expected value gives a negative gap and always
            /// passes for a tolerance of 0 or more.
            /// </summary>
            public Boolean AptoParaFaturamento(decimal tolerancia)
            {
                // A null ValorMateriais counts as 0, so with no NF parts value (0) the gap is 0
                // and this check passes for any tolerance of 0 or more. A negative tolerance would
                // require the NF to exceed the expected value.
                var valorNFPecasApto = (ValorMateriais ?? 0) - ValorNFPecas <= tolerancia;
                // Same shortfall check for services: ValorServicos 500, ValorNFServicos 480,
                // tolerancia 10 gives 20 > 10, so the row is not ready.
                var valorNFServicosApto = (ValorServicos ?? 0) - ValorNFServicos <= tolerancia;
                // Each document check passes when the document is not required; when it is
                // required, the matching Possui flag must be true.
                var nfPdfApto = !ExigeNotaFiscalEmPdf || PossuiNFPdf;
                var nfXmlApto = !ExigeNotaFiscalEmXml || PossuiNFXml;
                var rseApto = !ExigeRequisicaoDeServicoExterno || PossuiRSE;
                // All five conditions must hold. Every local is computed before this line, so a
                // failed value check still evaluates the document checks.
                return valorNFPecasApto && valorNFServicosApto && nfPdfApto && nfXmlApto && rseApto;
            }

            /// <summary>
            /// Gross NF total computed on every read: 600 in parts plus 400 in services gives 1000.
            /// The ValorNFPecas and ValorNFServicos setters raise it.
            /// </summary>
            public decimal ValorTotalBrutoNFs
            {
                get
                {
                    return ValorNFPecas + ValorNFServicos;
                }
            }

            /// <summary>
            /// Net NF total computed on every read: gross 1000 less 150 withheld gives 850. It is
            /// raised by the parts, services and withholding setters, which covers every field it
            /// depends on.
            /// </summary>
            public decimal ValorTotalLiquidoNFs
            {
                get
                {
                    return ValorTotalBrutoNFs - ValorRetencoes;
                }
            }
        }
    }
}

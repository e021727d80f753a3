/*
 * Romaneio is a LINQ to SQL entity whose [Column] properties map to a table and whose other
 * properties hold lookup names, discount lists and freight debits that callers fill in. Every
 * setter ignores a value equal to the current one and otherwise calls OnPropertyChanged. A setter
 * that feeds a computed property also announces that computed property, so bound views refresh the
 * derived text. Caption, CaptionDoLocalDeOrigem, DiferencaPesosLiquidosFinais and
 * NumeroESerieDoConhecimento are computed on every read and have no backing field. Clona makes a
 * new instance and hands it to Copia, which runs CloneObject on the whole object and then sets
 * both discount lists from CloneObject results.
 */
namespace Domain.entity {
    using Domain.bo;
    using Domain.interfaces;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    using RENRAVO.Infra.TypeExtension;

    using Domain.service;

    /// <summary>
    /// [Table] with no Name maps the class to a table named after the class. It derives from
    /// BasicEntity, which supplies OnPropertyChanged and the overridable Id, TimeStamp and Caption
    /// members used below.
    /// </summary>
    [Table] public class Romaneio : BasicEntity, IMovimentoDeEstoque {
        #region fields

        #region private vars

        /// <summary>
        /// Backing fields for the properties below. Setters write these fields directly, so code
        /// inside this class that assigns a field bypasses the change notifications.
        /// </summary>
        private int id;
        private byte[] timeStamp;
        private int idAnoAgricola;
        private string safra;
        private int idItemDeEstoque;
        private string finalidade;
        private string tipoDeOrigem;
        private int? numeroRomaneioOrigem;
        private int? numeroRomaneioDestino;
        private string numeroNotaFiscalOrigem;
        private string numeroNotaFiscalDestino;
        private DateTime dataDaSaida;
        private DateTime dataDaEntrada;
        private int? idLocalOrigem;
        private int? idLocalDestino;
        private string nomeDoLocalDeDestino;
        private int? idFazenda;
        private int? idLavoura;
        private decimal precoDePauta;
        private int? idCliente;
        private string placaDoVeiculo1;
        private string placaDoVeiculo2;
        private string nomeDoMotorista;
        private int? idTabelaDeClassificacao;
        private int pesoBrutoOrigem;
        private int pesoBrutoDestino;
        private int taraOrigem;
        private int taraDestino;
        private int pesoLiquidoOrigem;
        private int pesoLiquidoDestino;
        private int pesoDescontadoNaOrigem;
        private int pesoDescontadoNoDestino;
        private int pesoLiquidoFinalOrigem;
        private int pesoLiquidoFinalDestino;
        private int idUsuario;
        private DateTime dataEHora;
        private string observacoes;
        private int? idContrato;
        private int? idTransportadora;
        private decimal fretePorTonelada;
        private string formaDeCalculoFrete;
        private int pesoBaseFrete;
        private int pesoBaseDescontoFrete;
        private decimal valorBrutoFrete;
        private decimal valorDescontoFrete;
        private decimal valorLiquidoFrete;
        private DateTime? dataFechamentoFrete;
        private int? idContaAPagarFrete;
        private decimal precoReferenciaDescontoFrete;
        private string numeroDoConhecimento;
        private string serieDoConhecimento;
        private int? idProdutor;
        private string inscricaoEstadual;
        private bool dispensaFatura;
        private string metodoDePesagem;
        private decimal alturaParaCubagem;
        private decimal larguraParaCubagem;
        private decimal comprimentoParaCubagem;
        private bool contabilizarFreteSeHouver;
        private int? idAutorizacaoDePagamentoDoFrete;
        private int? idPesagem;
        private int? idDeterminacaoDeUmidade;
        private int? pmsUmido;
        private int? pmsSeco;
        private bool declarouSojaIntacta;
        private string numeroTesteSojaIntacta;
        private bool testeSojaIntactaPositivo;
        private int idEmpresa;
        private string nomeDoAnoAgricola;
        private string nomeDaFazenda;
        private string codigoDoTalhao;
        private string nomeDoTalhao;
        private int idCultura;
        private string nomeDaCultura;
        private string nomeDaVariedade;
        private decimal areaDaLavoura;
        private string unidadeDeArea;
        private string nomeDoLocalDeOrigem;
        private string nomeDoItemDeEstoque;
        private string nomeDoCliente;
        private string captionDoContrato;
        private string nomeDaTransportadora;
        private string numeroDoContrato;
        private string nomeDoProdutor;
        private int? idFatura;
        /// <summary>
        /// No constructor or initializer fills these three lists, so DescontosNaOrigem,
        /// DescontosNoDestino and DebitosDoFrete read as null until a caller assigns them.
        /// </summary>
        private BindingList<DescontoEmRomaneio> descontosNaOrigem;
        private BindingList<DescontoEmRomaneio> descontosNoDestino;
        private List<LancamentoContabilBO.Partida> debitosDoFrete;
        private string descricaoDaPesagem;
        #endregion

        #region persisted

        /// <summary>
        /// IsDbGenerated means the database assigns the key on insert and LINQ to SQL writes it
        /// back through this setter. Until then a new instance keeps the default 0.
        /// </summary>
        [Column(IsPrimaryKey= true, IsDbGenerated= true)] public override int Id { get { return this.id; } set { if (this.id == value) return; this.id = value; this.OnPropertyChanged("Id"); } }

        /// <summary>
        /// IsVersion marks the row-version column that LINQ to SQL checks for optimistic
        /// concurrency on update. This setter has no equality check, so every assignment raises the
        /// notification, even when the same array is assigned again.
        /// </summary>
        [Column(IsVersion = true)] public override byte[] TimeStamp { get { return this.timeStamp; } set { this.timeStamp = value; this.OnPropertyChanged("TimeStamp"); } }

        /// <summary>
        /// Value-type setters compare with ==, so assigning the current value returns before any
        /// notification is raised. For int? properties, null == null is true, so assigning null
        /// over null is ignored as well.
        /// </summary>
        [Column] public int IdAnoAgricola { get { return this.idAnoAgricola; } set { if (this.idAnoAgricola == value) return; this.idAnoAgricola = value; this.OnPropertyChanged("IdAnoAgricola"); } }

        /// <summary>
        /// String setters compare ordinally, so "abc" to "ABC" counts as a change and raises a
        /// notification, while assigning an equal string raises none.
        /// </summary>
        [Column] public string Safra { get { return this.safra; } set { if (string.Equals(this.safra, value, StringComparison.Ordinal)) return; this.safra = value; this.OnPropertyChanged("Safra"); } }

        [Column] public int IdItemDeEstoque { get { return this.idItemDeEstoque; } set { if (this.idItemDeEstoque == value) return; this.idItemDeEstoque = value; this.OnPropertyChanged("IdItemDeEstoque"); } }

        /// <summary>
        /// Caption is computed from Finalidade and NumeroRomaneioOrigem, so the setter announces
        /// "Caption" before announcing "Finalidade".
        /// </summary>
        [Column] public string Finalidade { get { return this.finalidade; } set { if (string.Equals(this.finalidade, value, StringComparison.Ordinal)) return; this.finalidade = value; this.OnPropertyChanged("Caption"); this.OnPropertyChanged("Finalidade"); } }

        /// <summary>
        /// CaptionDoLocalDeOrigem chooses its format from this value, so a change here must
        /// announce that caption as well.
        /// </summary>
        [Column] public string TipoDeOrigem { get { return this.tipoDeOrigem; } set { if (string.Equals(this.tipoDeOrigem, value, StringComparison.Ordinal)) return; this.tipoDeOrigem = value; this.OnPropertyChanged("CaptionDoLocalDeOrigem"); this.OnPropertyChanged("TipoDeOrigem"); } }

        /// <summary>
        /// This number is the second part of Caption, hence the extra "Caption" notification.
        /// NumeroRomaneioDestino below does not appear in Caption and raises only its own name.
        /// </summary>
        [Column] public int? NumeroRomaneioOrigem { get { return this.numeroRomaneioOrigem; } set { if (this.numeroRomaneioOrigem == value) return; this.numeroRomaneioOrigem = value; this.OnPropertyChanged("Caption"); this.OnPropertyChanged("NumeroRomaneioOrigem"); } }

        [Column] public int? NumeroRomaneioDestino { get { return this.numeroRomaneioDestino; } set { if (this.numeroRomaneioDestino == value) return; this.numeroRomaneioDestino = value; this.OnPropertyChanged("NumeroRomaneioDestino"); } }

        [Column] public string NumeroNotaFiscalOrigem { get { return this.numeroNotaFiscalOrigem; } set { if (string.Equals(this.numeroNotaFiscalOrigem, value, StringComparison.Ordinal)) return; this.numeroNotaFiscalOrigem = value; this.OnPropertyChanged("NumeroNotaFiscalOrigem"); } }

        [Column] public string NumeroNotaFiscalDestino { get { return this.numeroNotaFiscalDestino; } set { if (string.Equals(this.numeroNotaFiscalDestino, value, StringComparison.Ordinal)) return; this.numeroNotaFiscalDestino = value; this.OnPropertyChanged("NumeroNotaFiscalDestino"); } }

        /// <summary>
        /// SpecifyKind relabels the value as UTC without shifting the clock time: 10:00 Local is
        /// stored as 10:00 Utc. The equality check runs first and DateTime == ignores Kind, so
        /// assigning the same clock time with another Kind returns early and keeps the earlier
        /// Kind.
        /// </summary>
        [Column] public DateTime DataDaSaida { get { return this.dataDaSaida; } set { if (this.dataDaSaida == value) return; this.dataDaSaida = DateTime.SpecifyKind(value, DateTimeKind.Utc); this.OnPropertyChanged("DataDaSaida"); } }

        /// <summary>
        /// Same UTC relabelling and Kind-blind equality check as DataDaSaida.
        /// </summary>
        [Column] public DateTime DataDaEntrada { get { return this.dataDaEntrada; } set { if (this.dataDaEntrada == value) return; this.dataDaEntrada = DateTime.SpecifyKind(value, DateTimeKind.Utc); this.OnPropertyChanged("DataDaEntrada"); } }

        [Column] public int? IdLocalOrigem { get { return this.idLocalOrigem; } set { if (this.idLocalOrigem == value) return; this.idLocalOrigem = value; this.OnPropertyChanged("IdLocalOrigem"); } }

        [Column] public int? IdLocalDestino { get { return this.idLocalDestino; } set { if (this.idLocalDestino == value) return; this.idLocalDestino = value; this.OnPropertyChanged("IdLocalDestino"); } }

        [Column] public string NomeDoLocalDeDestino { get { return this.nomeDoLocalDeDestino; } set { if (string.Equals(this.nomeDoLocalDeDestino, value, StringComparison.Ordinal)) return; this.nomeDoLocalDeDestino = value; this.OnPropertyChanged("NomeDoLocalDeDestino"); } }

        [Column] public int? IdFazenda { get { return this.idFazenda; } set { if (this.idFazenda == value) return; this.idFazenda = value; this.OnPropertyChanged("IdFazenda"); } }

        [Column] public int? IdLavoura { get { return this.idLavoura; } set { if (this.idLavoura == value) return; this.idLavoura = value; this.OnPropertyChanged("IdLavoura"); } }

        [Column] public decimal PrecoDePauta { get { return this.precoDePauta; } set { if (this.precoDePauta == value) return; this.precoDePauta = value; this.OnPropertyChanged("PrecoDePauta"); } }

        [Column] public int? IdCliente { get { return this.idCliente; } set { if (this.idCliente == value) return; this.idCliente = value; this.OnPropertyChanged("IdCliente"); } }

        [Column] public string PlacaDoVeiculo1 { get { return this.placaDoVeiculo1; } set { if (string.Equals(this.placaDoVeiculo1, value, StringComparison.Ordinal)) return; this.placaDoVeiculo1 = value; this.OnPropertyChanged("PlacaDoVeiculo1"); } }

        [Column] public string PlacaDoVeiculo2 { get { return this.placaDoVeiculo2; } set { if (string.Equals(this.placaDoVeiculo2, value, StringComparison.Ordinal)) return; this.placaDoVeiculo2 = value; this.OnPropertyChanged("PlacaDoVeiculo2"); } }

        [Column] public string NomeDoMotorista { get { return this.nomeDoMotorista; } set { if (string.Equals(this.nomeDoMotorista, value, StringComparison.Ordinal)) return; this.nomeDoMotorista = value; this.OnPropertyChanged("NomeDoMotorista"); } }

        [Column] public int? IdTabelaDeClassificacao { get { return this.idTabelaDeClassificacao; } set { if (this.idTabelaDeClassificacao == value) return; this.idTabelaDeClassificacao = value; this.OnPropertyChanged("IdTabelaDeClassificacao"); } }

        [Column] public int PesoBrutoOrigem { get { return this.pesoBrutoOrigem; } set { if (this.pesoBrutoOrigem == value) return; this.pesoBrutoOrigem = value; this.OnPropertyChanged("PesoBrutoOrigem"); } }

        [Column] public int PesoBrutoDestino { get { return this.pesoBrutoDestino; } set { if (this.pesoBrutoDestino == value) return; this.pesoBrutoDestino = value; this.OnPropertyChanged("PesoBrutoDestino"); } }

        [Column] public int TaraOrigem { get { return this.taraOrigem; } set { if (this.taraOrigem == value) return; this.taraOrigem = value; this.OnPropertyChanged("TaraOrigem"); } }

        [Column] public int TaraDestino { get { return this.taraDestino; } set { if (this.taraDestino == value) return; this.taraDestino = value; this.OnPropertyChanged("TaraDestino"); } }

        [Column] public int PesoLiquidoOrigem { get { return this.pesoLiquidoOrigem; } set { if (this.pesoLiquidoOrigem == value) return; this.pesoLiquidoOrigem = value; this.OnPropertyChanged("PesoLiquidoOrigem"); } }

        [Column] public int PesoLiquidoDestino { get { return this.pesoLiquidoDestino; } set { if (this.pesoLiquidoDestino == value) return; this.pesoLiquidoDestino = value; this.OnPropertyChanged("PesoLiquidoDestino"); } }

        [Column] public int PesoDescontadoNaOrigem { get { return this.pesoDescontadoNaOrigem; } set { if (this.pesoDescontadoNaOrigem == value) return; this.pesoDescontadoNaOrigem = value; this.OnPropertyChanged("PesoDescontadoNaOrigem"); } }

        [Column] public int PesoDescontadoNoDestino { get { return this.pesoDescontadoNoDestino; } set { if (this.pesoDescontadoNoDestino == value) return; this.pesoDescontadoNoDestino = value; this.OnPropertyChanged("PesoDescontadoNoDestino"); } }

        /// <summary>
        /// DiferencaPesosLiquidosFinais reads both final net weights, so each of the two setters
        /// announces it before its own name.
        /// </summary>
        [Column] public int PesoLiquidoFinalOrigem { get { return this.pesoLiquidoFinalOrigem; } set { if (this.pesoLiquidoFinalOrigem == value) return; this.pesoLiquidoFinalOrigem = value; this.OnPropertyChanged("DiferencaPesosLiquidosFinais"); this.OnPropertyChanged("PesoLiquidoFinalOrigem"); } }

        [Column] public int PesoLiquidoFinalDestino { get { return this.pesoLiquidoFinalDestino; } set { if (this.pesoLiquidoFinalDestino == value) return; this.pesoLiquidoFinalDestino = value; this.OnPropertyChanged("DiferencaPesosLiquidosFinais"); this.OnPropertyChanged("PesoLiquidoFinalDestino"); } }

        [Column] public int IdUsuario { get { return this.idUsuario; } set { if (this.idUsuario == value) return; this.idUsuario = value; this.OnPropertyChanged("IdUsuario"); } }

        /// <summary>
        /// Unlike DataDaSaida and DataDaEntrada, this value is stored with whatever Kind the caller
        /// passes.
        /// </summary>
        [Column] public DateTime DataEHora { get { return this.dataEHora; } set { if (this.dataEHora == value) return; this.dataEHora = value; this.OnPropertyChanged("DataEHora"); } }

        [Column] public string Observacoes { get { return this.observacoes; } set { if (string.Equals(this.observacoes, value, StringComparison.Ordinal)) return; this.observacoes = value; this.OnPropertyChanged("Observacoes"); } }

        [Column] public int? IdContrato { get { return this.idContrato; } set { if (this.idContrato == value) return; this.idContrato = value; this.OnPropertyChanged("IdContrato"); } }

        [Column] public int? IdTransportadora { get { return this.idTransportadora; } set { if (this.idTransportadora == value) return; this.idTransportadora = value; this.OnPropertyChanged("IdTransportadora"); } }

        [Column] public decimal FretePorTonelada { get { return this.fretePorTonelada; } set { if (this.fretePorTonelada == value) return; this.fretePorTonelada = value; this.OnPropertyChanged("FretePorTonelada"); } }

        [Column] public string FormaDeCalculoFrete { get { return this.formaDeCalculoFrete; } set { if (string.Equals(this.formaDeCalculoFrete, value, StringComparison.Ordinal)) return; this.formaDeCalculoFrete = value; this.OnPropertyChanged("FormaDeCalculoFrete"); } }

        [Column] public int PesoBaseFrete { get { return this.pesoBaseFrete; } set { if (this.pesoBaseFrete == value) return; this.pesoBaseFrete = value; this.OnPropertyChanged("PesoBaseFrete"); } }

        [Column] public int PesoBaseDescontoFrete { get { return this.pesoBaseDescontoFrete; } set { if (this.pesoBaseDescontoFrete == value) return; this.pesoBaseDescontoFrete = value; this.OnPropertyChanged("PesoBaseDescontoFrete"); } }

        [Column] public decimal ValorBrutoFrete { get { return this.valorBrutoFrete; } set { if (this.valorBrutoFrete == value) return; this.valorBrutoFrete = value; this.OnPropertyChanged("ValorBrutoFrete"); } }

        [Column] public decimal ValorDescontoFrete { get { return this.valorDescontoFrete; } set { if (this.valorDescontoFrete == value) return; this.valorDescontoFrete = value; this.OnPropertyChanged("ValorDescontoFrete"); } }

        [Column] public decimal ValorLiquidoFrete { get { return this.valorLiquidoFrete; } set { if (this.valorLiquidoFrete == value) return; this.valorLiquidoFrete = value; this.OnPropertyChanged("ValorLiquidoFrete"); } }

        /// <summary>
        /// Nullable DateTime compares with lifted ==, so null to null is no change. The value keeps
        /// its Kind and is not relabelled as UTC.
        /// </summary>
        [Column] public DateTime? DataFechamentoFrete { get { return this.dataFechamentoFrete; } set { if (this.dataFechamentoFrete == value) return; this.dataFechamentoFrete = value; this.OnPropertyChanged("DataFechamentoFrete"); } }

        [Column] public int? IdContaAPagarFrete { get { return this.idContaAPagarFrete; } set { if (this.idContaAPagarFrete == value) return; this.idContaAPagarFrete = value; this.OnPropertyChanged("IdContaAPagarFrete"); } }

        [Column] public decimal PrecoReferenciaDescontoFrete { get { return this.precoReferenciaDescontoFrete; } set { if (this.precoReferenciaDescontoFrete == value) return; this.precoReferenciaDescontoFrete = value; this.OnPropertyChanged("PrecoReferenciaDescontoFrete"); } }

        /// <summary>
        /// NumeroESerieDoConhecimento joins this number with SerieDoConhecimento, so both setters
        /// announce it.
        /// </summary>
        [Column] public string NumeroDoConhecimento { get { return this.numeroDoConhecimento; } set { if (string.Equals(this.numeroDoConhecimento, value, StringComparison.Ordinal)) return; this.numeroDoConhecimento = value; this.OnPropertyChanged("NumeroESerieDoConhecimento"); this.OnPropertyChanged("NumeroDoConhecimento"); } }

        [Column] public string SerieDoConhecimento { get { return this.serieDoConhecimento; } set { if (string.Equals(this.serieDoConhecimento, value, StringComparison.Ordinal)) return; this.serieDoConhecimento = value; this.OnPropertyChanged("NumeroESerieDoConhecimento"); this.OnPropertyChanged("SerieDoConhecimento"); } }

        [Column] public int? IdProdutor { get { return this.idProdutor; } set { if (this.idProdutor == value) return; this.idProdutor = value; this.OnPropertyChanged("IdProdutor"); } }

        [Column] public string InscricaoEstadual { get { return this.inscricaoEstadual; } set { if (string.Equals(this.inscricaoEstadual, value, StringComparison.Ordinal)) return; this.inscricaoEstadual = value; this.OnPropertyChanged("InscricaoEstadual"); } }

 /// <summary>
 /// DbType="int" stores this bool in an integer column. The next bool columns use smallint instead,
 /// so each mapping must match its own column type.
 /// </summary>
 [Column(DbType="int")] public bool DispensaFatura { get { return this.dispensaFatura; } set { if (this.dispensaFatura == value) return; this.dispensaFatura = value; this.OnPropertyChanged("DispensaFatura"); } }

 [Column] public string MetodoDePesagem { get { return this.metodoDePesagem; } set { if (string.Equals(this.metodoDePesagem, value, StringComparison.Ordinal)) return; this.metodoDePesagem = value; this.OnPropertyChanged("MetodoDePesagem"); } }

        [Column] public decimal AlturaParaCubagem { get { return this.alturaParaCubagem; } set { if (this.alturaParaCubagem == value) return; this.alturaParaCubagem = value; this.OnPropertyChanged("AlturaParaCubagem"); } }

        [Column] public decimal LarguraParaCubagem { get { return this.larguraParaCubagem; } set { if (this.larguraParaCubagem == value) return; this.larguraParaCubagem = value; this.OnPropertyChanged("LarguraParaCubagem"); } }

        [Column] public decimal ComprimentoParaCubagem { get { return this.comprimentoParaCubagem; } set { if (this.comprimentoParaCubagem == value) return; this.comprimentoParaCubagem = value; this.OnPropertyChanged("ComprimentoParaCubagem"); } }

 /// <summary>
 /// Stored as a smallint column although the property is bool.
 /// </summary>
 [Column(DbType="smallint")] public bool ContabilizarFreteSeHouver { get { return this.contabilizarFreteSeHouver; } set { if (this.contabilizarFreteSeHouver == value) return; this.contabilizarFreteSeHouver = value; this.OnPropertyChanged("ContabilizarFreteSeHouver"); } }

        [Column] public int? IdAutorizacaoDePagamentoDoFrete { get { return this.idAutorizacaoDePagamentoDoFrete; } set { if (this.idAutorizacaoDePagamentoDoFrete == value) return; this.idAutorizacaoDePagamentoDoFrete = value; this.OnPropertyChanged("IdAutorizacaoDePagamentoDoFrete"); } }

        [Column] public int? IdPesagem { get { return this.idPesagem; } set { if (this.idPesagem == value) return; this.idPesagem = value; this.OnPropertyChanged("IdPesagem"); } }

        [Column] public int? IdDeterminacaoDeUmidade { get { return this.idDeterminacaoDeUmidade; } set { if (this.idDeterminacaoDeUmidade == value) return; this.idDeterminacaoDeUmidade = value; this.OnPropertyChanged("IdDeterminacaoDeUmidade"); } }

        [Column] public int? PMSUmido { get { return this.pmsUmido; } set { if (this.pmsUmido == value) return; this.pmsUmido = value; this.OnPropertyChanged("PMSUmido"); } }

        [Column] public int? PMSSeco { get { return this.pmsSeco; } set { if (this.pmsSeco == value) return; this.pmsSeco = value; this.OnPropertyChanged("PMSSeco"); } }

 /// <summary>
 /// DeclarouSojaIntacta and TesteSojaIntactaPositivo are both bools stored in smallint columns,
 /// like ContabilizarFreteSeHouver.
 /// </summary>
 [Column(DbType="smallint")] public bool DeclarouSojaIntacta { get { return this.declarouSojaIntacta; } set { if (this.declarouSojaIntacta == value) return; this.declarouSojaIntacta = value; this.OnPropertyChanged("DeclarouSojaIntacta"); } }

        [Column] public string NumeroTesteSojaIntacta { get { return this.numeroTesteSojaIntacta; } set { if (string.Equals(this.numeroTesteSojaIntacta, value, StringComparison.Ordinal)) return; this.numeroTesteSojaIntacta = value; this.OnPropertyChanged("NumeroTesteSojaIntacta"); } }

 [Column(DbType="smallint")] public bool TesteSojaIntactaPositivo { get { return this.testeSojaIntactaPositivo; } set { if (this.testeSojaIntactaPositivo == value) return; this.testeSojaIntactaPositivo = value; this.OnPropertyChanged("TesteSojaIntactaPositivo"); } }
        #endregion persisted

        #region transient

        /// <summary>
        /// string.Format turns a null argument into empty text. Finalidade "X" with
        /// NumeroRomaneioOrigem 15 gives "X (15)", and with a null number it gives "X ()".
        /// </summary>
        public override string Caption {
            get {
                return string.Format("{0} ({1})", this.Finalidade, this.NumeroRomaneioOrigem);
            }
        }

        /// <summary>
        /// Properties from here to the end of the region have no [Column], so LINQ to SQL neither
        /// loads nor saves them. Callers must fill them, and their values exist only on this
        /// instance.
        /// </summary>
        public int IdEmpresa { get { return this.idEmpresa; } set { if (this.idEmpresa == value) return; this.idEmpresa = value; this.OnPropertyChanged("IdEmpresa"); } }

        public string NomeDoAnoAgricola { get { return this.nomeDoAnoAgricola; } set { if (string.Equals(this.nomeDoAnoAgricola, value, StringComparison.Ordinal)) return; this.nomeDoAnoAgricola = value; this.OnPropertyChanged("NomeDoAnoAgricola"); } }

        public string NomeDaFazenda { get { return this.nomeDaFazenda; } set { if (string.Equals(this.nomeDaFazenda, value, StringComparison.Ordinal)) return; this.nomeDaFazenda = value; this.OnPropertyChanged("NomeDaFazenda"); } }

        /// <summary>
        /// The talhão code is the first part of the non-warehouse CaptionDoLocalDeOrigem, hence the
        /// extra notification.
        /// </summary>
        public string CodigoDoTalhao { get { return this.codigoDoTalhao; } set { if (string.Equals(this.codigoDoTalhao, value, StringComparison.Ordinal)) return; this.codigoDoTalhao = value; this.OnPropertyChanged("CaptionDoLocalDeOrigem"); this.OnPropertyChanged("CodigoDoTalhao"); } }

        /// <summary>
        /// NomeDoTalhao does not appear in CaptionDoLocalDeOrigem, so this setter raises only its
        /// own name.
        /// </summary>
        public string NomeDoTalhao { get { return this.nomeDoTalhao; } set { if (string.Equals(this.nomeDoTalhao, value, StringComparison.Ordinal)) return; this.nomeDoTalhao = value; this.OnPropertyChanged("NomeDoTalhao"); } }

        public int IdCultura { get { return this.idCultura; } set { if (this.idCultura == value) return; this.idCultura = value; this.OnPropertyChanged("IdCultura"); } }

        public string NomeDaCultura { get { return this.nomeDaCultura; } set { if (string.Equals(this.nomeDaCultura, value, StringComparison.Ordinal)) return; this.nomeDaCultura = value; this.OnPropertyChanged("CaptionDoLocalDeOrigem"); this.OnPropertyChanged("NomeDaCultura"); } }

        public string NomeDaVariedade { get { return this.nomeDaVariedade; } set { if (string.Equals(this.nomeDaVariedade, value, StringComparison.Ordinal)) return; this.nomeDaVariedade = value; this.OnPropertyChanged("CaptionDoLocalDeOrigem"); this.OnPropertyChanged("NomeDaVariedade"); } }

        public decimal AreaDaLavoura { get { return this.areaDaLavoura; } set { if (this.areaDaLavoura == value) return; this.areaDaLavoura = value; this.OnPropertyChanged("CaptionDoLocalDeOrigem"); this.OnPropertyChanged("AreaDaLavoura"); } }

        public string UnidadeDeArea { get { return this.unidadeDeArea; } set { if (string.Equals(this.unidadeDeArea, value, StringComparison.Ordinal)) return; this.unidadeDeArea = value; this.OnPropertyChanged("CaptionDoLocalDeOrigem"); this.OnPropertyChanged("UnidadeDeArea"); } }

        /// <summary>
        /// Built anew on each read from TipoDeOrigem and the transient lookup fields. Every
        /// property it reads announces "CaptionDoLocalDeOrigem" from its setter.
        /// </summary>
        public string CaptionDoLocalDeOrigem {
            get {
                var c = "";

                // The comparison is ordinal and exact, including the accented É. Any other value,
                // null included, takes the field-crop branch, and when this branch is taken the
                // result is NomeDoLocalDeOrigem as it stands, which may be null.
                if (this.TipoDeOrigem == "ARMAZÉM") {
                    c = this.NomeDoLocalDeOrigem;
                } else {
                    // Null parts concatenate as empty text, so a missing code or culture leaves
                    // bare separators. For example, a null code with culture "SOJA" starts the
                    // result with " - SOJA".
                    c += this.CodigoDoTalhao;
                    c += " - " + this.NomeDaCultura;
                    // Only a null variety drops its segment. An empty string still adds " - " with
                    // nothing after it.
                    c += this.NomeDaVariedade == null ? "" : " - " + this.NomeDaVariedade;
                    // The area is formatted by the Formatted extension. Code "T1", culture "SOJA",
                    // null variety and unit "ha" give "T1 - SOJA - " followed by the formatted
                    // area and " ha".
                    c += " - " + this.AreaDaLavoura.Formatted();
                    c += " " + this.UnidadeDeArea;
                }
                return c;
            }
        }

        /// <summary>
        /// The warehouse branch of CaptionDoLocalDeOrigem returns this name, so the setter
        /// announces that caption too.
        /// </summary>
        public string NomeDoLocalDeOrigem { get { return this.nomeDoLocalDeOrigem; } set { if (string.Equals(this.nomeDoLocalDeOrigem, value, StringComparison.Ordinal)) return; this.nomeDoLocalDeOrigem = value; this.OnPropertyChanged("CaptionDoLocalDeOrigem"); this.OnPropertyChanged("NomeDoLocalDeOrigem"); } }

        public string NomeDoItemDeEstoque { get { return this.nomeDoItemDeEstoque; } set { if (string.Equals(this.nomeDoItemDeEstoque, value, StringComparison.Ordinal)) return; this.nomeDoItemDeEstoque = value; this.OnPropertyChanged("NomeDoItemDeEstoque"); } }

        public string NomeDoCliente { get { return this.nomeDoCliente; } set { if (string.Equals(this.nomeDoCliente, value, StringComparison.Ordinal)) return; this.nomeDoCliente = value; this.OnPropertyChanged("NomeDoCliente"); } }

        /// <summary>
        /// Returned as decimal although both weights are int, because the int result converts
        /// implicitly.
        /// </summary>
        public decimal DiferencaPesosLiquidosFinais {
            get {
                // A zero origin weight is treated as unknown and forces a 0 difference. Origin
                // 30000 with destination 29850 gives -150, but origin 0 with destination 500 gives
                // 0, not 500.
                return this.PesoLiquidoFinalOrigem == 0 ? 0 : this.PesoLiquidoFinalDestino - this.PesoLiquidoFinalOrigem;
            }
        }

        /// <summary>
        /// Joins number and series with "/" only when both are non-empty: "123" and "1" give
        /// "123/1", "123" and null give "123", null and "1" give "1", and both empty give "".
        /// </summary>
        public string NumeroESerieDoConhecimento {
            get {
                var c = string.Empty;
                // c starts as string.Empty rather than null, so the IsNullOrEmpty test below and
                // the final return never see null.
                if (!string.IsNullOrEmpty(this.NumeroDoConhecimento)) {
                    c = this.NumeroDoConhecimento;
                }

                // The slash is added only between two present parts, so a series without a number
                // is never prefixed with "/".
                if (!string.IsNullOrEmpty(c) && !string.IsNullOrEmpty(this.SerieDoConhecimento)) {
                    c += "/";
                }

                if (!string.IsNullOrEmpty(this.SerieDoConhecimento)) {
                    c += this.SerieDoConhecimento;
                }

                return c;
            }
        }

        public string CaptionDoContrato { get { return this.captionDoContrato; } set { if (string.Equals(this.captionDoContrato, value, StringComparison.Ordinal)) return; this.captionDoContrato = value; this.OnPropertyChanged("CaptionDoContrato"); } }

        public string NomeDaTransportadora { get { return this.nomeDaTransportadora; } set { if (string.Equals(this.nomeDaTransportadora, value, StringComparison.Ordinal)) return; this.nomeDaTransportadora = value; this.OnPropertyChanged("NomeDaTransportadora"); } }

        public string NumeroDoContrato { get { return this.numeroDoContrato; } set { if (string.Equals(this.numeroDoContrato, value, StringComparison.Ordinal)) return; this.numeroDoContrato = value; this.OnPropertyChanged("NumeroDoContrato"); } }

        public string NomeDoProdutor { get { return this.nomeDoProdutor; } set { if (string.Equals(this.nomeDoProdutor, value, StringComparison.Ordinal)) return; this.nomeDoProdutor = value; this.OnPropertyChanged("NomeDoProdutor"); } }

        public int? IdFatura { get { return this.idFatura; } set { if (this.idFatura == value) return; this.idFatura = value; this.OnPropertyChanged("IdFatura"); } }

        /// <summary>
        /// Both list setters compare references, so assigning a different list with the same items
        /// still raises a notification. Adding or removing items in the current list raises nothing
        /// through this class.
        /// </summary>
        public BindingList<DescontoEmRomaneio> DescontosNaOrigem { get { return this.descontosNaOrigem; } set { if (this.descontosNaOrigem == value) return; this.descontosNaOrigem = value; this.OnPropertyChanged("DescontosNaOrigem"); } }

        public BindingList<DescontoEmRomaneio> DescontosNoDestino { get { return this.descontosNoDestino; } set { if (this.descontosNoDestino == value) return; this.descontosNoDestino = value; this.OnPropertyChanged("DescontosNoDestino"); } }

        /// <summary>
        /// Holds LancamentoContabilBO.Partida items. It is transient like the other lists and is
        /// not persisted with the row.
        /// </summary>
        public List<LancamentoContabilBO.Partida> DebitosDoFrete { get { return this.debitosDoFrete; } set { if (this.debitosDoFrete == value) return; this.debitosDoFrete = value; this.OnPropertyChanged("DebitosDoFrete"); } }

        public string DescricaoDaPesagem { get { return this.descricaoDaPesagem; } set { if (string.Equals(this.descricaoDaPesagem, value, StringComparison.Ordinal)) return; this.descricaoDaPesagem = value; this.OnPropertyChanged("DescricaoDaPesagem"); } }
        #endregion transient
        #endregion fields

        #region

        /// <summary>
        /// Public text constants that no code in this class reads. The strings must match,
        /// character for character, the values that other code stores or compares.
        /// </summary>
        public const string FretePesoOrigem = "PESO ORIGEM";

        public const string FretePesoDestino = "PESO DESTINO";

        public const string MetodoPesagem = "PESAGEM";

        public const string MetodoCubagem = "CUBAGEM";

        public const string MetodoEstimativa = "ESTIMATIVA";

        #endregion

        /// <summary>
        /// The destination object is overwritten in place rather than created here. Clona supplies
        /// a fresh instance, but any existing Romaneio may be passed.
        /// </summary>
        public static void Copia(Romaneio origem, Romaneio destino)
        {
            // destino is passed by ref as this method's own parameter. The following lines use
            // whatever object that local refers to after the call.
            CloneObject<Romaneio>.Clone(origem, ref destino);
            destino.DescontosNaOrigem = CloneObject<DescontoEmRomaneio>.Clone(origem.DescontosNaOrigem);
            destino.DescontosNoDestino = CloneObject<DescontoEmRomaneio>.Clone(origem.DescontosNoDestino);
        }

        /// <summary>
        /// Returns a new Romaneio filled by Copia. The result has the same Id and TimeStamp values,
        /// so persisting it as a new row depends on how the caller resets those.
        /// </summary>
        public Romaneio Clona()
        {
            var Retorno = new Romaneio();
            // Copia must run on a fully constructed object, so the instance is created first and
            // then filled.
            Copia(this, Retorno);
            return Retorno;
        }
    }
}

/*
 * Holds one weighing record whose property setters skip unchanged values, otherwise store the new
 * value and call OnPropertyChanged, and also name the computed Descricao or DescricaoDaLavoura
 * text when one of that text's inputs changes. Entry and exit weights are set independently, and
 * the net weight is only derived when CalculaPesoLiquido is called, which in turn refreshes
 * Descricao. Valida gathers every rule broken by the current values into one message and throws a
 * single exception, so fields must be filled before validating. Copy and Clone move the settable
 * values between instances through the same setters, so the target raises its own notifications.
 */
using Domain.entity;
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Domain.bo
{
    /// <summary>
    /// OnPropertyChanged comes from BusinessObjectBase; every property here pairs a backing field
    /// with a setter that calls it, so a new property should follow the same guard-then-notify
    /// pattern and also be added to Copy.
    /// </summary>
    public class Pesagem : BusinessObjectBase
    {
        /// <summary>
        /// IgnoreDataMember keeps the linked entity out of data contract serialization; the setter
        /// compares by reference, so assigning a different instance with equal contents still
        /// raises a notification.
        /// </summary>
        [IgnoreDataMember]
        public PesagemEntity PesagemEntity
        {
            get { return _pesagemEntity; }
            set
            {
                if (ReferenceEquals(_pesagemEntity, value)) { return; }
                _pesagemEntity = value;
                OnPropertyChanged("PesagemEntity");
            }
        }
        public string Guid
        {
            get { return _guid; }
            set
            {
                // Ordinal comparison means a change of letter case alone counts as a change and is
                // notified, while null replaced by null counts as no change.
                if (string.Equals(_guid, value, StringComparison.Ordinal)) { return; }
                _guid = value;
                OnPropertyChanged("Guid");
            }
        }
        public DateTime? DataDeAtualizacao
        {
            get { return _dataDeAtualizacao; }
            set
            {
                // Nullable.Equals treats two nulls as equal and compares two values with DateTime
                // equality, so assigning the same moment again raises nothing.
                if (Nullable.Equals(_dataDeAtualizacao, value)) { return; }
                _dataDeAtualizacao = value;
                OnPropertyChanged("DataDeAtualizacao");
            }
        }
        public DateTime? DataDeExclusao
        {
            get { return _dataDeExclusao; }
            set
            {
                if (Nullable.Equals(_dataDeExclusao, value)) { return; }
                _dataDeExclusao = value;
                OnPropertyChanged("DataDeExclusao");
            }
        }
        public int Id
        {
            get { return _id; }
            set
            {
                if (_id == value) { return; }
                _id = value;
                OnPropertyChanged("Id");
            }
        }
        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            // This setter has no equality guard, so assigning the same array, or another array
            // with identical bytes, still raises TimeStamp every time.
            set
            {
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }
        public int IdBalanca
        {
            get { return _idBalanca; }
            set
            {
                if (_idBalanca == value) { return; }
                _idBalanca = value;
                OnPropertyChanged("IdBalanca");
            }
        }
        public string PrefixoDaBalanca
        {
            get { return _prefixoDaBalanca; }
            set
            {
                if (string.Equals(_prefixoDaBalanca, value, StringComparison.Ordinal)) { return; }
                _prefixoDaBalanca = value;
                // Descricao is built from this value, so its change is announced together with
                // this property's own; NumeroDoTicket, PrimeiraPlaca, PesoLiquido and
                // DataEHoraDaEmissaoDoTicket raise the same pair.
                OnPropertyChanged("Descricao");
                OnPropertyChanged("PrefixoDaBalanca");
            }
        }
        public int NumeroDoTicket
        {
            get { return _numeroDoTicket; }
            set
            {
                if (_numeroDoTicket == value) { return; }
                _numeroDoTicket = value;
                OnPropertyChanged("Descricao");
                OnPropertyChanged("NumeroDoTicket");
            }
        }
        /// <summary>
        /// Valida compares this value to "Recepção" and "Expedição" with exact ordinal equality, so
        /// any other spelling or casing skips the weight-direction check.
        /// </summary>
        public string TipoDeMovimentacao
        {
            get { return _tipoDeMovimentacao; }
            set
            {
                if (string.Equals(_tipoDeMovimentacao, value, StringComparison.Ordinal)) { return; }
                _tipoDeMovimentacao = value;
                OnPropertyChanged("TipoDeMovimentacao");
            }
        }
        public string NomeDoMotorista
        {
            get { return _nomeDoMotorista; }
            set
            {
                if (string.Equals(_nomeDoMotorista, value, StringComparison.Ordinal)) { return; }
                _nomeDoMotorista = value;
                OnPropertyChanged("NomeDoMotorista");
            }
        }
        public string PrimeiraPlaca
        {
            get { return _primeiraPlaca; }
            set
            {
                if (string.Equals(_primeiraPlaca, value, StringComparison.Ordinal)) { return; }
                _primeiraPlaca = value;
                OnPropertyChanged("Descricao");
                OnPropertyChanged("PrimeiraPlaca");
            }
        }
        public string SegundaPlaca
        {
            get { return _segundaPlaca; }
            set
            {
                if (string.Equals(_segundaPlaca, value, StringComparison.Ordinal)) { return; }
                _segundaPlaca = value;
                OnPropertyChanged("SegundaPlaca");
            }
        }
        public DateTime? DataEHoraDaEntrada
        {
            get { return _dataEHoraDaEntrada; }
            set
            {
                if (Nullable.Equals(_dataEHoraDaEntrada, value)) { return; }
                _dataEHoraDaEntrada = value;
                OnPropertyChanged("DataEHoraDaEntrada");
            }
        }
        public DateTime? DataEHoraDaSaida
        {
            get { return _dataEHoraDaSaida; }
            set
            {
                if (Nullable.Equals(_dataEHoraDaSaida, value)) { return; }
                _dataEHoraDaSaida = value;
                OnPropertyChanged("DataEHoraDaSaida");
            }
        }
        /// <summary>
        /// Changing this or PesoNaSaida leaves PesoLiquido and Descricao as they were until
        /// CalculaPesoLiquido is called.
        /// </summary>
        public int? PesoNaEntrada
        {
            get { return _pesoNaEntrada; }
            set
            {
                // Object.Equals boxes both nullable ints, so null against null counts as unchanged
                // and two numbers compare by value.
                if (Object.Equals(_pesoNaEntrada, value)) { return; }
                _pesoNaEntrada = value;
                OnPropertyChanged("PesoNaEntrada");
            }
        }
        public int? PesoNaSaida
        {
            get { return _pesoNaSaida; }
            set
            {
                if (Object.Equals(_pesoNaSaida, value)) { return; }
                _pesoNaSaida = value;
                OnPropertyChanged("PesoNaSaida");
            }
        }
        public int? PesoLiquido
        {
            get { return _pesoLiquido; }
            set
            {
                if (Object.Equals(_pesoLiquido, value)) { return; }
                _pesoLiquido = value;
                OnPropertyChanged("Descricao");
                OnPropertyChanged("PesoLiquido");
            }
        }
        public DateTime? DataEHoraDaEmissaoDoTicket
        {
            get { return _dataEHoraDaEmissaoDoTicket; }
            set
            {
                if (Nullable.Equals(_dataEHoraDaEmissaoDoTicket, value)) { return; }
                _dataEHoraDaEmissaoDoTicket = value;
                OnPropertyChanged("Descricao");
                OnPropertyChanged("DataEHoraDaEmissaoDoTicket");
            }
        }
        public DateTime? DataEHoraDoCancelamento
        {
            get { return _dataEHoraDoCancelamento; }
            set
            {
                if (Nullable.Equals(_dataEHoraDoCancelamento, value)) { return; }
                _dataEHoraDoCancelamento = value;
                OnPropertyChanged("DataEHoraDoCancelamento");
            }
        }
        public int IdEmpresa
        {
            get { return _idEmpresa; }
            set
            {
                if (_idEmpresa == value) { return; }
                _idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }
        public string NomeDaBalanca
        {
            get { return _nomeDaBalanca; }
            set
            {
                if (string.Equals(_nomeDaBalanca, value, StringComparison.Ordinal)) { return; }
                _nomeDaBalanca = value;
                OnPropertyChanged("NomeDaBalanca");
            }
        }
        public string TipoDeVinculo
        {
            get { return _tipoDeVinculo; }
            set
            {
                if (string.Equals(_tipoDeVinculo, value, StringComparison.Ordinal)) { return; }
                _tipoDeVinculo = value;
                OnPropertyChanged("TipoDeVinculo");
            }
        }
        public int? IdVinculo
        {
            get { return _idVinculo; }
            set
            {
                if (Object.Equals(_idVinculo, value)) { return; }
                _idVinculo = value;
                OnPropertyChanged("IdVinculo");
            }
        }
        public string NumeroDoDocumento
        {
            get { return _numeroDoDocumento; }
            set
            {
                if (string.Equals(_numeroDoDocumento, value, StringComparison.Ordinal)) { return; }
                _numeroDoDocumento = value;
                OnPropertyChanged("NumeroDoDocumento");
            }
        }
        public int? IdItemDeEstoque
        {
            get { return _idItemDeEstoque; }
            set
            {
                if (Object.Equals(_idItemDeEstoque, value)) { return; }
                _idItemDeEstoque = value;
                OnPropertyChanged("IdItemDeEstoque");
            }
        }
        public string NomeDoItemDeEstoque
        {
            get { return _nomeDoItemDeEstoque; }
            set
            {
                if (string.Equals(_nomeDoItemDeEstoque, value, StringComparison.Ordinal)) { return; }
                _nomeDoItemDeEstoque = value;
                OnPropertyChanged("NomeDoItemDeEstoque");
            }
        }
        public int? IdUnidadeDeMedida
        {
            get { return _idUnidadeDeMedida; }
            set
            {
                if (Object.Equals(_idUnidadeDeMedida, value)) { return; }
                _idUnidadeDeMedida = value;
                OnPropertyChanged("IdUnidadeDeMedida");
            }
        }
        public string AbreviaturaDaUnidadeDeMedida
        {
            get { return _abreviaturaDaUnidadeDeMedida; }
            set
            {
                if (string.Equals(_abreviaturaDaUnidadeDeMedida, value, StringComparison.Ordinal)) { return; }
                _abreviaturaDaUnidadeDeMedida = value;
                OnPropertyChanged("AbreviaturaDaUnidadeDeMedida");
            }
        }
        public int? IdLavoura
        {
            get { return _idLavoura; }
            set
            {
                if (Object.Equals(_idLavoura, value)) { return; }
                _idLavoura = value;
                // IdLavoura decides whether DescricaoDaLavoura is empty or filled, so changing it
                // announces that text too; the six setters below raise the same extra notification
                // because each of their values appears in that text.
                OnPropertyChanged("DescricaoDaLavoura");
                OnPropertyChanged("IdLavoura");
            }
        }
        public string NomeDoAnoAgricola
        {
            get { return _nomeDoAnoAgricola; }
            set
            {
                if (string.Equals(_nomeDoAnoAgricola, value, StringComparison.Ordinal)) { return; }
                _nomeDoAnoAgricola = value;
                OnPropertyChanged("DescricaoDaLavoura");
                OnPropertyChanged("NomeDoAnoAgricola");
            }
        }
        public string Safra
        {
            get { return _safra; }
            set
            {
                if (string.Equals(_safra, value, StringComparison.Ordinal)) { return; }
                _safra = value;
                OnPropertyChanged("DescricaoDaLavoura");
                OnPropertyChanged("Safra");
            }
        }
        public string CodigoDoTalhao
        {
            get { return _codigoDoTalhao; }
            set
            {
                if (string.Equals(_codigoDoTalhao, value, StringComparison.Ordinal)) { return; }
                _codigoDoTalhao = value;
                OnPropertyChanged("DescricaoDaLavoura");
                OnPropertyChanged("CodigoDoTalhao");
            }
        }
        public string NomeDaCultura
        {
            get { return _nomeDaCultura; }
            set
            {
                if (string.Equals(_nomeDaCultura, value, StringComparison.Ordinal)) { return; }
                _nomeDaCultura = value;
                OnPropertyChanged("DescricaoDaLavoura");
                OnPropertyChanged("NomeDaCultura");
            }
        }
        public string NomeDaVariedade
        {
            get { return _nomeDaVariedade; }
            set
            {
                if (string.Equals(_nomeDaVariedade, value, StringComparison.Ordinal)) { return; }
                _nomeDaVariedade = value;
                OnPropertyChanged("DescricaoDaLavoura");
                OnPropertyChanged("NomeDaVariedade");
            }
        }
        /// <summary>
        /// AreaDaLavoura must have a value whenever IdLavoura has one, because DescricaoDaLavoura
        /// reads AreaDaLavoura.Value once IdLavoura is set and would throw
        /// InvalidOperationException otherwise.
        /// </summary>
        public decimal? AreaDaLavoura
        {
            get { return _areaDaLavoura; }
            set
            {
                if (Object.Equals(_areaDaLavoura, value)) { return; }
                _areaDaLavoura = value;
                OnPropertyChanged("DescricaoDaLavoura");
                OnPropertyChanged("AreaDaLavoura");
            }
        }
        public string DescricaoDaLavoura
        {
            get
            {
                // With IdLavoura set, NomeDoAnoAgricola "AA1", Safra "S", CodigoDoTalhao "T3",
                // NomeDaCultura "Soja", NomeDaVariedade null and AreaDaLavoura 12.5, the result is
                // "AA1-S - T3 - Soja - 12.50 ha"; a variety "V2" adds " - V2" right after the crop
                // name. Other null texts print as empty, leaving their separators in place, and
                // "##0.00" keeps two decimals with the current culture's decimal separator.
                if (IdLavoura.HasValue)
                    return string.Format("{0}-{1} - {2} - {3}{4} - {5} ha",
                                         NomeDoAnoAgricola,
                                         Safra,
                                         CodigoDoTalhao,
                                         NomeDaCultura,
                                         NomeDaVariedade == null ? string.Empty : " - " + NomeDaVariedade,
                                         AreaDaLavoura.Value.ToString("##0.00"));
                // Without IdLavoura the text is empty rather than null, whatever the other lavoura
                // fields hold.
                return string.Empty;
            }
        }
        /// <summary>
        /// IdAnoAgricola is not part of DescricaoDaLavoura, so unlike NomeDoAnoAgricola it raises
        /// only its own notification.
        /// </summary>
        public int? IdAnoAgricola
        {
            get { return _idAnoAgricola; }
            set
            {
                if (Object.Equals(_idAnoAgricola, value)) { return; }
                _idAnoAgricola = value;
                OnPropertyChanged("IdAnoAgricola");
            }
        }
        public string NomeDaFazenda
        {
            get { return _nomeDaFazenda; }
            set
            {
                if (string.Equals(_nomeDaFazenda, value, StringComparison.Ordinal)) { return; }
                _nomeDaFazenda = value;
                OnPropertyChanged("NomeDaFazenda");
            }
        }
        /// <summary>
        /// Recomputed on every read; a null PrefixoDaBalanca or PrimeiraPlaca prints as empty, the
        /// "000" pattern only pads so ticket 1234 prints in full as "1234", and the emission time
        /// uses a 24-hour clock.
        /// </summary>
        public string Descricao
        {
            get
            {
                // While DataEHoraDaEmissaoDoTicket or PesoLiquido is null, for example before
                // the second weighing or before CalculaPesoLiquido has run, its part is left
                // blank. The ticket number is
                // padded to three digits, so ticket 7 shows as "007", and a net weight of 20000
                // prints as "20,000" or "20.000" depending on the current culture's group
                // separator.
                return string.Format("{0}/{1} - {2} - {3} - {4} Kg",
                                     PrefixoDaBalanca,
                                     NumeroDoTicket.ToString("000"),
                                     DataEHoraDaEmissaoDoTicket.HasValue ? DataEHoraDaEmissaoDoTicket.Value.ToString("dd/MM/yyyy HH:mm") : string.Empty,
                                     PrimeiraPlaca,
                                     PesoLiquido.HasValue ? PesoLiquido.Value.ToString("#,##0") : string.Empty);
            }
        }

        /// <summary>
        /// Sets PesoLiquido to the absolute difference of the two weights: entry 30000 and exit
        /// 12000 give 18000, the swapped pair also gives 18000, and equal weights give 0. If either
        /// weight is missing the result is null, which blanks the weight part of Descricao;
        /// assigning through the property raises Descricao and PesoLiquido only when the value
        /// changes.
        /// </summary>
        public void CalculaPesoLiquido()
        {
            if ((!PesoNaEntrada.HasValue) || (!PesoNaSaida.HasValue))
                PesoLiquido = null;
            else
                PesoLiquido =
                        PesoNaEntrada.HasValue &&
                        PesoNaSaida.HasValue &&
                        PesoNaEntrada > PesoNaSaida
                            ?
                                (PesoNaEntrada -
                                PesoNaSaida)
                            :
                                (PesoNaSaida -
                                PesoNaEntrada);
        }

        /// <summary>
        /// Runs every check before throwing, so one call reports all problems, one line each, in a
        /// plain Exception; it returns normally when nothing is wrong and changes no state.
        /// </summary>
        public void Valida()
        {
            var mensagemDeErro = new StringBuilder();
            // An IdBalanca of 0 is treated as no scale chosen, so 0 cannot serve as a real scale
            // id here.
            if (IdBalanca == 0)
            {
                mensagemDeErro.AppendLine("Balança não informada!");
            }
            // A name made only of spaces counts as missing, because it is trimmed before the
            // length test.
            if (NomeDoMotorista == null || NomeDoMotorista.Trim().Length == 0)
            {
                mensagemDeErro.AppendLine("Nome do motorista não informado!");
            }
            else
            {
                // Splitting on single spaces means "First Last" yields two pieces and passes,
                // while a one-word name yields one piece and adds the first-and-last-name message.
                string[] split = NomeDoMotorista.Split(new char[] { ' ' });
                if (split.Count() < 2)
                {
                    mensagemDeErro.AppendLine("Informe nome e sobrenome do motorista!");
                }
            }
            if (PrimeiraPlaca == null || PrimeiraPlaca.Trim().Length == 0)
            {
                mensagemDeErro.AppendLine("Primeira placa do veículo não informada!");
            }
            // Only fires when an exit weight exists without an entry weight; both missing is left
            // to the next check.
            if ((!PesoNaEntrada.HasValue) && PesoNaSaida.HasValue)
            {
                mensagemDeErro.AppendLine("Peso de entrada não informado!");
            }
            // Zero counts as missing here, so both null or both 0 add this message; with entry
            // null and exit 0, both this and the previous message are added.
            if ((!PesoNaEntrada.HasValue || PesoNaEntrada.Value == 0) && (!PesoNaSaida.HasValue || PesoNaSaida.Value == 0))
            {
                mensagemDeErro.AppendLine("Peso de entada não informado");
            }
            // The direction check only runs when both weights are present. For "Recepção" the
            // entry must be at least the exit, for "Expedição" at most: entry 30000 with exit
            // 12000 passes as Recepção but fails as Expedição, equal weights pass both, and other
            // movement types are not checked.
            if (PesoNaEntrada.HasValue)
                if (PesoNaSaida.HasValue)
                {
                    var pesosIncompativeisEntrada = TipoDeMovimentacao == "Recepção" && PesoNaEntrada < PesoNaSaida;
                    var pesosIncompativeisSaida = TipoDeMovimentacao == "Expedição" && PesoNaEntrada > PesoNaSaida;
                    if (pesosIncompativeisEntrada || pesosIncompativeisSaida)
                    {
                        mensagemDeErro.AppendLine("Pesos de entrada e saída incompatíveis com o tipo de movimentação!");
                    }
                }
            // Each message is added with AppendLine, so the exception text holds one line per
            // broken rule and ends with a line break.
            if (mensagemDeErro.Length > 0)
            {
                throw new Exception(mensagemDeErro.ToString());
            }
        }

        /// <summary>
        /// Copies every settable property except PesagemEntity from origem onto destino through the
        /// setters, so destino raises notifications for each value that differs, Descricao and
        /// DescricaoDaLavoura several times over; a null argument throws NullReferenceException.
        /// TimeStamp is assigned by reference, so both objects end up holding the same byte array.
        /// </summary>
        public static void Copy(Pesagem origem, Pesagem destino)
        {
            destino.AbreviaturaDaUnidadeDeMedida = origem.AbreviaturaDaUnidadeDeMedida;
            // AreaDaLavoura is assigned before IdLavoura, so a listener that reads
            // DescricaoDaLavoura when IdLavoura changes already finds origem's area in place; the
            // other lavoura text fields arrive afterwards, each raising another DescricaoDaLavoura
            // notification.
            destino.AreaDaLavoura = origem.AreaDaLavoura;
            destino.CodigoDoTalhao = origem.CodigoDoTalhao;
            destino.DataDeAtualizacao = origem.DataDeAtualizacao;
            destino.DataDeExclusao = origem.DataDeExclusao;
            destino.DataEHoraDaEmissaoDoTicket = origem.DataEHoraDaEmissaoDoTicket;
            destino.DataEHoraDaEntrada = origem.DataEHoraDaEntrada;
            destino.DataEHoraDaSaida = origem.DataEHoraDaSaida;
            destino.DataEHoraDoCancelamento = origem.DataEHoraDoCancelamento;
            destino.Guid = origem.Guid;
            destino.Id = origem.Id;
            destino.IdAnoAgricola = origem.IdAnoAgricola;
            destino.IdBalanca = origem.IdBalanca;
            destino.IdEmpresa = origem.IdEmpresa;
            destino.IdItemDeEstoque = origem.IdItemDeEstoque;
            destino.IdLavoura = origem.IdLavoura;
            destino.IdUnidadeDeMedida = origem.IdUnidadeDeMedida;
            destino.IdVinculo = origem.IdVinculo;
            destino.NomeDaBalanca = origem.NomeDaBalanca;
            destino.NomeDaCultura = origem.NomeDaCultura;
            destino.NomeDaFazenda = origem.NomeDaFazenda;
            destino.NomeDaVariedade = origem.NomeDaVariedade;
            destino.NomeDoAnoAgricola = origem.NomeDoAnoAgricola;
            destino.NomeDoItemDeEstoque = origem.NomeDoItemDeEstoque;
            destino.NomeDoMotorista = origem.NomeDoMotorista;
            destino.NumeroDoDocumento = origem.NumeroDoDocumento;
            destino.NumeroDoTicket = origem.NumeroDoTicket;
            // PesoLiquido is copied as stored rather than recomputed, so destino keeps the net
            // weight origem last calculated; call CalculaPesoLiquido on destino if the weights may
            // have changed since.
            destino.PesoLiquido = origem.PesoLiquido;
            destino.PesoNaEntrada = origem.PesoNaEntrada;
            destino.PesoNaSaida = origem.PesoNaSaida;
            destino.PrefixoDaBalanca = origem.PrefixoDaBalanca;
            destino.PrimeiraPlaca = origem.PrimeiraPlaca;
            destino.Safra = origem.Safra;
            destino.SegundaPlaca = origem.SegundaPlaca;
            destino.TimeStamp = origem.TimeStamp;
            destino.TipoDeMovimentacao = origem.TipoDeMovimentacao;
            destino.TipoDeVinculo = origem.TipoDeVinculo;
        }

        /// <summary>
        /// Builds a fresh instance and fills it with Copy, so the clone starts without a
        /// PesagemEntity and shares this object's TimeStamp array; the copy's notifications fire on
        /// the new object, to which no outside code has subscribed yet.
        /// </summary>
        public Pesagem Clone()
        {
            var clonado = new Pesagem();
            Copy(this, clonado);
            return clonado;
        }

        /// <summary>
        /// Outside their property accessors nothing in this class reads or writes these fields;
        /// writing one directly would skip the change notifications that bound views and the
        /// Descricao texts depend on.
        /// </summary>
        private PesagemEntity _pesagemEntity;
        private string _guid;
        private DateTime? _dataDeAtualizacao;
        private DateTime? _dataDeExclusao;
        private int _id;
        private byte[] _timeStamp;
        private int _idBalanca;
        private string _prefixoDaBalanca;
        private int _numeroDoTicket;
        private string _tipoDeMovimentacao;
        private string _nomeDoMotorista;
        private string _primeiraPlaca;
        private string _segundaPlaca;
        private DateTime? _dataEHoraDaEntrada;
        private DateTime? _dataEHoraDaSaida;
        private int? _pesoNaEntrada;
        private int? _pesoNaSaida;
        private int? _pesoLiquido;
        private DateTime? _dataEHoraDaEmissaoDoTicket;
        private DateTime? _dataEHoraDoCancelamento;
        private int _idEmpresa;
        private string _nomeDaBalanca;
        private string _tipoDeVinculo;
        private int? _idVinculo;
        private string _numeroDoDocumento;
        private int? _idItemDeEstoque;
        private string _nomeDoItemDeEstoque;
        private int? _idUnidadeDeMedida;
        private string _abreviaturaDaUnidadeDeMedida;
        private int? _idLavoura;
        private string _nomeDoAnoAgricola;
        private string _safra;
        private string _codigoDoTalhao;
        private string _nomeDaCultura;
        private string _nomeDaVariedade;
        private decimal? _areaDaLavoura;
        private int? _idAnoAgricola;
        private string _nomeDaFazenda;
    }
}

/*
 * Holds one service order for a farm operation as a serializable object that raises change
 * notifications, with nested Lavoura rows for the fields it covers and Insumo rows for the inputs
 * it uses. Every property on the order and on both row types is backed by a private field, and
 * nearly every setter stores the value and calls OnPropertyChanged, inherited from
 * BusinessObjectBase, only when the value actually changes. Date setters relabel incoming values
 * as UTC. CodigosDosTalhoes is computed from Lavouras on every read. Valida checks the order's own
 * fields, then each row against the order, and throws one Exception whose message lists every
 * failure found.
 */
using RENRAVO.Infra.TypeExtension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Domain.bo
{
    /// <summary>
    /// The contract name and the one-letter member names below are what appear on the wire, so C#
    /// properties can be renamed freely, but changing a Name value or reusing a letter breaks
    /// exchange with any peer that expects the current names.
    /// </summary>
    [DataContract(Name = "DC112")]
	public class OrdemDeServicoBO : BusinessObjectBase
    {
        private int _id;
        [DataMember(Name = "A")]
        public int Id
        {
            get { return _id; }
            // Most setters in this file follow this pattern: compare, assign, then notify.
            // Assigning a value equal to the stored one raises no notification.
            set
            {
                if (_id != value)
                {
                    _id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        private byte[] _timeStamp;
        /// <summary>
        /// Because EmitDefaultValue is false, a null array is left out of the serialized output,
        /// and on deserialization a missing member leaves the field null.
        /// </summary>
        [DataMember(Name = "B", EmitDefaultValue = false)]
        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            // This setter has no equality check, so it raises a notification on every assignment,
            // even when the same array is assigned again. An array comparison would only match the
            // same reference, not equal contents.
            set
            {
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        private int _idAnoAgricola;
        [DataMember(Name = "C")]
        public int IdAnoAgricola
        {
            get { return _idAnoAgricola; }
            set
            {
                if (_idAnoAgricola != value)
                {
                    _idAnoAgricola = value;
                    OnPropertyChanged("IdAnoAgricola");
                }
            }
        }

        /// <summary>
        /// Only read by Valida, where it names the year in the message for a row whose
        /// IdAnoAgricola differs from the order's.
        /// </summary>
        private string _anoFormatado;
        [DataMember(Name = "D", EmitDefaultValue = false)]
        public string AnoFormatado
        {
            get { return _anoFormatado; }
            set
            {
                if (_anoFormatado != value)
                {
                    _anoFormatado = value;
                    OnPropertyChanged("AnoFormatado");
                }
            }
        }

        /// <summary>
        /// Valida compares each row's Safra with this value using the string inequality operator,
        /// which is ordinal and case-sensitive, so "A" and "a" count as different.
        /// </summary>
        private string _safra;
        [DataMember(Name = "E")]
        public string Safra
        {
            get { return _safra; }
            set
            {
                if (_safra != value)
                {
                    _safra = value;
                    OnPropertyChanged("Safra");
                }
            }
        }

        private DateTime _dataDeEmissao;
        [DataMember(Name = "F")]
        public DateTime DataDeEmissao
        {
            get { return _dataDeEmissao; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind, so assigning the same
                // instant with a different Kind is treated as no change and leaves the stored Kind
                // alone.
                if (_dataDeEmissao != value)
                {
                    // SpecifyKind relabels the value without shifting the clock. A value of 14:00
                    // marked Local is stored as 14:00 marked Utc, not converted to UTC.
                    _dataDeEmissao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataDeEmissao");
                }
            }
        }

        private DateTime _dataExecucaoInicial;
        /// <summary>
        /// Together with DataExecucaoFinal, this must fall within the year window that Valida
        /// checks, and it must not be later than the final date.
        /// </summary>
        [DataMember(Name = "G")]
        public DateTime DataExecucaoInicial
        {
            get { return _dataExecucaoInicial; }
            set
            {
                if (_dataExecucaoInicial != value)
                {
                    _dataExecucaoInicial = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataExecucaoInicial");
                }
            }
        }

        private DateTime _dataExecucaoFinal;
        [DataMember(Name = "H")]
        public DateTime DataExecucaoFinal
        {
            get { return _dataExecucaoFinal; }
            set
            {
                if (_dataExecucaoFinal != value)
                {
                    _dataExecucaoFinal = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataExecucaoFinal");
                }
            }
        }

        /// <summary>
        /// Valida does not check this id, so a zero value passes validation.
        /// </summary>
        private int _idUsuario;
        [DataMember(Name = "I")]
        public int IdUsuario
        {
            get { return _idUsuario; }
            set
            {
                if (_idUsuario != value)
                {
                    _idUsuario = value;
                    OnPropertyChanged("IdUsuario");
                }
            }
        }

        private int _idFazenda;
        /// <summary>
        /// Zero means not set: Valida rejects it, and every row's IdFazenda must equal it.
        /// </summary>
        [DataMember(Name = "J")]
        public int IdFazenda
        {
            get { return _idFazenda; }
            set
            {
                if (_idFazenda != value)
                {
                    _idFazenda = value;
                    OnPropertyChanged("IdFazenda");
                }
            }
        }

        private int _idOperador;
        /// <summary>
        /// Zero means not set, and Valida reports it as a missing operator.
        /// </summary>
        [DataMember(Name = "K")]
        public int IdOperador
        {
            get { return _idOperador; }
            set
            {
                if (_idOperador != value)
                {
                    _idOperador = value;
                    OnPropertyChanged("IdOperador");
                }
            }
        }

        private int _idOperacaoAgricola;
        [DataMember(Name = "L")]
        public int IdOperacaoAgricola
        {
            get { return _idOperacaoAgricola; }
            set
            {
                if (_idOperacaoAgricola != value)
                {
                    _idOperacaoAgricola = value;
                    OnPropertyChanged("IdOperacaoAgricola");
                }
            }
        }

        private int _idCultura;
        [DataMember(Name = "M")]
        public int IdCultura
        {
            get { return _idCultura; }
            set
            {
                if (_idCultura != value)
                {
                    _idCultura = value;
                    OnPropertyChanged("IdCultura");
                }
            }
        }

        private string _situacao;
        /// <summary>
        /// Stored as a free string. Nothing in this class limits its values or ties them to the
        /// cancellation or settlement dates.
        /// </summary>
        [DataMember(Name = "N")]
        public string Situacao
        {
            get { return _situacao; }
            set
            {
                if (_situacao != value)
                {
                    _situacao = value;
                    OnPropertyChanged("Situacao");
                }
            }
        }

        private int _quantidadeDeLavouras;
        /// <summary>
        /// Stored as assigned and never recomputed from Lavouras here, so it can differ from the
        /// row count.
        /// </summary>
        [DataMember(Name = "O")]
        public int QuantidadeDeLavouras
        {
            get { return _quantidadeDeLavouras; }
            set
            {
                if (_quantidadeDeLavouras != value)
                {
                    _quantidadeDeLavouras = value;
                    OnPropertyChanged("QuantidadeDeLavouras");
                }
            }
        }

        private decimal _areaTotal;
        /// <summary>
        /// Stored as assigned. This class does not sum the rows' Area values into it.
        /// </summary>
        [DataMember(Name = "P")]
        public decimal AreaTotal
        {
            get { return _areaTotal; }
            set
            {
                if (_areaTotal != value)
                {
                    _areaTotal = value;
                    OnPropertyChanged("AreaTotal");
                }
            }
        }

        private string _observacao;
        [DataMember(Name = "Q")]
        public string Observacao
        {
            get { return _observacao; }
            set
            {
                if (_observacao != value)
                {
                    _observacao = value;
                    OnPropertyChanged("Observacao");
                }
            }
        }

        private string _numero;
        [DataMember(Name = "R")]
        public string Numero
        {
            get { return _numero; }
            set
            {
                if (_numero != value)
                {
                    _numero = value;
                    OnPropertyChanged("Numero");
                }
            }
        }

        private decimal? _valorPorHa;
        /// <summary>
        /// Optional in general, but Valida requires a value greater than zero once
        /// IdContratoDeServico is set.
        /// </summary>
        [DataMember(Name = "S", EmitDefaultValue = false)]
        public decimal? ValorPorHa
        {
            get { return _valorPorHa; }
            set
            {
                if (_valorPorHa != value)
                {
                    _valorPorHa = value;
                    OnPropertyChanged("ValorPorHa");
                }
            }
        }

        private DateTime? _dataLiquidacao;
        [DataMember(Name = "T", EmitDefaultValue = false)]
        public DateTime? DataLiquidacao
        {
            get { return _dataLiquidacao; }
            set
            {
                // Comparing two nullable DateTimes is true when exactly one is null, or when both
                // have values with different ticks. The Kind is ignored here as well.
                if (_dataLiquidacao != value)
                {
                    // A null value is stored as null. Any other value is relabeled as Utc, the
                    // same way as the non-nullable dates.
                    _dataLiquidacao = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : value;
                    OnPropertyChanged("DataLiquidacao");
                }
            }
        }

        private DateTime? _dataCancelamento;
        /// <summary>
        /// Valida does not relate this date to MotivoCancelamento or to Situacao. Each value is
        /// stored independently.
        /// </summary>
        [DataMember(Name = "U", EmitDefaultValue = false)]
        public DateTime? DataCancelamento
        {
            get { return _dataCancelamento; }
            set
            {
                if (_dataCancelamento != value)
                {
                    _dataCancelamento = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : value;
                    OnPropertyChanged("DataCancelamento");
                }
            }
        }

        private decimal? _horimetroInicial;
        /// <summary>
        /// The hour-meter readings and HorasTrabalhadas are three separate stored values. Nothing
        /// in this class computes one from the others.
        /// </summary>
        [DataMember(Name = "V", EmitDefaultValue = false)]
        public decimal? HorimetroInicial
        {
            get { return _horimetroInicial; }
            set
            {
                if (_horimetroInicial != value)
                {
                    _horimetroInicial = value;
                    OnPropertyChanged("HorimetroInicial");
                }
            }
        }

        private int? _idMaquina;
        /// <summary>
        /// IdMaquina and DescricaoDaMaquina are set separately, so changing the id does not refresh
        /// the description. Whoever assigns one must keep the other in line.
        /// </summary>
        [DataMember(Name = "W", EmitDefaultValue = false)]
        public int? IdMaquina
        {
            get { return _idMaquina; }
            set
            {
                if (_idMaquina != value)
                {
                    _idMaquina = value;
                    OnPropertyChanged("IdMaquina");
                }
            }
        }

        private string _descricaoDaMaquina;
        [DataMember(Name = "X", EmitDefaultValue = false)]
        public string DescricaoDaMaquina
        {
            get { return _descricaoDaMaquina; }
            set
            {
                if (_descricaoDaMaquina != value)
                {
                    _descricaoDaMaquina = value;
                    OnPropertyChanged("DescricaoDaMaquina");
                }
            }
        }

        private int? _idImplemento;
        [DataMember(Name = "Y", EmitDefaultValue = false)]
        public int? IdImplemento
        {
            get { return _idImplemento; }
            set
            {
                if (_idImplemento != value)
                {
                    _idImplemento = value;
                    OnPropertyChanged("IdImplemento");
                }
            }
        }

        private string _descricaoDoImplemento;
        [DataMember(Name = "Z", EmitDefaultValue = false)]
        public string DescricaoDoImplemento
        {
            get { return _descricaoDoImplemento; }
            set
            {
                if (_descricaoDoImplemento != value)
                {
                    _descricaoDoImplemento = value;
                    OnPropertyChanged("DescricaoDoImplemento");
                }
            }
        }

        private DateTime? _dataRealizacao;
        [DataMember(Name = "a", EmitDefaultValue = false)]
        public DateTime? DataRealizacao
        {
            get { return _dataRealizacao; }
            set
            {
                if (_dataRealizacao != value)
                {
                    _dataRealizacao = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : value;
                    OnPropertyChanged("DataRealizacao");
                }
            }
        }

        private decimal? _horimetroFinal;
        [DataMember(Name = "b", EmitDefaultValue = false)]
        public decimal? HorimetroFinal
        {
            get { return _horimetroFinal; }
            set
            {
                if (_horimetroFinal != value)
                {
                    _horimetroFinal = value;
                    OnPropertyChanged("HorimetroFinal");
                }
            }
        }

        private decimal? _horasTrabalhadas;
        [DataMember(Name = "c", EmitDefaultValue = false)]
        public decimal? HorasTrabalhadas
        {
            get { return _horasTrabalhadas; }
            set
            {
                if (_horasTrabalhadas != value)
                {
                    _horasTrabalhadas = value;
                    OnPropertyChanged("HorasTrabalhadas");
                }
            }
        }

        private string _motivoCancelamento;
        [DataMember(Name = "d", EmitDefaultValue = false)]
        public string MotivoCancelamento
        {
            get { return _motivoCancelamento; }
            set
            {
                if (_motivoCancelamento != value)
                {
                    _motivoCancelamento = value;
                    OnPropertyChanged("MotivoCancelamento");
                }
            }
        }

        private int? _idContratoDeServico;
        /// <summary>
        /// Setting this to any non-null id makes ValorPorHa mandatory in Valida. Null leaves
        /// ValorPorHa optional.
        /// </summary>
        [DataMember(Name = "e", EmitDefaultValue = false)]
        public int? IdContratoDeServico
        {
            get { return _idContratoDeServico; }
            set
            {
                if (_idContratoDeServico != value)
                {
                    _idContratoDeServico = value;
                    OnPropertyChanged("IdContratoDeServico");
                }
            }
        }

        private string _numeroContrato;
        [DataMember(Name = "f", EmitDefaultValue = false)]
        public string NumeroContrato
        {
            get { return _numeroContrato; }
            set
            {
                if (_numeroContrato != value)
                {
                    _numeroContrato = value;
                    OnPropertyChanged("NumeroContrato");
                }
            }
        }

        private string _nomeDoOperador;
        /// <summary>
        /// The display names from here down are omitted from the payload when null. Valida only
        /// uses NomeDaCultura and NomeDaFazenda as text inside its messages.
        /// </summary>
        [DataMember(Name = "g", EmitDefaultValue = false)]
        public string NomeDoOperador
        {
            get { return _nomeDoOperador; }
            set
            {
                if (_nomeDoOperador != value)
                {
                    _nomeDoOperador = value;
                    OnPropertyChanged("NomeDoOperador");
                }
            }
        }

        private string _nomeDaCultura;
        [DataMember(Name = "h", EmitDefaultValue = false)]
        public string NomeDaCultura
        {
            get { return _nomeDaCultura; }
            set
            {
                if (_nomeDaCultura != value)
                {
                    _nomeDaCultura = value;
                    OnPropertyChanged("NomeDaCultura");
                }
            }
        }

        private string _nomeDaFazenda;
        [DataMember(Name = "i", EmitDefaultValue = false)]
        public string NomeDaFazenda
        {
            get { return _nomeDaFazenda; }
            set
            {
                if (_nomeDaFazenda != value)
                {
                    _nomeDaFazenda = value;
                    OnPropertyChanged("NomeDaFazenda");
                }
            }
        }

        private string _nomeDaOperacao;
        [DataMember(Name = "j", EmitDefaultValue = false)]
        public string NomeDaOperacao
        {
            get { return _nomeDaOperacao; }
            set
            {
                if (_nomeDaOperacao != value)
                {
                    _nomeDaOperacao = value;
                    OnPropertyChanged("NomeDaOperacao");
                }
            }
        }

        private string _descricaoDoContrato;
        [DataMember(Name = "k", EmitDefaultValue = false)]
        public string DescricaoDoContrato
        {
            get { return _descricaoDoContrato; }
            set
            {
                if (_descricaoDoContrato != value)
                {
                    _descricaoDoContrato = value;
                    OnPropertyChanged("DescricaoDoContrato");
                }
            }
        }

        private int? _idRequisicaoDeMaterial;
        /// <summary>
        /// Optional link, omitted when null. Valida does not check it.
        /// </summary>
        [DataMember(Name = "l", EmitDefaultValue = false)]
        public int? IdRequisicaoDeMaterial
        {
            get { return _idRequisicaoDeMaterial; }
            set
            {
                if (_idRequisicaoDeMaterial != value)
                {
                    _idRequisicaoDeMaterial = value;
                    OnPropertyChanged("IdRequisicaoDeMaterial");
                }
            }
        }

        private int _vazao;
        /// <summary>
        /// Vazao and CapacidadeDoTanque are whole numbers, while NumeroDeTanques is a decimal, so
        /// fractional tank counts are allowed. Valida does not check any of the three.
        /// </summary>
        [DataMember(Name = "m")]
        public int Vazao
        {
            get { return _vazao; }
            set
            {
                if (_vazao != value)
                {
                    _vazao = value;
                    OnPropertyChanged("Vazao");
                }
            }
        }

        private int _capacidadeDoTanque;
        [DataMember(Name = "n")]
        public int CapacidadeDoTanque
        {
            get { return _capacidadeDoTanque; }
            set
            {
                if (_capacidadeDoTanque != value)
                {
                    _capacidadeDoTanque = value;
                    OnPropertyChanged("CapacidadeDoTanque");
                }
            }
        }

        private decimal _numeroDeTanques;
        [DataMember(Name = "o")]
        public decimal NumeroDeTanques
        {
            get { return _numeroDeTanques; }
            set
            {
                if (_numeroDeTanques != value)
                {
                    _numeroDeTanques = value;
                    OnPropertyChanged("NumeroDeTanques");
                }
            }
        }

        private decimal? _umidadeRelativa;
        /// <summary>
        /// Null means no reading. The weather checks in Valida skip null values and test range
        /// limits only on values that are present.
        /// </summary>
        [DataMember(Name = "p", EmitDefaultValue = false)]
        public decimal? UmidadeRelativa
        {
            get { return _umidadeRelativa; }
            set
            {
                if (_umidadeRelativa != value)
                {
                    _umidadeRelativa = value;
                    OnPropertyChanged("UmidadeRelativa");
                }
            }
        }

        private decimal? _temperatura;
        [DataMember(Name = "q", EmitDefaultValue = false)]
        public decimal? Temperatura
        {
            get { return _temperatura; }
            set
            {
                if (_temperatura != value)
                {
                    _temperatura = value;
                    OnPropertyChanged("Temperatura");
                }
            }
        }

        private decimal? _velocidadeDoVento;
        [DataMember(Name = "r", EmitDefaultValue = false)]
        public decimal? VelocidadeDoVento
        {
            get { return _velocidadeDoVento; }
            set
            {
                if (_velocidadeDoVento != value)
                {
                    _velocidadeDoVento = value;
                    OnPropertyChanged("VelocidadeDoVento");
                }
            }
        }

        private int? _idFornecedor;
        [DataMember(Name = "s", EmitDefaultValue = false)]
        public int? IdFornecedor
        {
            get { return _idFornecedor; }
            set
            {
                if (_idFornecedor != value)
                {
                    _idFornecedor = value;
                    OnPropertyChanged("IdFornecedor");
                }
            }
        }

        /// <summary>
        /// Carries the fields covered by the order. Valida reads it directly, so it must be
        /// assigned before validation.
        /// </summary>
        private List<Lavoura> _lavouras;
        [DataMember(Name = "t", EmitDefaultValue = false)]
        public List<Lavoura> Lavouras
        {
            get { return _lavouras; }
            set
            {
                if (_lavouras != value)
                {
                    _lavouras = value;
                    // CodigosDosTalhoes is derived from this list, so its notification is raised
                    // along with this one. Adding or removing items in the existing List raises
                    // nothing, because only this setter notifies. A bound view refreshes only when
                    // a new list is assigned.
                    OnPropertyChanged("CodigosDosTalhoes");
                    OnPropertyChanged("Lavouras");
                }
            }
        }

        private List<Insumo> _insumos;
        /// <summary>
        /// Valida enumerates this list directly, so it must be assigned, even if empty, before
        /// validation.
        /// </summary>
        [DataMember(Name = "u", EmitDefaultValue = false)]
        public List<Insumo> Insumos
        {
            get { return _insumos; }
            set
            {
                if (_insumos != value)
                {
                    _insumos = value;
                    OnPropertyChanged("Insumos");
                }
            }
        }

        /// <summary>
        /// Has no DataMember and no backing field, so it is never serialized. It is rebuilt from
        /// Lavouras on each read.
        /// </summary>
        public string CodigosDosTalhoes
        {
            get
            {
                // A null or empty list gives an empty string, so callers never receive null.
                if (Lavouras == null || !Lavouras.Any())
                    return string.Empty;

                // Codes keep the list's order and are not de-duplicated. Two rows with the same
                // CodigoDoTalhao contribute the code twice.
                var talhoes = Lavouras.Select(l => l.CodigoDoTalhao).ToList();
                return talhoes.FromList(", ");
            }
        }

        /// <summary>
        /// Collects every failed rule instead of stopping at the first one, then throws once.
        /// Returning normally means every rule passed. The method changes no state, so it can be
        /// called repeatedly.
        /// </summary>
        public void Valida()
        {
            // Each failure is added as its own line, so the final message lists the problems in
            // the order the checks run.
            var builder = new StringBuilder();

            if (IdOperador == 0)
                builder.AppendLine("Operador não informado!");

            // The window is relative to the machine's local date: if today is in year Y, only
            // years Y-10 through Y+1 are accepted.
            var anoMinimo = DateTime.Today.Year - 10;
            var anoMaximo = DateTime.Today.Year + 1;
            // An unset DateTime has year 1, which is below the minimum, so unset dates are
            // reported here. Equal start and end dates are accepted. For example, a start in year
            // Y+2 fails even when it is before the end date.
            if (DataExecucaoInicial > DataExecucaoFinal || DataExecucaoInicial.Year < anoMinimo || DataExecucaoInicial.Year > anoMaximo || DataExecucaoFinal.Year < anoMinimo || DataExecucaoFinal.Year > anoMaximo)
                builder.AppendLine("Período incorreto!");

            if (IdAnoAgricola == 0)
                builder.AppendLine("Ano agrícola não informado!");

            if (IdFazenda == 0)
                builder.AppendLine("Fazenda não informada!");

            if (IdOperacaoAgricola == 0)
                builder.AppendLine("Operação não informada!");

            if (IdCultura == 0)
                builder.AppendLine("Cultura não informada!");

            // With a contract id set, a ValorPorHa of null, 0 or -5 is reported, and a value of
            // 0.01 passes.
            if (IdContratoDeServico != null && (ValorPorHa == null || ValorPorHa <= 0))
                builder.AppendLine("Valor por ha não informado!");

            // This check and the lines after it dereference Lavouras and Insumos without guarding
            // against null, so both lists must be assigned before this method is called.
            if (!Lavouras.Any())
                builder.AppendLine("Nenhuma lavoura informada!");

            // An empty list yields zero companies and passes this rule. Three rows with company
            // ids 4, 4 and 7 yield two companies and fail it.
            var qtdeDeEmpresas = Lavouras.Select(l => l.IdEmpresa).Distinct().Count();

            if (qtdeDeEmpresas > 1)
                builder.AppendLine("A ordem não pode conter lavouras de empresas diferentes!");

            // Only a quantity of exactly zero is counted. Any non-zero value, including a negative
            // one, passes this rule.
            var qtdeDeInsumosSemQuantidade = Insumos.Where(i => i.QuantidadeTotal == 0).Count();

            if (qtdeDeInsumosSemQuantidade > 0)
                builder.AppendLine("Há insumos sem informação de quantidade!");

            // A lifted comparison with a null value yields false, so a null humidity never
            // triggers this message or the one below.
            if (UmidadeRelativa < 0 && UmidadeRelativa != null)
                builder.AppendLine("Umidade relativa abaixo do limite de 0%");

            // The limits are inclusive: both 0 and 100 pass, while 100.1 is reported.
            if (UmidadeRelativa > 100 && UmidadeRelativa != null)
                builder.AppendLine("Umidade relativa acima do limite de 100%");

            // Temperatures from -10 through 60 inclusive pass. Values of -10.5 or 60.5 are
            // reported.
            if (Temperatura < -10 && Temperatura != null)
                builder.AppendLine("Temperatura abaixo do limite de -10º Celsius!");

            if (Temperatura > 60 && Temperatura != null)
                builder.AppendLine("Temperatura acima do limite de 60º Celsius!");

            // Wind speeds from 0 through 100 inclusive pass. Null is skipped, as with the other
            // readings.
            if (VelocidadeDoVento < 0 && VelocidadeDoVento != null)
                builder.AppendLine("Velocidade do vento abaixo do limite de 0 Km/h!");

            if (VelocidadeDoVento > 100 && VelocidadeDoVento != null)
                builder.AppendLine("Velocidade do vento acima do limite de 100 Km/h!");

            // Each row is checked against the order's own fields, and one row can add up to five
            // lines to the message.
            foreach (var lavoura in Lavouras)
            {
                // The message shows AnoFormatado, not the id. When AnoFormatado is null,
                // string.Format inserts an empty string, and the line is still added.
                if (lavoura.IdAnoAgricola != IdAnoAgricola)
                    builder.AppendLine(string.Format("A lavoura {0} não pertence ao ano {1}!", lavoura.CodigoDoTalhao, AnoFormatado));
                if (lavoura.Safra != Safra)
                    builder.AppendLine(string.Format("A lavoura {0} não pertence à safra {1}!", lavoura.CodigoDoTalhao, Safra));
                // The check compares ids, while the message uses NomeDaCultura, so the text
                // depends on that name being filled in.
                if (lavoura.IdCultura != IdCultura)
                    builder.AppendLine(string.Format("A lavoura {0} não pertence à cultura de {1}!", lavoura.CodigoDoTalhao, NomeDaCultura));
                if (lavoura.IdFazenda != IdFazenda)
                    builder.AppendLine(string.Format("A lavoura {0} não pertence à fazenda {1}!", lavoura.CodigoDoTalhao, NomeDaFazenda));
                // Checks Area, not AreaDaLavoura. A row with an AreaDaLavoura but an Area of zero
                // is still reported.
                if (lavoura.Area == 0)
                    builder.AppendLine(string.Format("Área de aplicação da lavoura {0} não informada!", lavoura.CodigoDoTalhao));
            }

            // The plain Exception carries all collected lines, each ending with a line break, as a
            // single message. Callers can only tell validation failures apart from other errors by
            // where they catch them.
            if (builder.Length > 0)
                throw new Exception(builder.ToString());
        }

        /// <summary>
        /// A field row of the order. Its wire contract has its own name and restarts the letter
        /// names at A, independent of the outer class.
        /// </summary>
        [DataContract(Name = "DC113")]
        public class Lavoura : BusinessObjectBase
        {
            private int _id;
            [DataMember(Name = "A")]
            public int Id
            {
                get { return _id; }
                set
                {
                    if (_id != value)
                    {
                        _id = value;
                        OnPropertyChanged("Id");
                    }
                }
            }

            /// <summary>
            /// Like the outer TimeStamp, this setter notifies on every assignment without
            /// comparing, and a null value is omitted from the payload.
            /// </summary>
            private byte[] _timeStamp;
            [DataMember(Name = "B", EmitDefaultValue = false)]
            public byte[] TimeStamp
            {
                get { return _timeStamp; }
                set
                {
                    _timeStamp = value;
                    OnPropertyChanged("TimeStamp");
                }
            }

            private int _idOrdemDeServico;
            /// <summary>
            /// Refers back to the owning order's Id. Nothing here sets it from the order, so
            /// whoever builds the row must assign it.
            /// </summary>
            [DataMember(Name = "C")]
            public int IdOrdemDeServico
            {
                get { return _idOrdemDeServico; }
                set
                {
                    if (_idOrdemDeServico != value)
                    {
                        _idOrdemDeServico = value;
                        OnPropertyChanged("IdOrdemDeServico");
                    }
                }
            }

            private int _sequencia;
            /// <summary>
            /// An ordering number for the row within the order. This class neither assigns it nor
            /// checks it for uniqueness.
            /// </summary>
            [DataMember(Name = "D")]
            public int Sequencia
            {
                get { return _sequencia; }
                set
                {
                    if (_sequencia != value)
                    {
                        _sequencia = value;
                        OnPropertyChanged("Sequencia");
                    }
                }
            }

            private int _idLavoura;
            [DataMember(Name = "E")]
            public int IdLavoura
            {
                get { return _idLavoura; }
                set
                {
                    if (_idLavoura != value)
                    {
                        _idLavoura = value;
                        OnPropertyChanged("IdLavoura");
                    }
                }
            }

            private int _idEmpresa;
            /// <summary>
            /// Valida counts distinct values of this field across all rows and rejects an order
            /// whose rows span more than one company.
            /// </summary>
            [DataMember(Name = "F")]
            public int IdEmpresa
            {
                get { return _idEmpresa; }
                set
                {
                    if (_idEmpresa != value)
                    {
                        _idEmpresa = value;
                        OnPropertyChanged("IdEmpresa");
                    }
                }
            }

            private int _idAnoAgricola;
            /// <summary>
            /// This field, Safra, IdCultura and IdFazenda below are each compared with the matching
            /// field on the order, and any mismatch is reported by Valida.
            /// </summary>
            [DataMember(Name = "G")]
            public int IdAnoAgricola
            {
                get { return _idAnoAgricola; }
                set
                {
                    if (_idAnoAgricola != value)
                    {
                        _idAnoAgricola = value;
                        OnPropertyChanged("IdAnoAgricola");
                    }
                }
            }

            private string _safra;
            [DataMember(Name = "H")]
            public string Safra
            {
                get { return _safra; }
                set
                {
                    if (_safra != value)
                    {
                        _safra = value;
                        OnPropertyChanged("Safra");
                    }
                }
            }

            private int _idCultura;
            [DataMember(Name = "I")]
            public int IdCultura
            {
                get { return _idCultura; }
                set
                {
                    if (_idCultura != value)
                    {
                        _idCultura = value;
                        OnPropertyChanged("IdCultura");
                    }
                }
            }

            private int _idFazenda;
            [DataMember(Name = "J")]
            public int IdFazenda
            {
                get { return _idFazenda; }
                set
                {
                    if (_idFazenda != value)
                    {
                        _idFazenda = value;
                        OnPropertyChanged("IdFazenda");
                    }
                }
            }

            private decimal _area;
            /// <summary>
            /// The area Valida requires to be non-zero for each row. It is kept separate from
            /// AreaDaLavoura below.
            /// </summary>
            [DataMember(Name = "K")]
            public decimal Area
            {
                get { return _area; }
                set
                {
                    if (_area != value)
                    {
                        _area = value;
                        OnPropertyChanged("Area");
                    }
                }
            }

            private decimal _areaDaLavoura;
            /// <summary>
            /// Stored alongside Area. Nothing in this class compares the two or limits Area to this
            /// value.
            /// </summary>
            [DataMember(Name = "L")]
            public decimal AreaDaLavoura
            {
                get { return _areaDaLavoura; }
                set
                {
                    if (_areaDaLavoura != value)
                    {
                        _areaDaLavoura = value;
                        OnPropertyChanged("AreaDaLavoura");
                    }
                }
            }

            private int _idCentroDeCusto;
            [DataMember(Name = "M")]
            public int IdCentroDeCusto
            {
                get { return _idCentroDeCusto; }
                set
                {
                    if (_idCentroDeCusto != value)
                    {
                        _idCentroDeCusto = value;
                        OnPropertyChanged("IdCentroDeCusto");
                    }
                }
            }

            private int? _idUnidadeDeNegocio;
            /// <summary>
            /// Optional and omitted from the payload when null. The other members of this row are
            /// always emitted, even when null or zero.
            /// </summary>
            [DataMember(Name = "N", EmitDefaultValue = false)]
            public int? IdUnidadeDeNegocio
            {
                get { return _idUnidadeDeNegocio; }
                set
                {
                    if (_idUnidadeDeNegocio != value)
                    {
                        _idUnidadeDeNegocio = value;
                        OnPropertyChanged("IdUnidadeDeNegocio");
                    }
                }
            }

            private string _nomeDaCultura;
            [DataMember(Name = "O")]
            public string NomeDaCultura
            {
                get { return _nomeDaCultura; }
                set
                {
                    if (_nomeDaCultura != value)
                    {
                        _nomeDaCultura = value;
                        OnPropertyChanged("NomeDaCultura");
                    }
                }
            }

            private string _nomeDaVariedade;
            [DataMember(Name = "P")]
            public string NomeDaVariedade
            {
                get { return _nomeDaVariedade; }
                set
                {
                    if (_nomeDaVariedade != value)
                    {
                        _nomeDaVariedade = value;
                        OnPropertyChanged("NomeDaVariedade");
                    }
                }
            }

            private string _codigoDoTalhao;
            /// <summary>
            /// The code that CodigosDosTalhoes joins and that names the row in every per-row
            /// message from Valida.
            /// </summary>
            [DataMember(Name = "Q")]
            public string CodigoDoTalhao
            {
                get { return _codigoDoTalhao; }
                set
                {
                    if (_codigoDoTalhao != value)
                    {
                        _codigoDoTalhao = value;
                        OnPropertyChanged("CodigoDoTalhao");
                    }
                }
            }

            private string _nomeDoTalhao;
            [DataMember(Name = "R")]
            public string NomeDoTalhao
            {
                get { return _nomeDoTalhao; }
                set
                {
                    if (_nomeDoTalhao != value)
                    {
                        _nomeDoTalhao = value;
                        OnPropertyChanged("NomeDoTalhao");
                    }
                }
            }
        }

        /// <summary>
        /// An input row of the order, with its own wire contract name and letter sequence.
        /// </summary>
        [DataContract(Name = "DC114")]
        public class Insumo : BusinessObjectBase
        {
            private int _id;
            [DataMember(Name = "A")]
            public int Id
            {
                get { return _id; }
                set
                {
                    if (_id != value)
                    {
                        _id = value;
                        OnPropertyChanged("Id");
                    }
                }
            }

            private byte[] _timeStamp;
            [DataMember(Name = "B", EmitDefaultValue = false)]
            public byte[] TimeStamp
            {
                get { return _timeStamp; }
                set
                {
                    _timeStamp = value;
                    OnPropertyChanged("TimeStamp");
                }
            }

            private int _idOrdemDeServico;
            [DataMember(Name = "C")]
            public int IdOrdemDeServico
            {
                get { return _idOrdemDeServico; }
                set
                {
                    if (_idOrdemDeServico != value)
                    {
                        _idOrdemDeServico = value;
                        OnPropertyChanged("IdOrdemDeServico");
                    }
                }
            }

            private int _idItemDeEstoque;
            /// <summary>
            /// Links the row to an item. The name and unit fields below are set separately and are
            /// not looked up from this id here.
            /// </summary>
            [DataMember(Name = "D")]
            public int IdItemDeEstoque
            {
                get { return _idItemDeEstoque; }
                set
                {
                    if (_idItemDeEstoque != value)
                    {
                        _idItemDeEstoque = value;
                        OnPropertyChanged("IdItemDeEstoque");
                    }
                }
            }

            private decimal _dose;
            /// <summary>
            /// Dose, QuantidadeTotal and DosePorTanque are stored independently. This class never
            /// derives one from another or from the field areas.
            /// </summary>
            [DataMember(Name = "E")]
            public decimal Dose
            {
                get { return _dose; }
                set
                {
                    if (_dose != value)
                    {
                        _dose = value;
                        OnPropertyChanged("Dose");
                    }
                }
            }

            private decimal _quantidadeTotal;
            /// <summary>
            /// Valida rejects the whole order when any input row has this exactly at zero.
            /// </summary>
            [DataMember(Name = "F")]
            public decimal QuantidadeTotal
            {
                get { return _quantidadeTotal; }
                set
                {
                    if (_quantidadeTotal != value)
                    {
                        _quantidadeTotal = value;
                        OnPropertyChanged("QuantidadeTotal");
                    }
                }
            }

            private string _nomeDoItem;
            [DataMember(Name = "G", EmitDefaultValue = false)]
            public string NomeDoItem
            {
                get { return _nomeDoItem; }
                set
                {
                    if (_nomeDoItem != value)
                    {
                        _nomeDoItem = value;
                        OnPropertyChanged("NomeDoItem");
                    }
                }
            }

            private string _nomeDaUnidade;
            [DataMember(Name = "H", EmitDefaultValue = false)]
            public string NomeDaUnidade
            {
                get { return _nomeDaUnidade; }
                set
                {
                    if (_nomeDaUnidade != value)
                    {
                        _nomeDaUnidade = value;
                        OnPropertyChanged("NomeDaUnidade");
                    }
                }
            }

            private int? _idContaDebito;
            /// <summary>
            /// The account id and its name are optional, are omitted when null, and must be kept
            /// consistent by whoever assigns them.
            /// </summary>
            [DataMember(Name = "I", EmitDefaultValue = false)]
            public int? IdContaDebito
            {
                get { return _idContaDebito; }
                set
                {
                    if (_idContaDebito != value)
                    {
                        _idContaDebito = value;
                        OnPropertyChanged("IdContaDebito");
                    }
                }
            }

            private string _nomeDaContaDebito;
            [DataMember(Name = "J", EmitDefaultValue = false)]
            public string NomeDaContaDebito
            {
                get { return _nomeDaContaDebito; }
                set
                {
                    if (_nomeDaContaDebito != value)
                    {
                        _nomeDaContaDebito = value;
                        OnPropertyChanged("NomeDaContaDebito");
                    }
                }
            }

            private decimal _dosePorTanque;
            /// <summary>
            /// Unlike the name fields above, this is always emitted, even when zero.
            /// </summary>
            [DataMember(Name = "K")]
            public decimal DosePorTanque
            {
                get { return _dosePorTanque; }
                set
                {
                    if (_dosePorTanque != value)
                    {
                        _dosePorTanque = value;
                        OnPropertyChanged("DosePorTanque");
                    }
                }
            }
        }
    }
}

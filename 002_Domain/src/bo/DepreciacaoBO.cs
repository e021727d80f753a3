/*
 * Holds one asset's depreciation record: ids of the item, company, category, accounts and cost
 * center, its acquisition and refurbishment dates and values, and the figures derived from them.
 * Each stored property writes its backing field only when the new value differs, then calls
 * OnPropertyChanged. Setters whose values feed a calculated property also pass that calculated
 * property's name, so listeners on derived values are told too. The calculated region is a chain:
 * DataDaAquisicaoOuReforma feeds Idade, ValorResidual and Idade feed ValorDaDepreciacaoDoPeriodo,
 * and ValorAtual subtracts the accumulated depreciation. DataMember properties are serialized
 * under one-letter names with defaults omitted, while the display names and account codes are
 * excluded from serialization.
 */
using System;
using System.Runtime.Serialization;
using RENRAVO.Infra;
using System.Data.Linq.Mapping;

namespace Domain.bo
{
    /// <summary>
    /// The contract is serialized under a short name with an empty namespace, so renaming it or any
    /// member's one-letter Name changes the serialized form.
    /// </summary>
    [DataContract(
        Name = "DC147",
        Namespace = ""
    )]
    public class DepreciacaoBO : BusinessObjectBase
    {
        private int _IdItem;
        /// <summary>
        /// EmitDefaultValue = false omits the member when it holds its type default, so an IdItem
        /// of 0 is not written and reads back as 0.
        /// </summary>
        [DataMember(
            Name = "A",
            EmitDefaultValue = false
        )]
        public int IdItem
        {
            get
            {
                return _IdItem;
            }
            set
            {
                // The equality guard keeps an assignment of the same value from raising a
                // notification; every stored property in this class follows this pattern.
                if (_IdItem != value)
                {
                    _IdItem = value;
                    OnPropertyChanged("IdItem");
                }
            }
        }

        private int _IdEmpresa;
        [DataMember(
            Name = "B",
            EmitDefaultValue = false
        )]
        public int IdEmpresa
        {
            get
            {
                return _IdEmpresa;
            }
            set
            {
                if (_IdEmpresa != value)
                {
                    _IdEmpresa = value;
                    OnPropertyChanged("IdEmpresa");
                }
            }
        }

        private int _IdCategoria;
        [DataMember(
            Name = "C",
            EmitDefaultValue = false
        )]
        public int IdCategoria
        {
            get
            {
                return _IdCategoria;
            }
            set
            {
                if (_IdCategoria != value)
                {
                    _IdCategoria = value;
                    OnPropertyChanged("IdCategoria");
                }
            }
        }

        /// <summary>
        /// Nullable ids let the business unit stay unset, and a null is not written at all because
        /// defaults are not emitted.
        /// </summary>
        private int? _IdUnidadeDeNegocio;
        [DataMember(
            Name = "D",
            EmitDefaultValue = false
        )]
        public int? IdUnidadeDeNegocio
        {
            get
            {
                return _IdUnidadeDeNegocio;
            }
            set
            {
                if (_IdUnidadeDeNegocio != value)
                {
                    _IdUnidadeDeNegocio = value;
                    OnPropertyChanged("IdUnidadeDeNegocio");
                }
            }
        }

        private int _IdContaContabilImobilizado;
        [DataMember(
            Name = "E",
            EmitDefaultValue = false
        )]
        public int IdContaContabilImobilizado
        {
            get
            {
                return _IdContaContabilImobilizado;
            }
            set
            {
                if (_IdContaContabilImobilizado != value)
                {
                    _IdContaContabilImobilizado = value;
                    OnPropertyChanged("IdContaContabilImobilizado");
                }
            }
        }

        private int? _IdContaContabilDepreciacao;
        [DataMember(
            Name = "F",
            EmitDefaultValue = false
        )]
        public int? IdContaContabilDepreciacao
        {
            get
            {
                return _IdContaContabilDepreciacao;
            }
            set
            {
                if (_IdContaContabilDepreciacao != value)
                {
                    _IdContaContabilDepreciacao = value;
                    OnPropertyChanged("IdContaContabilDepreciacao");
                }
            }
        }

        private int? _IdCentroDeCustoDepreciacao;
        [DataMember(
            Name = "G",
            EmitDefaultValue = false
        )]
        public int? IdCentroDeCustoDepreciacao
        {
            get
            {
                return _IdCentroDeCustoDepreciacao;
            }
            set
            {
                if (_IdCentroDeCustoDepreciacao != value)
                {
                    _IdCentroDeCustoDepreciacao = value;
                    OnPropertyChanged("IdCentroDeCustoDepreciacao");
                }
            }
        }

        private int? _IdUnidadeDeNegocioDaDepreciacao;
        [DataMember(
            Name = "H",
            EmitDefaultValue = false
        )]
        public int? IdUnidadeDeNegocioDaDepreciacao
        {
            get
            {
                return _IdUnidadeDeNegocioDaDepreciacao;
            }
            set
            {
                if (_IdUnidadeDeNegocioDaDepreciacao != value)
                {
                    _IdUnidadeDeNegocioDaDepreciacao = value;
                    OnPropertyChanged("IdUnidadeDeNegocioDaDepreciacao");
                }
            }
        }

        /// <summary>
        /// The != on strings is ordinal and case-sensitive, so a change in letter case alone still
        /// counts as a change and notifies.
        /// </summary>
        private string _Codigo;
        [DataMember(
            Name = "I",
            EmitDefaultValue = false
        )]
        public string Codigo
        {
            get
            {
                return _Codigo;
            }
            set
            {
                if (_Codigo != value)
                {
                    _Codigo = value;
                    OnPropertyChanged("Codigo");
                }
            }
        }

        private string _CodigoDeFrota;
        [DataMember(
            Name = "J",
            EmitDefaultValue = false
        )]
        public string CodigoDeFrota
        {
            get
            {
                return _CodigoDeFrota;
            }
            set
            {
                if (_CodigoDeFrota != value)
                {
                    _CodigoDeFrota = value;
                    OnPropertyChanged("CodigoDeFrota");
                }
            }
        }

        private string _Descricao;
        [DataMember(
            Name = "K",
            EmitDefaultValue = false
        )]
        public string Descricao
        {
            get
            {
                return _Descricao;
            }
            set
            {
                if (_Descricao != value)
                {
                    _Descricao = value;
                    OnPropertyChanged("Descricao");
                }
            }
        }

        private DateTime _DataDeAquisicao;
        [DataMember(
            Name = "L",
            EmitDefaultValue = false
        )]
        public DateTime DataDeAquisicao
        {
            get
            {
                return _DataDeAquisicao;
            }
            set
            {
                // DateTime equality compares ticks only, so a value that differs from the stored
                // one only in Kind does not get past this check.
                if (_DataDeAquisicao != value)
                {
                    // SpecifyKind relabels the value as UTC without shifting its clock time, so
                    // 09:00 local stays 09:00 but is marked UTC.
                    _DataDeAquisicao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    // The acquisition date feeds DataDaAquisicaoOuReforma, which feeds Idade,
                    // which can null ValorDaDepreciacaoDoPeriodo, so all three are notified before
                    // the property itself.
                    OnPropertyChanged("DataDaAquisicaoOuReforma");
                    OnPropertyChanged("Idade");
                    OnPropertyChanged("ValorDaDepreciacaoDoPeriodo");
                    OnPropertyChanged("DataDeAquisicao");
                }
            }
        }

        private DateTime? _DataDaReforma;
        [DataMember(
            Name = "M",
            EmitDefaultValue = false
        )]
        public DateTime? DataDaReforma
        {
            get
            {
                return _DataDaReforma;
            }
            set
            {
                if (_DataDaReforma != value)
                {
                    // A null stays null and a value is relabeled as UTC; once set, this date
                    // replaces the acquisition date as the start of Idade.
                    _DataDaReforma = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : default(DateTime?);
                    OnPropertyChanged("DataDaAquisicaoOuReforma");
                    OnPropertyChanged("Idade");
                    OnPropertyChanged("ValorDaDepreciacaoDoPeriodo");
                    OnPropertyChanged("DataDaReforma");
                }
            }
        }

        private decimal _ValorDeAquisicao;
        [DataMember(
            Name = "N",
            EmitDefaultValue = false
        )]
        public decimal ValorDeAquisicao
        {
            get
            {
                return _ValorDeAquisicao;
            }
            set
            {
                if (_ValorDeAquisicao != value)
                {
                    _ValorDeAquisicao = value;
                    // The acquisition value enters ValorResidual, the depreciable amount and
                    // ValorAtual, so each is notified.
                    OnPropertyChanged("ValorResidual");
                    OnPropertyChanged("ValorDaDepreciacaoDoPeriodo");
                    OnPropertyChanged("ValorAtual");
                    OnPropertyChanged("ValorDeAquisicao");
                }
            }
        }

        private int? _VidaUtil;
        [DataMember(
            Name = "O",
            EmitDefaultValue = false
        )]
        public int? VidaUtil
        {
            get
            {
                return _VidaUtil;
            }
            set
            {
                if (_VidaUtil != value)
                {
                    _VidaUtil = value;
                    // The useful life is only the divisor and the age limit of
                    // ValorDaDepreciacaoDoPeriodo, so that is the only derived value notified.
                    OnPropertyChanged("ValorDaDepreciacaoDoPeriodo");
                    OnPropertyChanged("VidaUtil");
                }
            }
        }

        private decimal? _TaxaDeValorResidual;
        [DataMember(
            Name = "P",
            EmitDefaultValue = false
        )]
        public decimal? TaxaDeValorResidual
        {
            get
            {
                return _TaxaDeValorResidual;
            }
            set
            {
                if (_TaxaDeValorResidual != value)
                {
                    _TaxaDeValorResidual = value;
                    // The rate changes ValorResidual and, through it, the period depreciation;
                    // ValorAtual does not read it, so it is not notified.
                    OnPropertyChanged("ValorResidual");
                    OnPropertyChanged("ValorDaDepreciacaoDoPeriodo");
                    OnPropertyChanged("TaxaDeValorResidual");
                }
            }
        }

        private decimal _ValorDaDepreciacaoAcumulada;
        [DataMember(
            Name = "Q",
            EmitDefaultValue = false
        )]
        public decimal ValorDaDepreciacaoAcumulada
        {
            get
            {
                return _ValorDaDepreciacaoAcumulada;
            }
            set
            {
                if (_ValorDaDepreciacaoAcumulada != value)
                {
                    _ValorDaDepreciacaoAcumulada = value;
                    // Accumulated depreciation is read only by ValorAtual.
                    OnPropertyChanged("ValorAtual");
                    OnPropertyChanged("ValorDaDepreciacaoAcumulada");
                }
            }
        }

        private DateTime _DataDeReferencia;
        [DataMember(
            Name = "R",
            EmitDefaultValue = false
        )]
        public DateTime DataDeReferencia
        {
            get
            {
                return _DataDeReferencia;
            }
            set
            {
                if (_DataDeReferencia != value)
                {
                    // Idade is computed from this date, so Idade and the period value are notified
                    // along with it.
                    _DataDeReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("Idade");
                    OnPropertyChanged("ValorDaDepreciacaoDoPeriodo");
                    OnPropertyChanged("DataDeReferencia");
                }
            }
        }

        private DateTime? _DataDeReferenciaDaUltimaDepreciacao;
        [DataMember(
            Name = "S",
            EmitDefaultValue = false
        )]
        public DateTime? DataDeReferenciaDaUltimaDepreciacao
        {
            get
            {
                return _DataDeReferenciaDaUltimaDepreciacao;
            }
            set
            {
                if (_DataDeReferenciaDaUltimaDepreciacao != value)
                {
                    // Relabelled as UTC like the other dates; no calculated property reads this
                    // date, so only its own name is notified.
                    _DataDeReferenciaDaUltimaDepreciacao = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : default(DateTime?);
                    OnPropertyChanged("DataDeReferenciaDaUltimaDepreciacao");
                }
            }
        }

        private string _FrequenciaDeDepreciacao;
        [DataMember(
            Name = "T",
            EmitDefaultValue = false
        )]
        public string FrequenciaDeDepreciacao
        {
            get
            {
                return _FrequenciaDeDepreciacao;
            }
            set
            {
                if (_FrequenciaDeDepreciacao != value)
                {
                    _FrequenciaDeDepreciacao = value;
                    // The frequency decides whether Idade counts months or years, which also
                    // decides whether the period value passes its age limit.
                    OnPropertyChanged("Idade");
                    OnPropertyChanged("ValorDaDepreciacaoDoPeriodo");
                    OnPropertyChanged("FrequenciaDeDepreciacao");
                }
            }
        }

        private string _NomeDaEmpresa;
        /// <summary>
        /// IgnoreDataMember keeps this display value out of the serialized form, so after
        /// deserialization it is null until set again; the same holds for every IgnoreDataMember
        /// property below.
        /// </summary>
        [IgnoreDataMember]
        public string NomeDaEmpresa
        {
            get
            {
                return _NomeDaEmpresa;
            }
            set
            {
                if (_NomeDaEmpresa != value)
                {
                    _NomeDaEmpresa = value;
                    OnPropertyChanged("NomeDaEmpresa");
                }
            }
        }

        private string _NomeDaCategoria;
        [IgnoreDataMember]
        public string NomeDaCategoria
        {
            get
            {
                return _NomeDaCategoria;
            }
            set
            {
                if (_NomeDaCategoria != value)
                {
                    _NomeDaCategoria = value;
                    OnPropertyChanged("NomeDaCategoria");
                }
            }
        }

        private string _NomeDaUnidadeDeNegocio;
        [IgnoreDataMember]
        public string NomeDaUnidadeDeNegocio
        {
            get
            {
                return _NomeDaUnidadeDeNegocio;
            }
            set
            {
                if (_NomeDaUnidadeDeNegocio != value)
                {
                    _NomeDaUnidadeDeNegocio = value;
                    OnPropertyChanged("NomeDaUnidadeDeNegocio");
                }
            }
        }

        private int _CodigoReduzidoDaContaContabilImobilizado;
        [IgnoreDataMember]
        public int CodigoReduzidoDaContaContabilImobilizado
        {
            get
            {
                return _CodigoReduzidoDaContaContabilImobilizado;
            }
            set
            {
                if (_CodigoReduzidoDaContaContabilImobilizado != value)
                {
                    _CodigoReduzidoDaContaContabilImobilizado = value;
                    OnPropertyChanged("CodigoReduzidoDaContaContabilImobilizado");
                }
            }
        }

        private string _ClassificacaoDaContaContabilImobilizado;
        [IgnoreDataMember]
        public string ClassificacaoDaContaContabilImobilizado
        {
            get
            {
                return _ClassificacaoDaContaContabilImobilizado;
            }
            set
            {
                if (_ClassificacaoDaContaContabilImobilizado != value)
                {
                    _ClassificacaoDaContaContabilImobilizado = value;
                    OnPropertyChanged("ClassificacaoDaContaContabilImobilizado");
                }
            }
        }

        private string _NomeDaContaContabilImobilizado;
        [IgnoreDataMember]
        public string NomeDaContaContabilImobilizado
        {
            get
            {
                return _NomeDaContaContabilImobilizado;
            }
            set
            {
                if (_NomeDaContaContabilImobilizado != value)
                {
                    _NomeDaContaContabilImobilizado = value;
                    OnPropertyChanged("NomeDaContaContabilImobilizado");
                }
            }
        }

        private int? _CodigoReduzidoDaContaContabilDepreciacao;
        [IgnoreDataMember]
        public int? CodigoReduzidoDaContaContabilDepreciacao
        {
            get
            {
                return _CodigoReduzidoDaContaContabilDepreciacao;
            }
            set
            {
                if (_CodigoReduzidoDaContaContabilDepreciacao != value)
                {
                    _CodigoReduzidoDaContaContabilDepreciacao = value;
                    OnPropertyChanged("CodigoReduzidoDaContaContabilDepreciacao");
                }
            }
        }

        private string _ClassificacaoDaContaContabilDepreciacao;
        [IgnoreDataMember]
        public string ClassificacaoDaContaContabilDepreciacao
        {
            get
            {
                return _ClassificacaoDaContaContabilDepreciacao;
            }
            set
            {
                if (_ClassificacaoDaContaContabilDepreciacao != value)
                {
                    _ClassificacaoDaContaContabilDepreciacao = value;
                    OnPropertyChanged("ClassificacaoDaContaContabilDepreciacao");
                }
            }
        }

        private string _NomeDaContaContabilDepreciacao;
        [IgnoreDataMember]
        public string NomeDaContaContabilDepreciacao
        {
            get
            {
                return _NomeDaContaContabilDepreciacao;
            }
            set
            {
                if (_NomeDaContaContabilDepreciacao != value)
                {
                    _NomeDaContaContabilDepreciacao = value;
                    OnPropertyChanged("NomeDaContaContabilDepreciacao");
                }
            }
        }

        private string _NomeDoCentroDeCustoDepreciacao;
        [IgnoreDataMember]
        public string NomeDoCentroDeCustoDepreciacao
        {
            get
            {
                return _NomeDoCentroDeCustoDepreciacao;
            }
            set
            {
                if (_NomeDoCentroDeCustoDepreciacao != value)
                {
                    _NomeDoCentroDeCustoDepreciacao = value;
                    OnPropertyChanged("NomeDoCentroDeCustoDepreciacao");
                }
            }
        }


        #region CALCULATED_FIELDS ------------------------------------------------------------------------

        public DateTime DataDaAquisicaoOuReforma
        {
            get
            {
                // A refurbishment date, when present, takes precedence over the acquisition date
                // as the start of the asset's age.
                return (DataDaReforma != null) ? DataDaReforma.Value : DataDeAquisicao;
            }
        }
        public int Idade
        {
            get
            {
                // The reference date is moved to the first of its month, so its day never affects
                // the result.
                DateTime data = new DateTime(_DataDeReferencia.Year, _DataDeReferencia.Month, 1);
                DateTime data1;
                // Counting starts at the first of the month after acquisition or refurbishment: a
                // start on the 10th of January becomes the 1st of February.
                data1 = new DateTime(DataDaAquisicaoOuReforma.AddMonths(1).Year, DataDaAquisicaoOuReforma.AddMonths(1).Month, 1);
                // Worked example: a reference in March of year Y+1 against a start month of
                // February of year Y gives (1 * 12) + (3 - 2) = 13; a reference earlier than the
                // start month gives a negative age.
                int idadeEmMeses = ((data.Year - data1.Year) * 12) + (data.Month - data1.Month);
                // This is only the difference of calendar years: the example above gives 1, and an
                // acquisition in November of Y with a reference in January of Y+1 also gives 1
                // while the month count is 1.
                int idadeEmAnos = data.Year - data1.Year;
                // Only the exact, case-sensitive text "Mensal" selects months; null or any other
                // value returns the year count.
                return (FrequenciaDeDepreciacao == "Mensal") ? idadeEmMeses : idadeEmAnos;
            }
        }
        public decimal? ValorResidual
        {
            get
            {
                if (TaxaDeValorResidual != null)
                {
                    // The rate is a percentage: 10000 at a rate of 10 gives 10000 * 0.10 =
                    // 1000.00, rounded to two places by decimal.Round, which rounds midpoints to
                    // the even digit.
                    return decimal.Round((ValorDeAquisicao * (TaxaDeValorResidual.Value / 100)), 2);
                }
                else
                {
                    // Without a rate there is no residual value, which also makes
                    // ValorDaDepreciacaoDoPeriodo null.
                    return null;
                }
            }
        }
        public decimal? ValorDaDepreciacaoDoPeriodo
        {
            get
            {
                // Null when the life is missing or zero, which also keeps the division below from
                // dividing by zero, when there is no residual value, or once Idade exceeds
                // VidaUtil; Idade equal to VidaUtil still yields a value, and Idade is evaluated
                // only if the earlier checks pass.
                if (VidaUtil == null || VidaUtil.Value == 0 || ValorResidual == null || Idade > VidaUtil.Value)
                {
                    return null;
                }
                decimal? valorDepreciavel = ValorDeAquisicao - ValorResidual;
                // Straight-line amount: with 10000 acquired, 1000 residual and a life of 60,
                // (10000 - 1000) / 60 = 150.00 per period; the divisor is the same whether Idade
                // counts months or years.
                decimal? depreciacaoParaIdadeDefinida = (valorDepreciavel / VidaUtil);
                return decimal.Round(depreciacaoParaIdadeDefinida.Value, 2);
            }
        }
        public decimal ValorAtual
        {
            get
            {
                // Book value, e.g. 10000 - 2500 = 7500; it is not rounded and is not limited by
                // ValorResidual or zero, so a larger accumulated value makes it go below them.
                return ValorDeAquisicao - ValorDaDepreciacaoAcumulada;
            }
        }

        #endregion


    }

}

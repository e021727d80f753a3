/*
 * Represents one accounting entry line as a LINQ to SQL mapped row. It holds a set of persisted
 * columns plus a second group of display fields that carry no mapping attributes. Setters skip an
 * assignment equal to the current value; otherwise they store it and call the inherited
 * OnPropertyChanged with the property name, and the version column setter is the only one without
 * that equality check. DataReferencia is relabelled as UTC on the way in. TextoVinculo is computed
 * from TipoDeVinculo and IdVinculo, and the setters of those two also announce TextoVinculo. Clone
 * builds a new instance by running a list of property setters.
 */
using System;
using System.Data.Linq.Mapping;
using RENRAVO.Infra;

namespace Domain.entity
{
    /// <summary>
    /// With no Name given, LINQ to SQL maps the class to a table named after the class, and only
    /// properties carrying Column are read from or written to it.
    /// </summary>
    [Table]
    public class PartidaContabil : BasicEntity
    {
        /// <summary>
        /// Backing field for DataReferencia; once set through the property it carries
        /// DateTimeKind.Utc, but a never-set instance holds DateTime.MinValue with Unspecified
        /// kind.
        /// </summary>
        private DateTime dataReferencia;
        private int _id;
        /// <summary>
        /// Row version bytes for the IsVersion column; the array reference is stored as given, not
        /// duplicated.
        /// </summary>
        private byte[] _timeStamp;
        private int _IdLancamento;
        private int _IdContaContabil;
        /// <summary>
        /// Nullable keys, so null is a legal value and maps to a database NULL; the setters compare
        /// with lifted ==, so assigning null over null counts as unchanged.
        /// </summary>
        private int? _IdCentroDeCusto;
        private int? _IdUnidadeDeNegocio;
        private decimal _Valor;
        private string _Natureza;
        private int _IdClienteFornecedor;
        private decimal _Quantidade;
        private int _IdEmpresa;
        private bool _IsPrevisao;
        private string _TipoDeVinculo;
        private int? _IdVinculo;
        private string _Historico;
        private bool _IsSummary;
        /// <summary>
        /// From here to the end of the field list, the fields back properties without Column
        /// attributes, so they are never loaded or saved with the row and stay at their defaults
        /// until assigned.
        /// </summary>
        private int _CodigoReduzidoDaContaContabil;
        private string _ClassificacaoDaContaContabil;
        private string _ClassificacaoDaContaContabilDeDestino;
        private string _NomeDaContaContabil;
        private string _CaptionDaContaContabil;
        private string _CodigoENomeDaContaContabil;
        private string _NomeDoCentroDeCustos;
        private string _CodigoENomeDoCentroDeCustos;
        private string _NomeDaUnidadeDeNegocio;
        private string _CodigoENomeDaUnidadeDeNegocio;
        private decimal? _ValorDebito;
        private decimal? _ValorCredito;
        private bool _ExigeCentroDeCustos;
        private bool _ExigeUnidadeDeNegocios;
        private string _CodigoENomeDoCentroDeResponsabilidade;

        /// <summary>
        /// Overrides the base key; IsDbGenerated means LINQ to SQL takes the value from the
        /// database on insert, so a new instance holds 0 until then.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id { get { return _id; } set { if (_id != value) { _id = value; OnPropertyChanged("Id"); } } }

        /// <summary>
        /// Marked IsVersion, so LINQ to SQL uses it in update and delete checks for optimistic
        /// concurrency and refreshes it after writes. Unlike the other setters this one has no
        /// equality check, so every assignment, even of the same array, calls OnPropertyChanged.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp { get { return _timeStamp; } set { _timeStamp = value; OnPropertyChanged("TimeStamp"); } }

        /// <summary>
        /// Mapped column; this getter and setter shape is repeated by the properties below, with
        /// DataReferencia, TipoDeVinculo, IdVinculo and TextoVinculo differing as noted on each.
        /// </summary>
        [Column(IsPrimaryKey = false, IsDbGenerated = false)]
        public int IdLancamento
        {
            get { return _IdLancamento; }
            set
            {
                // Returning early on an equal value means assigning the same key twice, say 5 and
                // then 5 again, raises only one notification.
                if (_IdLancamento == value)
                    return;

                _IdLancamento = value;
                OnPropertyChanged("IdLancamento");
            }
        }

        [Column(IsPrimaryKey = false, IsDbGenerated = false)]
        public int IdContaContabil
        {
            get { return _IdContaContabil; }
            set
            {
                if (_IdContaContabil == value)
                    return;

                _IdContaContabil = value;
                OnPropertyChanged("IdContaContabil");
            }
        }

        [Column(IsPrimaryKey = false, IsDbGenerated = false)]
        public int? IdCentroDeCusto
        {
            get { return _IdCentroDeCusto; }
            set
            {
                if (_IdCentroDeCusto == value)
                    return;

                _IdCentroDeCusto = value;
                OnPropertyChanged("IdCentroDeCusto");
            }
        }

        [Column(IsPrimaryKey = false, IsDbGenerated = false)]
        public int? IdUnidadeDeNegocio
        {
            get { return _IdUnidadeDeNegocio; }
            set
            {
                if (_IdUnidadeDeNegocio == value)
                    return;

                _IdUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        [Column(IsPrimaryKey = false, IsDbGenerated = false)]
        public decimal Valor
        {
            get { return _Valor; }
            set
            {
                if (_Valor == value)
                    return;

                _Valor = value;
                OnPropertyChanged("Valor");
            }
        }

        /// <summary>
        /// Strings compare with ==, which is a value comparison for string, so assigning an equal
        /// but distinct string instance raises no notification.
        /// </summary>
        [Column(IsPrimaryKey = false, IsDbGenerated = false)]
        public string Natureza
        {
            get { return _Natureza; }
            set
            {
                if (_Natureza == value)
                    return;

                _Natureza = value;
                OnPropertyChanged("Natureza");
            }
        }

        [Column(IsPrimaryKey = false, IsDbGenerated = false)]
        public int IdClienteFornecedor
        {
            get { return _IdClienteFornecedor; }
            set
            {
                if (_IdClienteFornecedor == value)
                    return;

                _IdClienteFornecedor = value;
                OnPropertyChanged("IdClienteFornecedor");
            }
        }

        [Column(IsPrimaryKey = false, IsDbGenerated = false)]
        public decimal Quantidade
        {
            get { return _Quantidade; }
            set
            {
                if (_Quantidade == value)
                    return;

                _Quantidade = value;
                OnPropertyChanged("Quantidade");
            }
        }

        [Column(IsPrimaryKey = false, IsDbGenerated = false)]
        public int IdEmpresa
        {
            get { return _IdEmpresa; }
            set
            {
                if (_IdEmpresa == value)
                    return;

                _IdEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        [Column(IsPrimaryKey = false, IsDbGenerated = false)]
        public DateTime DataReferencia
        {
            get { return dataReferencia; }
            set
            {
                // DateTime == looks only at ticks and ignores Kind, so a value with the same ticks
                // but another Kind returns here and the stored Kind stays as it was, Unspecified
                // on a never-set instance.
                if (dataReferencia == value)
                    return;

                // SpecifyKind only relabels the value and does not convert it, so a local 10:00
                // assigned here is stored as 10:00 UTC, not shifted by any time-zone offset.
                dataReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataReferencia");
            }
        }

        /// <summary>
        /// DbType declares the underlying column as smallint rather than bit for this bool
        /// property.
        /// </summary>
        [Column(IsPrimaryKey = false, IsDbGenerated = false, DbType = "smallint")]
        public bool IsPrevisao
        {
            get { return _IsPrevisao; }
            set
            {
                if (_IsPrevisao == value)
                    return;

                _IsPrevisao = value;
                OnPropertyChanged("IsPrevisao");
            }
        }

        /// <summary>
        /// Together with IdVinculo this value drives the computed TextoVinculo.
        /// </summary>
        [Column(IsPrimaryKey = false, IsDbGenerated = false)]
        public string TipoDeVinculo
        {
            get { return _TipoDeVinculo; }
            set
            {
                if (_TipoDeVinculo == value)
                    return;

                _TipoDeVinculo = value;
                // TextoVinculo has no setter or backing field, so announcing it here is what tells
                // listeners to re-read it when the link type changes; it goes out before this
                // property's own name.
                OnPropertyChanged("TextoVinculo");
                OnPropertyChanged("TipoDeVinculo");
            }
        }

        /// <summary>
        /// Nullable link id; while it is null TextoVinculo is empty whatever TipoDeVinculo holds.
        /// </summary>
        [Column(IsPrimaryKey = false, IsDbGenerated = false)]
        public int? IdVinculo
        {
            get { return _IdVinculo; }
            set
            {
                if (_IdVinculo == value)
                    return;

                _IdVinculo = value;
                // Same pairing as in the TipoDeVinculo setter: the derived text depends on this
                // id, so its notification goes out alongside the id's own.
                OnPropertyChanged("TextoVinculo");
                OnPropertyChanged("IdVinculo");
            }
        }

        [Column(IsPrimaryKey = false, IsDbGenerated = false)]
        public string Historico
        {
            get { return _Historico; }
            set
            {
                if (_Historico == value)
                    return;

                _Historico = value;
                OnPropertyChanged("Historico");
            }
        }

        /// <summary>
        /// First of the unmapped properties: none from here onward carry Column, so their values
        /// exist only in memory on this instance.
        /// </summary>
        public bool IsSummary
        {
            get { return _IsSummary; }
            set
            {
                if (_IsSummary == value)
                    return;

                _IsSummary = value;
                OnPropertyChanged("IsSummary");
            }
        }

        public int CodigoReduzidoDaContaContabil
        {
            get { return _CodigoReduzidoDaContaContabil; }
            set
            {
                if (_CodigoReduzidoDaContaContabil == value)
                    return;

                _CodigoReduzidoDaContaContabil = value;
                OnPropertyChanged("CodigoReduzidoDaContaContabil");
            }
        }

        public string ClassificacaoDaContaContabil
        {
            get { return _ClassificacaoDaContaContabil; }
            set
            {
                if (_ClassificacaoDaContaContabil == value)
                    return;

                _ClassificacaoDaContaContabil = value;
                OnPropertyChanged("ClassificacaoDaContaContabil");
            }
        }

        public string ClassificacaoDaContaContabilDeDestino
        {
            get { return _ClassificacaoDaContaContabilDeDestino; }
            set
            {
                if (_ClassificacaoDaContaContabilDeDestino == value)
                    return;

                _ClassificacaoDaContaContabilDeDestino = value;
                OnPropertyChanged("ClassificacaoDaContaContabilDeDestino");
            }
        }

        public string NomeDaContaContabil
        {
            get { return _NomeDaContaContabil; }
            set
            {
                if (_NomeDaContaContabil == value)
                    return;

                _NomeDaContaContabil = value;
                OnPropertyChanged("NomeDaContaContabil");
            }
        }

        public string CaptionDaContaContabil
        {
            get { return _CaptionDaContaContabil; }
            set
            {
                if (_CaptionDaContaContabil == value)
                    return;

                _CaptionDaContaContabil = value;
                OnPropertyChanged("CaptionDaContaContabil");
            }
        }

        public string CodigoENomeDaContaContabil
        {
            get { return _CodigoENomeDaContaContabil; }
            set
            {
                if (_CodigoENomeDaContaContabil == value)
                    return;

                _CodigoENomeDaContaContabil = value;
                OnPropertyChanged("CodigoENomeDaContaContabil");
            }
        }

        public string NomeDoCentroDeCustos
        {
            get { return _NomeDoCentroDeCustos; }
            set
            {
                if (_NomeDoCentroDeCustos == value)
                    return;

                _NomeDoCentroDeCustos = value;
                OnPropertyChanged("NomeDoCentroDeCustos");
            }
        }

        public string CodigoENomeDoCentroDeCustos
        {
            get { return _CodigoENomeDoCentroDeCustos; }
            set
            {
                if (_CodigoENomeDoCentroDeCustos == value)
                    return;

                _CodigoENomeDoCentroDeCustos = value;
                OnPropertyChanged("CodigoENomeDoCentroDeCustos");
            }
        }

        public string NomeDaUnidadeDeNegocio
        {
            get { return _NomeDaUnidadeDeNegocio; }
            set
            {
                if (_NomeDaUnidadeDeNegocio == value)
                    return;

                _NomeDaUnidadeDeNegocio = value;
                OnPropertyChanged("NomeDaUnidadeDeNegocio");
            }
        }

        public string CodigoENomeDaUnidadeDeNegocio
        {
            get { return _CodigoENomeDaUnidadeDeNegocio; }
            set
            {
                if (_CodigoENomeDaUnidadeDeNegocio == value)
                    return;

                _CodigoENomeDaUnidadeDeNegocio = value;
                OnPropertyChanged("CodigoENomeDaUnidadeDeNegocio");
            }
        }

        /// <summary>
        /// Nullable amounts; lifted == treats two nulls as equal but null and 0 as different, so
        /// switching from null to 0 does raise a notification.
        /// </summary>
        public decimal? ValorDebito
        {
            get { return _ValorDebito; }
            set
            {
                if (_ValorDebito == value)
                    return;

                _ValorDebito = value;
                OnPropertyChanged("ValorDebito");
            }
        }

        public decimal? ValorCredito
        {
            get { return _ValorCredito; }
            set
            {
                if (_ValorCredito == value)
                    return;

                _ValorCredito = value;
                OnPropertyChanged("ValorCredito");
            }
        }

        public bool ExigeCentroDeCustos
        {
            get { return _ExigeCentroDeCustos; }
            set
            {
                if (_ExigeCentroDeCustos == value)
                    return;

                _ExigeCentroDeCustos = value;
                OnPropertyChanged("ExigeCentroDeCustos");
            }
        }

        public bool ExigeUnidadeDeNegocios
        {
            get { return _ExigeUnidadeDeNegocios; }
            set
            {
                if (_ExigeUnidadeDeNegocios == value)
                    return;

                _ExigeUnidadeDeNegocios = value;
                OnPropertyChanged("ExigeUnidadeDeNegocios");
            }
        }

        public string CodigoENomeDoCentroDeResponsabilidade
        {
            get { return _CodigoENomeDoCentroDeResponsabilidade; }
            set
            {
                if (_CodigoENomeDoCentroDeResponsabilidade == value)
                    return;

                _CodigoENomeDoCentroDeResponsabilidade = value;
                OnPropertyChanged("CodigoENomeDoCentroDeResponsabilidade");
            }
        }

        /// <summary>
        /// Read-only text computed on every get from TipoDeVinculo and IdVinculo; having no Column
        /// attribute, it is never stored.
        /// </summary>
        public string TextoVinculo
        {
            get
            {
                // A missing type or id gives an empty string; for example, a type that is set with
                // IdVinculo null returns "".
                if (TipoDeVinculo == null || !IdVinculo.HasValue)
                    return string.Empty;
                // Exact, case-sensitive match on the one recognised link type; with IdVinculo 42
                // the result is "Contrato 42", since string.Format prints the nullable's
                // underlying value.
                if (TipoDeVinculo == "Contrato de venda de grãos")
                    return string.Format("Contrato {0}", IdVinculo);

                // Any other non-null type with an id also yields an empty string, so only the type
                // above produces visible text.
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns a new instance filled through the property setters, so each copied value passes
        /// through the same equality check and notification as a normal assignment on the new
        /// object.
        /// </summary>
        public PartidaContabil Clone()
        {
            // Id and TimeStamp are copied too, so the clone points at the same row and version,
            // and the TimeStamp array reference is shared with the original rather than
            // duplicated. Values equal to the new object's defaults, such as Id 0 or a null
            // string, return early and raise nothing. DataReferencia passes through SpecifyKind
            // again, so it stays UTC.
            return new PartidaContabil
            {
                CaptionDaContaContabil = CaptionDaContaContabil,
                CodigoENomeDaContaContabil = CodigoENomeDaContaContabil,
                CodigoENomeDoCentroDeCustos = CodigoENomeDoCentroDeCustos,
                CodigoENomeDaUnidadeDeNegocio = CodigoENomeDaUnidadeDeNegocio,
                ClassificacaoDaContaContabil = ClassificacaoDaContaContabil,
                CodigoReduzidoDaContaContabil = CodigoReduzidoDaContaContabil,
                Id = Id,
                IdCentroDeCusto = IdCentroDeCusto,
                IdClienteFornecedor = IdClienteFornecedor,
                IdContaContabil = IdContaContabil,
                IdLancamento = IdLancamento,
                IdEmpresa = IdEmpresa,
                DataReferencia = DataReferencia,
                IsPrevisao = IsPrevisao,
                IdUnidadeDeNegocio = IdUnidadeDeNegocio,
                IsSummary = IsSummary,
                Natureza = Natureza,
                NomeDaContaContabil = NomeDaContaContabil,
                NomeDoCentroDeCustos = NomeDoCentroDeCustos,
                NomeDaUnidadeDeNegocio = NomeDaUnidadeDeNegocio,
                Quantidade = Quantidade,
                State = State,
                TimeStamp = TimeStamp,
                Valor = Valor,
                ValorCredito = ValorCredito,
                ValorDebito = ValorDebito,
                ExigeCentroDeCustos = ExigeCentroDeCustos,
                ExigeUnidadeDeNegocios = ExigeUnidadeDeNegocios,
                CodigoENomeDoCentroDeResponsabilidade = CodigoENomeDoCentroDeResponsabilidade,
                TipoDeVinculo = TipoDeVinculo,
                IdVinculo = IdVinculo,
            };
        }
    }
}

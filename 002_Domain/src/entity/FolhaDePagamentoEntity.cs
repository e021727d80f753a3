/*
 * Maps one FolhaDePagamento header row through LINQ to SQL. The row holds IdEmpresa,
 * IdCentroDeCusto and IdAnoAgricola, reference and posting dates, a Historico text, a
 * ContemProventos flag, and net amounts per payment kind plus a total. Other payroll entities in
 * this namespace point back here through their IdFolha column. Each property stores into its own
 * field and calls the inherited OnPropertyChanged with its name when the value changes. Both date
 * setters relabel values as UTC, and the flag is stored in a smallint column.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "FolhaDePagamento")]
    public class FolhaDePagamentoEntity : BasicEntity
    {

        /// <summary>
        /// Both dates are non-nullable, so an instance whose dates were never set holds
        /// DateTime.MinValue with Kind Unspecified.
        /// </summary>
        private DateTime dataDeReferencia;
        private DateTime dataDeLancamento;
        private int _Id;
        private byte[] _TimeStamp;
        private int _IdEmpresa;
        private int _IdCentroDeCusto;
        private int _IdAnoAgricola;
        private string _Historico;
        private bool _ContemProventos;
        private decimal _ValorLiquidoSalarioMensal;
        private decimal _ValorLiquidoDecimoTerceiro;
        private decimal _ValorLiquidoFerias;
        private decimal _ValorLiquidoProLabore;
        private decimal _ValorLiquidoAutonomos;
        private decimal _ValorLiquidoAdiantamentoSalario;
        private decimal _ValorLiquidoAdiantamentoFerias;
        private decimal _ValorLiquidoAdiantamentoDecimoTerceiro;
        private decimal _ValorLiquidoRescisao;
        private decimal _ValorTotalLiquido;
        private string _MatriculaCEI;
        private int? _IdFuncionario;

        #region Propriedades

        /// <summary>
        /// The key is filled by the database on insert and read back by LINQ to SQL; before that it
        /// holds 0 unless assigned.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return _Id; }
            set
            {
                if (_Id != value)
                {
                    _Id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// This is the row-version column LINQ to SQL checks on update. Unlike the other setters,
        /// it assigns and notifies on every call, even when the array is the same.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                _TimeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// IdEmpresa, IdCentroDeCusto and IdAnoAgricola are bare ids with no association
        /// attributes. Their setters accept any int, 0 included, without checking that a matching
        /// row exists.
        /// </summary>
        [Column]
        public int IdEmpresa
        {
            get { return _IdEmpresa; }
            set
            {
                if (_IdEmpresa != value)
                {
                    _IdEmpresa = value;
                    OnPropertyChanged("IdEmpresa");
                }
            }
        }

        [Column]
        public int IdCentroDeCusto
        {
            get { return _IdCentroDeCusto; }
            set
            {
                if (_IdCentroDeCusto != value)
                {
                    _IdCentroDeCusto = value;
                    OnPropertyChanged("IdCentroDeCusto");
                }
            }
        }

        [Column]
        public int IdAnoAgricola
        {
            get { return _IdAnoAgricola; }
            set
            {
                if (_IdAnoAgricola != value)
                {
                    _IdAnoAgricola = value;
                    OnPropertyChanged("IdAnoAgricola");
                }
            }
        }

        [Column]
        public DateTime DataDeReferencia
        {
            get { return dataDeReferencia; }
            set
            {
                // The comparison runs before relabelling and ignores Kind. A value with the same
                // ticks is skipped even if its Kind differs, so the stored value keeps its Utc
                // label.
                if (dataDeReferencia != value)
                {
                    // SpecifyKind relabels without converting: an 08:30 Local value is stored as
                    // 08:30 Utc, not shifted by the machine's offset.
                    dataDeReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataDeReferencia");
                }
            }
        }

        [Column]
        public DateTime DataDeLancamento
        {
            get { return dataDeLancamento; }
            set
            {
                if (dataDeLancamento != value)
                {
                    // This uses the same relabelling as DataDeReferencia. The two dates are set
                    // independently, and nothing here requires one to come before the other.
                    dataDeLancamento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataDeLancamento");
                }
            }
        }

        [Column]
        public string Historico
        {
            get { return _Historico; }
            set
            {
                // String != compares content ordinally. An equal string from another instance does
                // not notify, a change only in letter case does, and null and the empty string
                // count as different.
                if (_Historico != value)
                {
                    _Historico = value;
                    OnPropertyChanged("Historico");
                }
            }
        }

        /// <summary>
        /// The smallint DbType maps this bool to a smallint column instead of a bit column.
        /// </summary>
        [Column(DbType = "smallint")]
        public bool ContemProventos
        {
            get { return _ContemProventos; }
            set
            {
                if (_ContemProventos != value)
                {
                    _ContemProventos = value;
                    OnPropertyChanged("ContemProventos");
                }
            }
        }

        /// <summary>
        /// Each ValorLiquido amount is stored exactly as given. No setter recomputes another amount
        /// or the total when one of them changes.
        /// </summary>
        [Column]
        public decimal ValorLiquidoSalarioMensal
        {
            get { return _ValorLiquidoSalarioMensal; }
            set
            {
                if (_ValorLiquidoSalarioMensal != value)
                {
                    _ValorLiquidoSalarioMensal = value;
                    OnPropertyChanged("ValorLiquidoSalarioMensal");
                }
            }
        }

        [Column]
        public decimal ValorLiquidoDecimoTerceiro {
            get { return _ValorLiquidoDecimoTerceiro; }
            set {
                // Decimal equality ignores scale, so assigning 300.00 over a stored 300.0 does not
                // notify and the scale is left unchanged.
                if (_ValorLiquidoDecimoTerceiro != value) {
                    _ValorLiquidoDecimoTerceiro = value;

                    OnPropertyChanged("ValorLiquidoDecimoTerceiro");
                }
            }
        }

        [Column]
        public decimal ValorLiquidoFerias
        {
            get { return _ValorLiquidoFerias; }
            set
            {
                if (_ValorLiquidoFerias != value)
                {
                    _ValorLiquidoFerias = value;
                    OnPropertyChanged("ValorLiquidoFerias");
                }
            }
        }

        [Column]
        public decimal ValorLiquidoProLabore
        {
            get { return _ValorLiquidoProLabore; }
            set
            {
                if (_ValorLiquidoProLabore != value)
                {
                    _ValorLiquidoProLabore = value;
                    OnPropertyChanged("ValorLiquidoProLabore");
                }
            }
        }

        [Column]
        public decimal ValorLiquidoAutonomos
        {
            get { return _ValorLiquidoAutonomos; }
            set
            {
                if (_ValorLiquidoAutonomos != value)
                {
                    _ValorLiquidoAutonomos = value;
                    OnPropertyChanged("ValorLiquidoAutonomos");
                }
            }
        }

        [Column]
        public decimal ValorLiquidoAdiantamentoSalario
        {
            get { return _ValorLiquidoAdiantamentoSalario; }
            set
            {
                if (_ValorLiquidoAdiantamentoSalario != value)
                {
                    _ValorLiquidoAdiantamentoSalario = value;
                    OnPropertyChanged("ValorLiquidoAdiantamentoSalario");
                }
            }
        }

        [Column]
        public decimal ValorLiquidoAdiantamentoFerias
        {
            get { return _ValorLiquidoAdiantamentoFerias; }
            set
            {
                if (_ValorLiquidoAdiantamentoFerias != value)
                {
                    _ValorLiquidoAdiantamentoFerias = value;
                    OnPropertyChanged("ValorLiquidoAdiantamentoFerias");
                }
            }
        }

        [Column]
        public decimal ValorLiquidoAdiantamentoDecimoTerceiro
        {
            get { return _ValorLiquidoAdiantamentoDecimoTerceiro; }
            set
            {
                if (_ValorLiquidoAdiantamentoDecimoTerceiro != value)
                {
                    _ValorLiquidoAdiantamentoDecimoTerceiro = value;
                    OnPropertyChanged("ValorLiquidoAdiantamentoDecimoTerceiro");
                }
            }
        }

        [Column]
        public decimal ValorLiquidoRescisao
        {
            get { return _ValorLiquidoRescisao; }
            set
            {
                if (_ValorLiquidoRescisao != value)
                {
                    _ValorLiquidoRescisao = value;
                    OnPropertyChanged("ValorLiquidoRescisao");
                }
            }
        }

        /// <summary>
        /// This is set on its own like the partial amounts. Nothing in this class sums them, so it
        /// matches their total only if the caller sets it that way: for example, 1000.00 salary
        /// plus 200.00 férias must be assigned here as 1200.00.
        /// </summary>
        [Column]
        public decimal ValorTotalLiquido
        {
            get { return _ValorTotalLiquido; }
            set
            {
                if (_ValorTotalLiquido != value)
                {
                    _ValorTotalLiquido = value;
                    OnPropertyChanged("ValorTotalLiquido");
                }
            }
        }

        #region Campos e Propriedades referentes ao arquivo SEFIP

        /// <summary>
        /// The setter accepts any text, null included, with no length or format check.
        /// </summary>
        [Column]
        public string MatriculaCEI
        {
            get { return _MatriculaCEI; }
            set
            {
                if (_MatriculaCEI != value)
                {
                    _MatriculaCEI = value;
                    OnPropertyChanged("MatriculaCEI");
                }
            }
        }

        /// <summary>
        /// The lifted != treats null to null as no change and null to an id as a change, so
        /// clearing an id that is already null does not notify.
        /// </summary>
        [Column]
        public int? IdFuncionario
        {
            get { return _IdFuncionario; }
            set
            {
                if (_IdFuncionario != value)
                {
                    _IdFuncionario = value;
                    OnPropertyChanged("IdFuncionario");
                }
            }
        }

        #endregion

        #endregion
    }

}

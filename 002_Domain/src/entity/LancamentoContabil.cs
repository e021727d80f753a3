/*
 * Represents an accounting entry as a LINQ to SQL row, with its company, agricultural year,
 * reference date, description, amount, document number and source. Its [Column] properties follow
 * the same pattern: skip equal values, store, then raise OnPropertyChanged, which BasicEntity
 * provides. DataReferencia and Historico change the value on the way in, and TimeStamp always
 * notifies. The second region holds lists of PartidaContabil and display names that carry no
 * [Column] attribute, so they exist only in memory and are filled by other code. Clone builds a
 * new instance by passing copied values through the same setters.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using RENRAVO.Infra.TypeExtension;

namespace Domain.entity
{
    /// <summary>
    /// Without a Name argument, the mapped table takes the class name, and only members marked
    /// [Column] are read from or written to it.
    /// </summary>
    [Table]
    public class LancamentoContabil : BasicEntity
    {
        private int _Id;
        private byte[] _TimeStamp;
        private int _IdEmpresa;
        private int _IdAnoAgricola;
        private DateTime _DataReferencia;
        private string _Historico;
        private decimal _Valor;
        private string _NumeroDocumento;
        private string _Origem;
        private int _IdOrigem;
        private bool _IsPrevisao;
        private bool _IsTransferenciaDeSaldo;
        private List<PartidaContabil> _Partidas;
        private List<PartidaContabil> _Debitos;
        private List<PartidaContabil> _Creditos;
        private string _NomeDaEmpresa;
        private string _NomeDoAnoAgricola;

        public LancamentoContabil()
        {
            // Ensures Partidas is an empty list rather than null on every new instance, including
            // clones. Debitos and Creditos get no such default and stay null until assigned.
            Partidas = new List<PartidaContabil>();
        }

        #region public propriedades
        
        /// <summary>
        /// The database assigns this key on insert, so a new or unsaved entry holds 0 until LINQ to
        /// SQL writes the generated value back.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return _Id; }
            set
            {
                if (_Id == value) return;
                _Id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Row version used by LINQ to SQL for concurrency checks. Unlike the other setters, any
        /// assignment notifies, with no equality check.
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

        [Column]
        public int IdEmpresa
        {
            get { return _IdEmpresa; }
            set
            {
                if (_IdEmpresa == value) return;
                _IdEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        [Column]
        public int IdAnoAgricola
        {
            get { return _IdAnoAgricola; }
            set
            {
                if (_IdAnoAgricola == value) return;
                _IdAnoAgricola = value;
                OnPropertyChanged("IdAnoAgricola");
            }
        }

        [Column]
        public DateTime DataReferencia
        {
            get { return _DataReferencia; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind. A value with the same
                // clock time but Local kind returns here, and the stored Kind stays as it was.
                if (_DataReferencia == value) return;
                // SpecifyKind relabels without converting: 10:00 assigned as Local is stored as
                // 10:00 Utc, not shifted by the machine's offset.
                _DataReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataReferencia");
            }
        }

        [Column]
        public string Historico
        {
            get { return _Historico; }
            set
            {
                // The check compares the raw incoming text with what was stored after
                // LimitLength(150). If those differ, reassigning the same text passes again and
                // raises another notification.
                if (value != _Historico)
                {
                    _Historico = value.LimitLength(150);
                    OnPropertyChanged("Historico");
                }
            }
        }

        [Column]
        public decimal Valor
        {
            get { return _Valor; }
            set
            {
                if (_Valor == value) return;
                _Valor = value;
                OnPropertyChanged("Valor");
            }
        }

        [Column]
        public string NumeroDocumento
        {
            get { return _NumeroDocumento; }
            set
            {
                if (_NumeroDocumento == value) return;
                _NumeroDocumento = value;
                OnPropertyChanged("NumeroDocumento");
            }
        }

        [Column]
        public string Origem
        {
            get { return _Origem; }
            set
            {
                if (_Origem == value) return;
                _Origem = value;
                OnPropertyChanged("Origem");
            }
        }

        [Column]
        public int IdOrigem
        {
            get { return _IdOrigem; }
            set
            {
                if (_IdOrigem == value) return;
                _IdOrigem = value;
                OnPropertyChanged("IdOrigem");
            }
        }

        /// <summary>
        /// Maps the bool onto an int database column instead of a bit column.
        /// </summary>
        [Column(DbType = "int")]
        public bool IsPrevisao
        {
            get { return _IsPrevisao; }
            set
            {
                if (_IsPrevisao == value) return;
                _IsPrevisao = value;
                OnPropertyChanged("IsPrevisao");
            }
        }

        [Column(DbType = "int")]
        public bool IsTransferenciaDeSaldo
        {
            get { return _IsTransferenciaDeSaldo; }
            set
            {
                if (_IsTransferenciaDeSaldo == value) return;
                _IsTransferenciaDeSaldo = value;
                OnPropertyChanged("IsTransferenciaDeSaldo");
            }
        }

        #endregion

        #region para mostrar na tela

        /// <summary>
        /// No [Column] attribute, so LINQ to SQL neither loads nor saves this list. Equality is by
        /// reference, so adding or removing items in the current list raises no notification; only
        /// assigning a different list does.
        /// </summary>
        public List<PartidaContabil> Partidas
        {
            get { return _Partidas; }
            set
            {
                if (_Partidas == value) return;
                _Partidas = value;
                OnPropertyChanged("Partidas");
            }
        }

        /// <summary>
        /// Like Partidas, this holds no mapped data and is null on a new instance until a list is
        /// assigned.
        /// </summary>
        public List<PartidaContabil> Debitos
        {
            get { return _Debitos; }
            set
            {
                if (_Debitos == value) return;
                _Debitos = value;
                OnPropertyChanged("Debitos");
            }
        }

        public List<PartidaContabil> Creditos
        {
            get { return _Creditos; }
            set
            {
                if (_Creditos == value) return;
                _Creditos = value;
                OnPropertyChanged("Creditos");
            }
        }

        /// <summary>
        /// Display name kept only in memory. Clone does not copy it, so a cloned entry starts with
        /// null here.
        /// </summary>
        public string NomeDaEmpresa
        {
            get { return _NomeDaEmpresa; }
            set
            {
                if (_NomeDaEmpresa == value) return;
                _NomeDaEmpresa = value;
                OnPropertyChanged("NomeDaEmpresa");
            }
        }

        public string NomeDoAnoAgricola
        {
            get { return _NomeDoAnoAgricola; }
            set
            {
                if (_NomeDoAnoAgricola == value) return;
                _NomeDoAnoAgricola = value;
                OnPropertyChanged("NomeDoAnoAgricola");
            }
        }

        /// <summary>
        /// Copies the mapped scalar values and NomeDoAnoAgricola into a new instance. Each value
        /// goes through its setter, so Historico passes LimitLength again, DataReferencia is
        /// relabelled Utc, and notifications fire during construction. The TimeStamp array
        /// reference is shared, not copied. The clone gets a fresh empty Partidas from the
        /// constructor, while Debitos, Creditos and NomeDaEmpresa stay null.
        /// </summary>
        public LancamentoContabil Clone()
        {
            return new LancamentoContabil
            {
                DataReferencia = DataReferencia,
                Historico = Historico,
                Id = Id,
                IdAnoAgricola = IdAnoAgricola,
                IdEmpresa = IdEmpresa,
                IdOrigem = IdOrigem,
                IsPrevisao = IsPrevisao,
                IsTransferenciaDeSaldo = IsTransferenciaDeSaldo,
                NomeDoAnoAgricola = NomeDoAnoAgricola,
                NumeroDocumento = NumeroDocumento,
                Origem = Origem,
                TimeStamp = TimeStamp,
                Valor = Valor
            };
        }
        #endregion
    }
}

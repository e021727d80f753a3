/*
 * Maps a row of a LINQ to SQL table onto a BasicEntity subclass, with one private field per column
 * and a public property that carries the [Column] attribute. Each setter stores the new value and
 * passes the property name to OnPropertyChanged, but returns without doing either when the value
 * is unchanged; TimeStamp is the exception. Two read-only flags are computed from the group
 * columns and are not mapped, so the setters of the columns they read also raise notices for them.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    /// <summary>
    /// [Table] with no Name makes LINQ to SQL use the class name as the table name, and only
    /// members marked [Column] are read from and written to it.
    /// </summary>
    [Table]
    public class ContaContabil : BasicEntity
    {
        private int _Id;

        /// <summary>
        /// The database assigns the key on insert, and LINQ to SQL writes it back through this
        /// setter after the insert is submitted; because of the inequality check, assigning the
        /// same id again raises no notice.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (_Id != value)
                {
                    _Id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        private byte[] _TimeStamp;

        /// <summary>
        /// As the version column, LINQ to SQL includes it in the WHERE clause of updates and
        /// deletes for optimistic concurrency and refreshes it afterward.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return _TimeStamp;
            }
            set
            {
                // Unlike the other setters there is no equality test, and != on arrays would only
                // compare references, so every assignment raises a notice, even when the bytes are
                // the same.
                _TimeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        private int? _IdContaMae;

        [Column(CanBeNull = true)]
        public int? IdContaMae
        {
            get
            {
                return _IdContaMae;
            }
            set
            {
                // Nullable.Equals treats two nulls as equal and otherwise compares the values, so
                // setting null over null, or 5 over 5, returns before any notice is raised.
                if (Nullable.Equals(_IdContaMae, value)) return;

                _IdContaMae = value;
                OnPropertyChanged("IdContaMae");
            }
        }

        private string _Natureza;

        [Column]
        public string Natureza
        {
            get
            {
                return _Natureza;
            }
            set
            {
                // The static String.Equals does an ordinal, case-sensitive comparison and accepts
                // null on either side, so no separate null check is needed.
                if (String.Equals(_Natureza, value)) return;

                _Natureza = value;
                OnPropertyChanged("Natureza");
            }
        }

        private int _Grau;

        [Column]
        public int Grau
        {
            get
            {
                return _Grau;
            }
            set
            {
                if (_Grau != value)
                {
                    _Grau = value;
                    OnPropertyChanged("Grau");
                }
            }
        }

        private string _Nome;

        [Column]
        public string Nome
        {
            get
            {
                return _Nome;
            }
            set
            {
                if (String.Equals(_Nome, value)) return;

                _Nome = value;
                OnPropertyChanged("Nome");
            }
        }

        private string _Classificacao;

        [Column]
        public string Classificacao
        {
            get
            {
                return _Classificacao;
            }
            set
            {
                if (String.Equals(_Classificacao, value)) return;

                _Classificacao = value;
                OnPropertyChanged("Classificacao");
            }
        }

        private int _SequenciaClassificacao;

        [Column]
        public int SequenciaClassificacao
        {
            get
            {
                return _SequenciaClassificacao;
            }
            set
            {
                if (_SequenciaClassificacao != value)
                {
                    _SequenciaClassificacao = value;
                    OnPropertyChanged("SequenciaClassificacao");
                }
            }
        }

        private Boolean _Ativa;

        /// <summary>
        /// Stored in an int column, and LINQ to SQL converts true and false to and from the integer
        /// value.
        /// </summary>
        [Column(DbType = "int")]
        public Boolean Ativa
        {
            get
            {
                return _Ativa;
            }
            set
            {
                if (_Ativa != value)
                {
                    _Ativa = value;
                    OnPropertyChanged("Ativa");
                }
            }
        }

        /// <summary>
        /// Computed and unmapped, so it is never saved. It is true when the budget group exactly
        /// matches one of two texts or the DRE group exactly matches a third. Matching is ordinal
        /// and case-sensitive, and null groups give false. Example: GrupoDoDRE "DESPESAS" with a
        /// null budget group gives true.
        /// </summary>
        public Boolean ExigeCentroDeCustos
        {
            get
            {
                return GrupoDeOrcamentoAgricola == "CUSTOS VARIAVEIS" || GrupoDeOrcamentoAgricola == "CUSTOS FIXOS" || GrupoDoDRE == "DESPESAS";
            }
        }

        private string _GrupoDeOrcamentoAgricola;

        [Column]
        public string GrupoDeOrcamentoAgricola
        {
            get
            {
                return _GrupoDeOrcamentoAgricola;
            }
            set
            {
                if (String.Equals(_GrupoDeOrcamentoAgricola, value)) return;

                _GrupoDeOrcamentoAgricola = value;
                // The derived flag is announced here because it has no setter of its own; without
                // this, bound views would keep showing the old value of ExigeCentroDeCustos.
                OnPropertyChanged("ExigeCentroDeCustos");
                OnPropertyChanged("GrupoDeOrcamentoAgricola");
            }
        }

        private string _TipoDeCustoVariavel;

        [Column]
        public string TipoDeCustoVariavel
        {
            get
            {
                return _TipoDeCustoVariavel;
            }
            set
            {
                if (String.Equals(_TipoDeCustoVariavel, value)) return;

                _TipoDeCustoVariavel = value;
                OnPropertyChanged("TipoDeCustoVariavel");
            }
        }

        private int _CodigoReduzido;

        [Column]
        public int CodigoReduzido
        {
            get
            {
                return _CodigoReduzido;
            }
            set
            {
                if (_CodigoReduzido != value)
                {
                    _CodigoReduzido = value;
                    OnPropertyChanged("CodigoReduzido");
                }
            }
        }

        private string _GrupoDoDRE;

        [Column]
        public string GrupoDoDRE
        {
            get
            {
                return _GrupoDoDRE;
            }
            set
            {
                if (String.Equals(_GrupoDoDRE, value)) return;

                _GrupoDoDRE = value;
                // Both derived flags read this column, so both are announced; removing either call
                // would leave that flag stale in bound views.
                OnPropertyChanged("ExigeCentroDeCustos");
                OnPropertyChanged("ExigeUnidadeDeNegocios");
                OnPropertyChanged("GrupoDoDRE");
            }
        }

        /// <summary>
        /// True only for an exact match on one of six DRE group texts. Example: "CUSTOS" gives true
        /// here but false for ExigeCentroDeCustos unless the budget group matches, while "DESPESAS"
        /// gives the reverse.
        /// </summary>
        public Boolean ExigeUnidadeDeNegocios
        {
            get
            {
                return GrupoDoDRE == "CUSTOS" || GrupoDoDRE == "RECEITA BRUTA" || GrupoDoDRE == "RECEITA LÍQUIDA" || GrupoDoDRE == "DEDUÇÕES DA RECEITA BRUTA" || GrupoDoDRE == "RECEITAS NÃO OPERACIONAIS" || GrupoDoDRE == "DESPESAS NÃO OPERACIONAIS";
            }
        }

        private string _ClassificacaoDestino;

        [Column]
        public string ClassificacaoDestino
        {
            get
            {
                return _ClassificacaoDestino;
            }
            set
            {
                if (String.Equals(_ClassificacaoDestino, value)) return;

                _ClassificacaoDestino = value;
                OnPropertyChanged("ClassificacaoDestino");
            }
        }

        private int? _IdContaIRPF;

        [Column]
        public int? IdContaIRPF
        {
            get
            {
                return _IdContaIRPF;
            }
            set
            {
                if (Nullable.Equals(_IdContaIRPF, value)) return;

                _IdContaIRPF = value;
                OnPropertyChanged("IdContaIRPF");
            }
        }
    }
}

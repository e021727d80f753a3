/*
 * Holds an Obrigacao as a LINQ to SQL entity whose mapped columns describe a schedule (recurrence,
 * periodicity, day, starting month and year, business-day handling), notice settings and flags,
 * with each bool column declared as smallint. Each setter except TimeStamp returns early on an
 * unchanged value. Otherwise it raises its own name and the name of every Caption or derived
 * property that reads it, so bound views refresh those labels. The Caption properties turn flags
 * and numbers into Portuguese display text, and Incremento turns Periodicidade into a number. The
 * unmapped ClienteObrigacoes list is created empty by the constructor.
 */
using System;
using System.Data.Linq.Mapping;
using System.ComponentModel;
using RENRAVO.Infra.TypeExtension;
using System.Xml.Serialization;

namespace Domain.entity
{
    [Table]
    public class Obrigacao : BasicEntity
    {
        private int _id;
        private byte[] _timeStamp;

        private string _nome;
        private bool _recorrente;
        private string _periodicidade;
        private bool _diaUtil;
        private int _dia;
        private int _mesInicial;
        private int _anoInicial;
        private bool _anteciparDiasNaoUteis;
        private bool _documentoObrigatorio;
        private string _observacao;
        private bool _ativo;
        private string _tipo;
        private bool _prazoPorCliente;
        private bool _avisarCliente;
        private bool _avisarUsuario;
        private int _diasPrimeiroAviso;
        private int _diasSegundoAviso;
        private bool _avisarClienteAposVencimento;
        private bool _avisarUsuarioAposVencimento;
        /// <summary>
        /// Set to an empty list by the constructor, so it is null only if a caller assigns null.
        /// </summary>
        private BindingList<ClienteObrigacao> _clienteObrigacoes;

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return _id; }

            set
            {
                if (_id == value)
                {
                    return;
                }

                _id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// This is the row-version column for LINQ to SQL concurrency checks. Assignments are not
        /// compared, so each one notifies.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return _timeStamp; }

            set
            {
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }
        [Column]
        public string Nome
        {
            get { return _nome; }

            set
            {
                // Ordinal comparison means a change of letter case alone counts as a new name and
                // notifies.
                if (String.Equals(_nome, value, StringComparison.Ordinal))
                {
                    return;
                }

                _nome = value;
                OnPropertyChanged("Nome");
            }
        }
        /// <summary>
        /// DbType declares the column as smallint rather than bit; the same holds for every bool
        /// column here.
        /// </summary>
        [Column(DbType = "smallint")]
        public bool Recorrente
        {
            get { return _recorrente; }

            set
            {
                if (_recorrente == value)
                {
                    return;
                }

                _recorrente = value;
                // CaptionRecorrente reads this flag and has no setter, so its name is raised here
                // to refresh bound labels.
                OnPropertyChanged("CaptionRecorrente");
                OnPropertyChanged("Recorrente");
            }
        }
        [Column]
        public string Periodicidade
        {
            get { return _periodicidade; }

            set
            {
                if (String.Equals(_periodicidade, value, StringComparison.Ordinal))
                {
                    return;
                }

                _periodicidade = value;
                // Incremento is derived from this text, so its name is raised with each change.
                OnPropertyChanged("Incremento");
                OnPropertyChanged("Periodicidade");
            }
        }
        [Column(DbType = "smallint")]
        public bool DiaUtil
        {
            get { return _diaUtil; }

            set
            {
                if (_diaUtil == value)
                {
                    return;
                }

                _diaUtil = value;
                // CaptionDiaUtil switches between "Dia útil" and "Dia fixo" on this flag.
                OnPropertyChanged("CaptionDiaUtil");
                OnPropertyChanged("DiaUtil");
            }
        }
        [Column]
        public int Dia
        {
            get { return _dia; }

            set
            {
                if (_dia == value)
                {
                    return;
                }

                _dia = value;
                // CaptionDia shows this number unless PrazoPorCliente is set.
                OnPropertyChanged("CaptionDia");
                OnPropertyChanged("Dia");
            }
        }
        [Column]
        public int MesInicial
        {
            get { return _mesInicial; }

            set
            {
                if (_mesInicial == value)
                {
                    return;
                }

                _mesInicial = value;
                // CaptionMesInicial reads this value, so its name is raised here. AnoInicial and
                // PrazoPorCliente raise it for the same reason.
                OnPropertyChanged("CaptionMesInicial");
                OnPropertyChanged("MesInicial");
            }
        }
        [Column]
        public int AnoInicial
        {
            get { return _anoInicial; }

            set
            {
                if (_anoInicial == value)
                {
                    return;
                }

                _anoInicial = value;
                // The year forms the second half of CaptionMesInicial.
                OnPropertyChanged("CaptionMesInicial");
                OnPropertyChanged("AnoInicial");
            }
        }
        [Column(DbType = "smallint")]
        public bool AnteciparDiasNaoUteis
        {
            get { return _anteciparDiasNaoUteis; }

            set
            {
                if (_anteciparDiasNaoUteis == value)
                {
                    return;
                }

                _anteciparDiasNaoUteis = value;
                OnPropertyChanged("CaptionAnteciparDiasNaoUteis");
                OnPropertyChanged("AnteciparDiasNaoUteis");
            }
        }
        [Column(DbType = "smallint")]
        public bool DocumentoObrigatorio
        {
            get { return _documentoObrigatorio; }

            set
            {
                if (_documentoObrigatorio == value)
                {
                    return;
                }

                _documentoObrigatorio = value;
                OnPropertyChanged("CaptionDocumentoObrigatorio");
                OnPropertyChanged("DocumentoObrigatorio");
            }
        }
        [Column]
        public string Observacao
        {
            get { return _observacao; }

            set
            {
                if (String.Equals(_observacao, value, StringComparison.Ordinal))
                {
                    return;
                }

                _observacao = value;
                OnPropertyChanged("Observacao");
            }
        }
        [Column(DbType = "smallint")]
        public bool Ativo
        {
            get { return _ativo; }

            set
            {
                if (_ativo == value)
                {
                    return;
                }

                _ativo = value;
                OnPropertyChanged("CaptionAtivo");
                OnPropertyChanged("Ativo");
            }
        }
        [Column]
        public string Tipo
        {
            get { return _tipo; }

            set
            {
                // Tipo is free text, and nothing in this class reads it.
                if (String.Equals(_tipo, value, StringComparison.Ordinal))
                {
                    return;
                }

                _tipo = value;
                OnPropertyChanged("Tipo");
            }
        }
        [Column(DbType = "smallint")]
        public bool PrazoPorCliente
        {
            get { return _prazoPorCliente; }

            set
            {
                if (_prazoPorCliente == value)
                {
                    return;
                }

                _prazoPorCliente = value;
                // Both CaptionDia and CaptionMesInicial switch to "Ver cliente" on this flag, so
                // both are raised along with its own name.
                OnPropertyChanged("CaptionDia");
                OnPropertyChanged("CaptionMesInicial");
                OnPropertyChanged("PrazoPorCliente");
            }
        }
        [Column(DbType = "smallint")]
        public bool AvisarCliente
        {
            get { return _avisarCliente; }

            set
            {
                if (_avisarCliente == value)
                {
                    return;
                }

                _avisarCliente = value;
                OnPropertyChanged("AvisarCliente");
            }
        }
        [Column(DbType = "smallint")]
        public bool AvisarUsuario
        {
            get { return _avisarUsuario; }

            set
            {
                if (_avisarUsuario == value)
                {
                    return;
                }

                _avisarUsuario = value;
                OnPropertyChanged("AvisarUsuario");
            }
        }
        /// <summary>
        /// There is no range check, so any int, including 0 or a negative, is stored. The same
        /// holds for DiasSegundoAviso, and nothing here relates the two counts to each other.
        /// </summary>
        [Column]
        public int DiasPrimeiroAviso
        {
            get { return _diasPrimeiroAviso; }

            set
            {
                if (_diasPrimeiroAviso == value)
                {
                    return;
                }

                _diasPrimeiroAviso = value;
                OnPropertyChanged("DiasPrimeiroAviso");
            }
        }
        [Column]
        public int DiasSegundoAviso
        {
            get { return _diasSegundoAviso; }

            set
            {
                if (_diasSegundoAviso == value)
                {
                    return;
                }

                _diasSegundoAviso = value;
                OnPropertyChanged("DiasSegundoAviso");
            }
        }
        [Column(DbType = "smallint")]
        public bool AvisarClienteAposVencimento
        {
            get { return _avisarClienteAposVencimento; }

            set
            {
                if (_avisarClienteAposVencimento == value)
                {
                    return;
                }

                _avisarClienteAposVencimento = value;
                OnPropertyChanged("AvisarClienteAposVencimento");
            }
        }
        [Column(DbType = "smallint")]
        public bool AvisarUsuarioAposVencimento
        {
            get { return _avisarUsuarioAposVencimento; }

            set
            {
                if (_avisarUsuarioAposVencimento == value)
                {
                    return;
                }

                _avisarUsuarioAposVencimento = value;
                OnPropertyChanged("AvisarUsuarioAposVencimento");
            }
        }
        /// <summary>
        /// There is no Column attribute, so LINQ to SQL neither loads nor saves this list with the
        /// row; it holds only in-memory items.
        /// </summary>
        public BindingList<ClienteObrigacao> ClienteObrigacoes
        {
            get { return _clienteObrigacoes; }

            set
            {
                // This is a reference test, since BindingList does not override Equals. Changes
                // inside the list raise no ClienteObrigacoes notification here.
                if (Equals(_clienteObrigacoes, value))
                {
                    return;
                }

                _clienteObrigacoes = value;
                OnPropertyChanged("ClienteObrigacoes");
            }
        }

        /// <summary>
        /// These captions map each flag straight to one of two fixed strings. None of them is
        /// stored, and each is raised by its flag's setter.
        /// </summary>
        public string CaptionRecorrente
        {
            get
            {
                return (Recorrente) ? "Recorrente" : "Simples";
            }
        }
        public string CaptionAtivo
        {
            get
            {
                return (Ativo) ? "Ativo" : "Inativo";
            }
        }
        public string CaptionDiaUtil
        {
            get
            {
                return (DiaUtil) ? "Dia útil" : "Dia fixo";
            }
        }
        public string CaptionAnteciparDiasNaoUteis
        {
            get
            {
                // True gives "Antecipar" and false gives "Adiar". Only the label is produced here;
                // no date is moved.
                return (AnteciparDiasNaoUteis) ? "Antecipar" : "Adiar";
            }
        }
        public string CaptionDocumentoObrigatorio
        {
            get
            {
                return (DocumentoObrigatorio) ? "Obrigatório" : "Não obrigatório";
            }
        }

        public string CaptionDia
        {
            get
            {
                // The custom format ## drops leading zeros and prints nothing for zero: Dia 5
                // gives "5", Dia 15 gives "15", and Dia 0 gives an empty string.
                return (PrazoPorCliente) ? "Ver cliente" : Dia.ToString(@"##");
            }
        }

        public string CaptionMesInicial
        {
            get
            {
                // The month is not zero-padded and no range is checked. MesInicial 3 gives "3/"
                // followed by the year, and a MesInicial of 0 or 13 is shown as stored.
                return (PrazoPorCliente) ? "Ver cliente" : (MesInicial + "/" + AnoInicial);
            }
        }

        public int Incremento
        {
            get
            {
                // The string switch is ordinal and case-sensitive. "Trimestral" gives 3, but
                // "trimestral", "Anual", an empty string or null all fall to the default.
                switch (Periodicidade)
                {
                    case "Mensal": return 1;
                    case "Bimestral": return 2;
                    case "Trimestral": return 3;
                    case "Semestral": return 6;
                    // The default of 12 covers every other text, so an unexpected Periodicidade
                    // yields 12 rather than an error.
                    default: return 12;
                }
            }
        }

        /// <summary>
        /// Creates the list through the public setter. The field starts null and the new list is a
        /// different reference, so the equality test fails and
        /// OnPropertyChanged("ClienteObrigacoes") runs while the object is still being constructed,
        /// before any other property is set.
        /// </summary>
        public Obrigacao()
        {
            ClienteObrigacoes = new BindingList<ClienteObrigacao>();
        }
    }
}

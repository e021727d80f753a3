/*
 * Model for a binding UI, holding one Cfop entry with its flags and a list of correspondence
 * records. Every property setter raises PropertyChanged through OnPropertyChanged, so bound
 * controls refresh. Most setters return early when the value is unchanged. Id and Nome also
 * announce CodigoENome, because that display string is computed from them and has no setter of its
 * own. The constructor creates an empty CfopsCorrespondentes list. CorrespondenteCfop searches
 * that list by Atividade and Procedencia.
 */
namespace Domain.bo
{
    using System.ComponentModel;
    using System.Linq;

    public class Cfop
        : INotifyPropertyChanged
    {

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events

        #region .Ctor

        public Cfop()
        {
            // Starting with an empty list lets CorrespondenteCfop and list bindings work on a
            // fresh instance. The public setter can still replace it with null, and the lookup
            // would then throw.
            CfopsCorrespondentes = new BindingList<CfopCorrespondente>();
        }

        #endregion .Ctor

        #region PropertyChanged

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps it from becoming null between the check and
            // the call if the last handler unsubscribes on another thread.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion PropertyChanged

        #region Properties

        private int _id;
        public int Id
        {
            get
            {
                return _id;

            }
            set
            {
                // Returning early on an equal value means no events fire for no-op assignments,
                // which keeps two-way bindings from echoing changes back and forth.
                if (_id == value)
                {
                    return;
                }
                _id = value;
                // CodigoENome is announced before Id, so listeners see the display text change
                // first. Both reads already return the new value.
                OnPropertyChanged("CodigoENome");
                OnPropertyChanged("Id");
            }
        }

        private byte[] _timeStamp;
        public byte[] TimeStamp
        {
            get
            {
                return _timeStamp;
            }
            set
            {
                // This setter has no equality guard. Arrays would compare by reference anyway, so
                // every assignment raises TimeStamp, even with the same array.
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        private string _nome;
        public string Nome
        {
            get
            {
                return _nome;
            }
            set
            {
                if (_nome == value)
                {
                    return;
                }
                _nome = value;
                // Nome feeds CodigoENome as well, so it must announce that name too, or displays
                // showing code and name would go stale.
                OnPropertyChanged("CodigoENome");
                OnPropertyChanged("Nome");
            }
        }

        private bool _foraDoEstado;
        public bool ForaDoEstado
        {
            get
            {
                return _foraDoEstado;
            }
            set
            {
                if (_foraDoEstado == value)
                {
                    return;
                }
                _foraDoEstado = value;
                OnPropertyChanged("ForaDoEstado");
            }
        }

        private bool _utilizavelEmNFSe;
        public bool UtilizavelEmNFSe
        {
            get
            {
                return _utilizavelEmNFSe;
            }
            set
            {
                if (_utilizavelEmNFSe == value)
                {
                    return;
                }
                _utilizavelEmNFSe = value;
                OnPropertyChanged("UtilizavelEmNFSe");
            }
        }

        private bool _creditoIcms;
        public bool CreditoIcms
        {
            get
            {
                return _creditoIcms;
            }
            set
            {
                if (_creditoIcms == value)
                {
                    return;
                }
                _creditoIcms = value;
                OnPropertyChanged("CreditoIcms");
            }
        }

        private bool _creditoIcmsST;
        public bool CreditoIcmsST
        {
            get
            {
                return _creditoIcmsST;
            }
            set
            {
                if (_creditoIcmsST == value)
                {
                    return;
                }
                _creditoIcmsST = value;
                OnPropertyChanged("CreditoIcmsST");
            }
        }

        private bool _creditoIpi;
        public bool CreditoIpi
        {
            get
            {
                return _creditoIpi;
            }
            set
            {
                if (_creditoIpi == value)
                {
                    return;
                }
                _creditoIpi = value;
                OnPropertyChanged("CreditoIpi");
            }
        }

        private string _natureza;
        public string Natureza
        {
            get
            {
                return _natureza;
            }
            set
            {
                if (_natureza == value)
                {
                    return;
                }
                _natureza = value;
                OnPropertyChanged("Natureza");
            }
        }

        private bool _geraCreditoIcms;
        public bool GeraCreditoIcms
        {
            get
            {
                return _geraCreditoIcms;
            }
            set
            {
                if (_geraCreditoIcms == value)
                {
                    return;
                }
                _geraCreditoIcms = value;
                OnPropertyChanged("GeraCreditoIcms");
            }
        }

        private bool _geraCreditoIcmsSt;
        public bool GeraCreditoIcmsSt
        {
            get
            {
                return _geraCreditoIcmsSt;
            }
            set
            {
                if (_geraCreditoIcmsSt == value)
                {
                    return;
                }
                _geraCreditoIcmsSt = value;
                OnPropertyChanged("GeraCreditoIcmsSt");
            }
        }

        private bool _geraCreditoIpi;
        public bool GeraCreditoIpi
        {
            get
            {
                return _geraCreditoIpi;
            }
            set
            {
                if (_geraCreditoIpi == value)
                {
                    return;
                }
                _geraCreditoIpi = value;
                OnPropertyChanged("GeraCreditoIpi");
            }
        }

        public string CodigoENome
        {
            get
            {
                // "0,000" pads to four digits with a culture group separator. For example, Id 5102
                // with Nome "X" gives "5,102 - X" and Id 5 gives "0,005" in cultures using a
                // comma, and a null Nome leaves the text after the dash empty.
                return string.Format("{0} - {1}", Id.ToString("0,000"), Nome);
            }
        }

        /// <summary>
        /// This nested record has plain auto-properties and no change notification. Editing an
        /// item's fields raises no event on it or on the parent Cfop, only on the list if the
        /// BindingList is touched.
        /// </summary>
        public class CfopCorrespondente
        {
            public int Id { get; set; }
            public string Atividade { get; set; }
            public string Procedencia { get; set; }

            public bool GeraCreditoIcms { get; set; }
            public bool GeraCreditoIcmsSt { get; set; }
            public bool GeraCreditoIpi { get; set; }
        }

        private BindingList<CfopCorrespondente> _cfopsCorrespondentes;
        public BindingList<CfopCorrespondente> CfopsCorrespondentes
        {
            get
            {
                return _cfopsCorrespondentes;
            }
            set
            {
                // Reference comparison means reassigning the same list instance is silent. A
                // different list with identical contents still raises CfopsCorrespondentes.
                if (ReferenceEquals(_cfopsCorrespondentes, value))
                {
                    return;
                }
                _cfopsCorrespondentes = value;
                OnPropertyChanged("CfopsCorrespondentes");
            }
        }

        #endregion Properties

        public CfopCorrespondente CorrespondenteCfop(string atividade, string procedencia)
        {
            // Both strings are compared with case-sensitive ordinal ==, so "A" does not match "a".
            // Null arguments match items whose fields are null. When no item matches, the result
            // is null, and when several match, the earliest in list order wins.
            return CfopsCorrespondentes.Where(c => c.Atividade == atividade && c.Procedencia == procedencia).FirstOrDefault();
        }
    }
}

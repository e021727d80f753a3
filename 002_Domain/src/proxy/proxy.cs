/*
 * Defines two change-notifying classes that carry no table mapping. ClienteFornecedorProxy holds
 * string, nullable-id and byte-array fields; setting CpfCnpj also refreshes the read-only
 * CpfCnpjFormatado through service.FormatadorDeCnpjCpf, and Copy moves every field between two
 * instances through their setters. SelectableItem pairs an Id, Caption and Tag with a Selected
 * flag and an untyped Objeto, and derives TagAsInt from Tag. In both classes every setter except
 * ClienteFornecedorProxy.TimeStamp returns early on an equal value, and notifications go out
 * through each class's own OnPropertyChanged.
 */
using Domain.entity;
using Domain.selectable;
using System;
using System.ComponentModel;

namespace Domain.proxy
{
     /// <summary>
     /// Each property below follows one pattern: compare with the backing field, return if equal,
     /// store, then raise PropertyChanged with the property's name. A new field therefore needs a
     /// backing field, a setter of this shape and a line in Copy.
     /// </summary>
     public class ClienteFornecedorProxy : INotifyPropertyChanged
     {
	private byte[] _TimeStamp;
	private int _Id;
	private string _Nome;
	private string _NomeFantasia;
	private string _CpfCnpj;
	private string _SiglaDaUnidadeDaFederacao;
	/// <summary>
	/// The setters compare these with Nullable.Equals: null over null returns without notifying,
	/// while 5 over null notifies.
	/// </summary>
	private Nullable<int> _IdContaContabilCliente;
	private Nullable<int> _IdContaContabilFornecedor;
	private string _CpfCnpjFormatado;
	private string _NomeDoMunicipio;
	private string _Telefone;
	private string _Email;
	private string _Situacao;
	private string _NomeContaContabilCliente;
	private string _NomeContaContabilFornecedor;
	private string _CodigoDoBanco;
	private string _NomeDoBanco;
	private string _CodigoDaAgencia;
	private string _NomeDaAgencia;
	private string _NumeroDaConta;
	private string _TipoDeConta;
	public int  Id { 
	     	get { return _Id;}
	     	set { 
           			if (_Id == value) {
              				return;
           			}
           			_Id = value;
           			OnPropertyChanged("Id");
             		}
     	}
	/// <summary>
	/// No equality check here. Assigning the same array still raises TimeStamp; byte arrays would
	/// compare only by reference in any case.
	/// </summary>
	public byte[]  TimeStamp { 
	     	get { return _TimeStamp;}
	     	set { 
           			_TimeStamp = value;
           			OnPropertyChanged("TimeStamp");
             		}
     	}
	public string  Nome { 
	     	get { return _Nome;}
	     	set { 
           			// The static String.Equals with Ordinal accepts nulls: null over null returns
           			// early, while "a" over "A" counts as a change.
           			if (String.Equals(_Nome, value, StringComparison.Ordinal)) {
              			return;
           			}
           			_Nome = value;
           			OnPropertyChanged("Nome");
             		}
     	}
	public string  NomeFantasia { 
	     	get { return _NomeFantasia;}
	     	set { 
           			if (String.Equals(_NomeFantasia, value, StringComparison.Ordinal)) {
              			return;
           			}
           			_NomeFantasia = value;
           			OnPropertyChanged("NomeFantasia");
             		}
     	}
	public string  CpfCnpj { 
	     	get { return _CpfCnpj;}
	     	set { 
           			if (String.Equals(_CpfCnpj, value, StringComparison.Ordinal)) {
              			return;
           			}
           			_CpfCnpj = value;
           			OnPropertyChanged("CpfCnpj");
					// Runs after CpfCnpj has been stored and announced, so a listener reacting to
					// CpfCnpj still sees the previous CpfCnpjFormatado. A new formatter instance
					// is created on every change.
					CpfCnpjFormatado = new service.FormatadorDeCnpjCpf().Formata(value);
             		}
     	}
	public string  CpfCnpjFormatado { 
	     	get { return _CpfCnpjFormatado;}
			// Private setter: outside this class the formatted text changes only by setting
			// CpfCnpj. Copy can write it directly because it sits in the same class.
			private set { 
           			if (String.Equals(_CpfCnpjFormatado, value, StringComparison.Ordinal)) {
              			return;
           			}
           			_CpfCnpjFormatado = value;
           			OnPropertyChanged("CpfCnpjFormatado");
             		}
     	}
	public string  SiglaDaUnidadeDaFederacao { 
	     	get { return _SiglaDaUnidadeDaFederacao;}
	     	set { 
           			if (String.Equals(_SiglaDaUnidadeDaFederacao, value, StringComparison.Ordinal)) {
              			return;
           			}
           			_SiglaDaUnidadeDaFederacao = value;
           			OnPropertyChanged("SiglaDaUnidadeDaFederacao");
             		}
     	}
	public Nullable<int>  IdContaContabilCliente { 
	     	get { return _IdContaContabilCliente;}
	     	set { 
           			if (Nullable.Equals(_IdContaContabilCliente, value)) {
              			return;
           			}
           			_IdContaContabilCliente = value;
           			OnPropertyChanged("IdContaContabilCliente");
             		}
     	}
	public Nullable<int>  IdContaContabilFornecedor { 
	     	get { return _IdContaContabilFornecedor;}
	     	set { 
           			if (Nullable.Equals(_IdContaContabilFornecedor, value)) {
              			return;
           			}
           			_IdContaContabilFornecedor = value;
           			OnPropertyChanged("IdContaContabilFornecedor");
             		}
     	}
	public string  NomeDoMunicipio { 
	     	get { return _NomeDoMunicipio;}
	     	set { 
           			if (String.Equals(_NomeDoMunicipio, value, StringComparison.Ordinal)) {
              			return;
           			}
           			_NomeDoMunicipio = value;
           			OnPropertyChanged("NomeDoMunicipio");
             		}
     	}
	public string  Telefone { 
	     	get { return _Telefone;}
	     	set { 
           			if (String.Equals(_Telefone, value, StringComparison.Ordinal)) {
              			return;
           			}
           			_Telefone = value;
           			OnPropertyChanged("Telefone");
             		}
     	}
	public string  Email { 
	     	get { return _Email;}
	     	set { 
           			if (String.Equals(_Email, value, StringComparison.Ordinal)) {
              			return;
           			}
           			_Email = value;
           			OnPropertyChanged("Email");
             		}
     	}
	public string  Situacao { 
	     	get { return _Situacao;}
	     	set { 
           			if (String.Equals(_Situacao, value, StringComparison.Ordinal)) {
              			return;
           			}
           			_Situacao = value;
           			OnPropertyChanged("Situacao");
             		}
     	}
	public string  NomeContaContabilCliente { 
	     	get { return _NomeContaContabilCliente;}
	     	set { 
           			if (String.Equals(_NomeContaContabilCliente, value, StringComparison.Ordinal)) {
              			return;
           			}
           			_NomeContaContabilCliente = value;
           			OnPropertyChanged("NomeContaContabilCliente");
             		}
     	}
	public string  NomeContaContabilFornecedor { 
	     	get { return _NomeContaContabilFornecedor;}
	     	set { 
           			if (String.Equals(_NomeContaContabilFornecedor, value, StringComparison.Ordinal)) {
              			return;
           			}
           			_NomeContaContabilFornecedor = value;
           			OnPropertyChanged("NomeContaContabilFornecedor");
             		}
     	}
	public string  CodigoDoBanco { 
	     	get { return _CodigoDoBanco;}
	     	set { 
           			if (String.Equals(_CodigoDoBanco, value, StringComparison.Ordinal)) {
              			return;
           			}
           			_CodigoDoBanco = value;
           			OnPropertyChanged("CodigoDoBanco");
             		}
     	}
	public string  NomeDoBanco { 
	     	get { return _NomeDoBanco;}
	     	set { 
           			if (String.Equals(_NomeDoBanco, value, StringComparison.Ordinal)) {
              			return;
           			}
           			_NomeDoBanco = value;
           			OnPropertyChanged("NomeDoBanco");
             		}
     	}
	public string  CodigoDaAgencia { 
	     	get { return _CodigoDaAgencia;}
	     	set { 
           			if (String.Equals(_CodigoDaAgencia, value, StringComparison.Ordinal)) {
              			return;
           			}
           			_CodigoDaAgencia = value;
           			OnPropertyChanged("CodigoDaAgencia");
             		}
     	}
	public string  NomeDaAgencia { 
	     	get { return _NomeDaAgencia;}
	     	set { 
           			if (String.Equals(_NomeDaAgencia, value, StringComparison.Ordinal)) {
              			return;
           			}
           			_NomeDaAgencia = value;
           			OnPropertyChanged("NomeDaAgencia");
             		}
     	}
	public string  NumeroDaConta { 
	     	get { return _NumeroDaConta;}
	     	set { 
           			if (String.Equals(_NumeroDaConta, value, StringComparison.Ordinal)) {
              			return;
           			}
           			_NumeroDaConta = value;
           			OnPropertyChanged("NumeroDaConta");
             		}
     	}
	public string  TipoDeConta { 
	     	get { return _TipoDeConta;}
	     	set { 
           			if (String.Equals(_TipoDeConta, value, StringComparison.Ordinal)) {
              			return;
           			}
           			_TipoDeConta = value;
           			OnPropertyChanged("TipoDeConta");
             		}
     	}
        /// <summary>
        /// Copies every field from origem onto destino through the setters, so destino's listeners
        /// get one notification per changed value. A null argument throws NullReferenceException
        /// before any field is copied.
        /// </summary>
        public static void Copy(ClienteFornecedorProxy origem, ClienteFornecedorProxy destino)
        {
            // When destino already matches origem, every setter here returns early except
            // TimeStamp's, so a repeated copy raises a single TimeStamp notification.
            destino.CpfCnpj = origem.CpfCnpj;
            // Runs after CpfCnpj, whose setter has already reformatted the number. This overwrites
            // that result with origem's formatted text, so both objects end up with the same
            // text.
            destino.CpfCnpjFormatado = origem.CpfCnpjFormatado;
            destino.Email = origem.Email;
            destino.Id = origem.Id;
            destino.IdContaContabilCliente = origem.IdContaContabilCliente;
            destino.IdContaContabilFornecedor = origem.IdContaContabilFornecedor;
            destino.Nome = origem.Nome;
            destino.NomeContaContabilCliente = origem.NomeContaContabilCliente;
            destino.NomeContaContabilFornecedor = origem.NomeContaContabilFornecedor;
            destino.NomeDoMunicipio = origem.NomeDoMunicipio;
            destino.NomeFantasia = origem.NomeFantasia;
            destino.SiglaDaUnidadeDaFederacao = origem.SiglaDaUnidadeDaFederacao;
            destino.Situacao = origem.Situacao;
            destino.Telefone= origem.Telefone;
            destino.TimeStamp = origem.TimeStamp;
            destino.CodigoDoBanco = origem.CodigoDoBanco;
            destino.NomeDoBanco = origem.NomeDoBanco;
            destino.CodigoDaAgencia = origem.CodigoDaAgencia;
            destino.NomeDaAgencia = origem.NomeDaAgencia;
            destino.NumeroDaConta = origem.NumeroDaConta;
            destino.TipoDeConta = origem.TipoDeConta;
        }
        #region notification
        /// <summary>
        /// With no handler attached, OnPropertyChanged does nothing; only subscribed instances
        /// raise anything.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The delegate is copied to a local before the null check, so a handler removed on another
        /// thread between the check and the call cannot cause a NullReferenceException. Being
        /// virtual, an override in a subclass sees every notification.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName) {
            PropertyChangedEventHandler _propertyChanged = PropertyChanged;
            if (_propertyChanged != null) {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
     }
}

namespace Domain.selectable
{
#region selectable
    /// <summary>
    /// Unlike the proxy, this class has no TimeStamp, so every setter here returns early on an
    /// equal value.
    /// </summary>
    public class SelectableItem : INotifyPropertyChanged
    {
        private bool _selected;
        public bool Selected { 
            get{ return _selected;}
            set { 
                if (_selected == value) {
                    return;
                }
                _selected = value;
                OnPropertyChanged("Selected");
            }
        }
        private int _id;
        public int Id { 
            get{ return _id;}
            set { 
                if (_id == value) {
                    return;
                }
                _id = value;
                OnPropertyChanged("Id");
            }
        }
        private string _caption;
        public string Caption { 
            get{ return _caption;}
            set { 
                if (String.Equals(_caption, value, StringComparison.Ordinal)) {
                    return;
                }
                _caption = value;
                OnPropertyChanged("Caption");
            }
        }
        private string _tag;
        public string Tag { 
            get{ return _tag;}
            set { 
                if (String.Equals(_tag, value, StringComparison.Ordinal)) {
                    return;
                }
                _tag = value;
                // TagAsInt is parsed from Tag, so listeners bound to it must re-read it whenever
                // Tag changes.
                OnPropertyChanged("TagAsInt");
                OnPropertyChanged("Tag");
            }
        }
        public int TagAsInt
        {
            // Parses the current Tag on every read through MyInteger.FromString. Nothing is
            // cached, so Tag is the only stored form of this value.
            get { return RENRAVO.Infra.TypeExtension.MyInteger.FromString(Tag); }
            set
            {
                // Compares with the value parsed from the current Tag. An assignment that parses
                // to the same number leaves Tag's text as it is.
                if (TagAsInt == value)
                {
                    return;
                }
                Tag = value.ToString();
                OnPropertyChanged("TagAsInt");
            }
        }
       private object _Objeto;
       /// <summary>
       /// IgnoreDataMember makes DataContractSerializer skip Objeto, so a serialized and restored
       /// item comes back with Objeto null.
       /// </summary>
       [System.Runtime.Serialization.IgnoreDataMember] 
       public object Objeto { 
        get{ return _Objeto;}
        set { 
           // object.Equals(a, b) returns true for the same reference or for both null, and
           // otherwise defers to a's Equals override. A different but equal object therefore does
           // not replace the stored one.
           if (Equals(_Objeto, value)) {
            return;
           }
           _Objeto = value;
           OnPropertyChanged("Objeto");
         }
      }      
        /// <summary>
        /// Leaves Tag null, unlike the other constructor, so TagAsInt then reads
        /// MyInteger.FromString(null).
        /// </summary>
        public SelectableItem()
        {
        }
        public SelectableItem(bool selected, int id, string caption, string tag)
        {
            Selected = selected;
            Id = id;
            Caption = caption;
            // A null tag is stored as an empty string, so items built here never start with a null
            // Tag.
            Tag = tag ?? string.Empty;
        }
        /// <summary>
        /// Copies field by field through the setters, so destino notifies once for each changed
        /// value; a null argument throws NullReferenceException at the first line. Objeto is copied
        /// by reference, so both items then share the same payload object.
        /// </summary>
        public static void Copy(SelectableItem origem, SelectableItem destino)
        {
            destino.Caption = origem.Caption;
            destino.Id = origem.Id;
            destino.Objeto = origem.Objeto;
            destino.Selected = origem.Selected;
            destino.Tag = origem.Tag;
            // After the previous line both items hold the same Tag text. This assignment compares
            // two parses of that text and returns when they agree.
            destino.TagAsInt = origem.TagAsInt;
        }
        /// <summary>
        /// Builds a fresh item and copies into it. The clone starts with no PropertyChanged
        /// subscribers of its own, but shares Objeto with this item.
        /// </summary>
        public SelectableItem Clone()
        {
            var clone = new SelectableItem();
            Copy(this,clone);
            return clone;
        }
        #region notification
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same snapshot-then-invoke pattern as ClienteFornecedorProxy.OnPropertyChanged.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName) {
            PropertyChangedEventHandler _propertyChanged = PropertyChanged;
            if (_propertyChanged != null) {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
#endregion selectable

}

/*
 * Carries a supplier invoice to the front end as a bindable data contract: identifiers, dates,
 * number and series, gross and net values, linked order numbers, supplier and location names, two
 * balance figures, an accounting flag, a tag and an entry-type id. Every setter skips unchanged
 * values and otherwise stores the field and raises PropertyChanged through OnPropertyChanged. The
 * entry type is not stored as an object; TipoDeEntrada and NomeDoTipoDeEntrada are recomputed from
 * IdTipoDeEntrada on each read, which is why that setter announces them as well. NomeDaEmpresa is
 * bindable but excluded from serialization.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Domain.vo;

namespace Domain.proxy {
    /// <summary>
    /// Members are serialized under the letters given in their DataMember names rather than their
    /// C# names, so renaming a C# property leaves the wire format unchanged while changing a Name
    /// value breaks compatibility with the other side.
    /// </summary>
    [DataContract(Name = "DC009", Namespace = "")]
    public class NotaFiscalDeFornecedorProxy : INotifyPropertyChanged {
        /// <summary>
        /// Backing fields, assigned only through the property setters within this class; all are
        /// private, so change notification cannot be bypassed from outside.
        /// </summary>
        private int _id;
        private int _idEmpresa;
        private int _idFornecedor;
        private DateTime _dataDeEmissao;
        private DateTime _dataDeEntrada;
        private DateTime? _dataDeVencimento;
        private int _numeroNotaFiscal;
        private string _serieNotaFiscal;
        private decimal _valorBruto;
        private decimal _valorLiquido;
        private string _numerosDasOrdensDeCompra;
        private string _numerosDosPedidos;
        private string _nomeDoFornecedor;
        private string _nomeFantasiaDoFornecedor;
        private string _cnpjCpfDoFornecedor;
        private string _nomeDoLocalDeArmazenagem;
        private string _nomeDaUnidadeDeNegocio;
        private decimal _valorIxverendo;
        private decimal _saldoAIxverenrComFinanceiro;
        private string _contabilizada;
        private string _tag1;
        private int _idTipoDeEntrada;
        private string _nomeDaEmpresa;

        [DataMember(Name = "A")]
        public int Id {
            // Setters come before getters here and the order has no effect; integer ids compare
            // with == and notify only on a real change.
            set {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged("Id");
            }
            get { return _id; }
        }

        [DataMember(Name = "B")]
        public int IdEmpresa {
            set {
                if (_idEmpresa == value) return;
                _idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
            get { return _idEmpresa; }
        }

        [DataMember(Name = "C")]
        public int IdFornecedor {
            set {
                if (_idFornecedor == value) return;
                _idFornecedor = value;
                OnPropertyChanged("IdFornecedor");
            }
            get { return _idFornecedor; }
        }

        [DataMember(Name = "D")]
        public DateTime DataDeEmissao {
            set {
                // Equals on two DateTime values compares ticks only, so a value differing only in
                // Kind is treated as unchanged and is not stored.
                if (Equals(_dataDeEmissao, value)) return;
                _dataDeEmissao = value;
                OnPropertyChanged("DataDeEmissao");
            }
            get { return _dataDeEmissao; }
        }

        [DataMember(Name = "E")]
        public DateTime DataDeEntrada {
            set {
                if (Equals(_dataDeEntrada, value)) return;
                _dataDeEntrada = value;
                OnPropertyChanged("DataDeEntrada");
            }
            get { return _dataDeEntrada; }
        }

        [DataMember(Name = "F")]
        public DateTime? DataDeVencimento {
            set {
                // A nullable due date: null to null is no change, while clearing a date or setting
                // one from null notifies.
                if (Equals(_dataDeVencimento, value)) return;
                _dataDeVencimento = value;
                OnPropertyChanged("DataDeVencimento");
            }
            get { return _dataDeVencimento; }
        }

        [DataMember(Name = "G")]
        public int NumeroNotaFiscal {
            set {
                if (_numeroNotaFiscal == value) return;
                _numeroNotaFiscal = value;
                OnPropertyChanged("NumeroNotaFiscal");
            }
            get { return _numeroNotaFiscal; }
        }

        [DataMember(Name = "H")]
        public string SerieNotaFiscal {
            set {
                if (string.Equals(_serieNotaFiscal, value, StringComparison.Ordinal)) return;
                _serieNotaFiscal = value;
                OnPropertyChanged("SerieNotaFiscal");
            }
            get { return _serieNotaFiscal; }
        }

        [DataMember(Name = "I")]
        public decimal ValorBruto {
            set {
                // Decimal equality ignores scale, so setting 10.00 over a stored 10.0 counts as
                // equal and the stored value keeps its old scale; only a different amount
                // notifies.
                if (Equals(_valorBruto, value)) return;
                _valorBruto = value;
                OnPropertyChanged("ValorBruto");
            }
            get { return _valorBruto; }
        }

        [DataMember(Name = "J")]
        public decimal ValorLiquido {
            set {
                if (Equals(_valorLiquido, value)) return;
                _valorLiquido = value;
                OnPropertyChanged("ValorLiquido");
            }
            get { return _valorLiquido; }
        }

        /// <summary>
        /// Order and purchase numbers are held as one string each; EmitDefaultValue false omits
        /// them from the serialized output while null, as with the other optional text members.
        /// </summary>
        [DataMember(Name = "K", EmitDefaultValue = false)]
        public string NumerosDasOrdensDeCompra {
            set {
                if (string.Equals(_numerosDasOrdensDeCompra, value, StringComparison.Ordinal)) return;
                _numerosDasOrdensDeCompra = value;
                OnPropertyChanged("NumerosDasOrdensDeCompra");
            }
            get { return _numerosDasOrdensDeCompra; }
        }
        
        [DataMember(Name = "L", EmitDefaultValue = false)]
        public string NumerosDosPedidos {
            set {
                if (string.Equals(_numerosDosPedidos, value, StringComparison.Ordinal)) return;
                _numerosDosPedidos = value;
                OnPropertyChanged("NumerosDosPedidos");
            }
            get { return _numerosDosPedidos; }
        }

        [DataMember(Name = "M")]
        public string NomeDoFornecedor {
            set {
                if (string.Equals(_nomeDoFornecedor, value, StringComparison.Ordinal)) return;
                _nomeDoFornecedor = value;
                OnPropertyChanged("NomeDoFornecedor");
            }
            get { return _nomeDoFornecedor; }
        }

        [DataMember(Name = "N")]
        public string NomeFantasiaDoFornecedor {
            set {
                if (string.Equals(_nomeFantasiaDoFornecedor, value, StringComparison.Ordinal)) return;
                _nomeFantasiaDoFornecedor = value;
                OnPropertyChanged("NomeFantasiaDoFornecedor");
            }
            get { return _nomeFantasiaDoFornecedor; }
        }

        [DataMember(Name = "O")]
        public string CnpjCpfDoFornecedor {
            set {
                if (string.Equals(_cnpjCpfDoFornecedor, value, StringComparison.Ordinal)) return;
                _cnpjCpfDoFornecedor = value;
                OnPropertyChanged("CnpjCpfDoFornecedor");
            }
            get { return _cnpjCpfDoFornecedor; }
        }

        [DataMember(Name = "P", EmitDefaultValue = false)]
        public string NomeDoLocalDeArmazenagem {
            set {
                if (string.Equals(_nomeDoLocalDeArmazenagem, value, StringComparison.Ordinal)) return;
                _nomeDoLocalDeArmazenagem = value;
                OnPropertyChanged("NomeDoLocalDeArmazenagem");
            }
            get { return _nomeDoLocalDeArmazenagem; }
        }

        [DataMember(Name = "Q", EmitDefaultValue = false)]
        public string NomeDaUnidadeDeNegocio {
            set {
                if (string.Equals(_nomeDaUnidadeDeNegocio, value, StringComparison.Ordinal)) return;
                _nomeDaUnidadeDeNegocio = value;
                OnPropertyChanged("NomeDaUnidadeDeNegocio");
            }
            get { return _nomeDaUnidadeDeNegocio; }
        }

        [DataMember(Name = "R")]
        public decimal ValorIxverendo {
            set {
                if (Equals(_valorIxverendo, value)) return;
                _valorIxverendo = value;
                OnPropertyChanged("ValorIxverendo");
            }
            get { return _valorIxverendo; }
        }

        [DataMember(Name = "S")]
        public decimal SaldoAIxverenrComFinanceiro {
            set {
                if (Equals(_saldoAIxverenrComFinanceiro, value)) return;
                _saldoAIxverenrComFinanceiro = value;
                OnPropertyChanged("SaldoAIxverenrComFinanceiro");
            }
            get { return _saldoAIxverenrComFinanceiro; }
        }

        /// <summary>
        /// Contabilizada is kept as text rather than a boolean; comparison is ordinal, so a
        /// case-only change notifies.
        /// </summary>
        [DataMember(Name = "T")]
        public string Contabilizada {
            set {
                if (string.Equals(_contabilizada, value, StringComparison.Ordinal)) return;
                _contabilizada = value;
                OnPropertyChanged("Contabilizada");
            }
            get { return _contabilizada; }
        }

        [DataMember(Name = "U", EmitDefaultValue = false)]
        public string Tag1 {
            set {
                if (string.Equals(_tag1, value, StringComparison.Ordinal)) return;
                _tag1 = value;
                OnPropertyChanged("Tag1");
            }
            get { return _tag1; }
        }

        [DataMember(Name = "V")]
        public int IdTipoDeEntrada {
            set {
                if (_idTipoDeEntrada == value) return;
                _idTipoDeEntrada = value;
                // Raising TipoDeEntrada and NomeDoTipoDeEntrada here is the only way their
                // bindings learn of a change, since neither has a setter or backing field; a new
                // property derived from the id must be added to this list.
                OnPropertyChanged("TipoDeEntrada");
                OnPropertyChanged("NomeDoTipoDeEntrada");
                OnPropertyChanged("IdTipoDeEntrada");
            }
            get { return _idTipoDeEntrada; }
        }

        /// <summary>
        /// IgnoreDataMember keeps the company name out of the serialized contract, so it arrives
        /// unset after deserialization and must be filled locally if needed.
        /// </summary>
        [IgnoreDataMember]
        public string NomeDaEmpresa {
            set {
                if (string.Equals(_nomeDaEmpresa, value, StringComparison.Ordinal)) return;
                _nomeDaEmpresa = value;
                OnPropertyChanged("NomeDaEmpresa");
            }
            get { return _nomeDaEmpresa; }
        }

        /// <summary>
        /// Tipo de entrada encontrado a paritr da chave IdTipoDeEntrada
        /// </summary>
        public TipoDeEntradaVO TipoDeEntrada
        {
            // Each read calls TipoDeEntradaVO.Tipo with the current id; nothing is cached, so the
            // result follows the latest IdTipoDeEntrada.
            get { return TipoDeEntradaVO.Tipo(IdTipoDeEntrada); }

        }

        public string NomeDoTipoDeEntrada {
	        // Falls back to an empty string when the lookup yields null, so bindings never see
	        // null; the lookup runs twice per read, once for the check and once for the name.
	        get { return TipoDeEntrada != null ? TipoDeEntrada.Nome : string.Empty;}
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual so a subclass can add behaviour; the handler is copied to a local before the
        /// null check so an unsubscribe on another thread cannot cause a null call.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName) {
            var changed = PropertyChanged;
            if (changed != null) {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}

/*
 * Carries a fixed-asset item to the front end and through data-contract serialization under short
 * member names. Each setter skips equal values and otherwise stores the field and calls the
 * inherited OnPropertyChanged. The four setters whose values feed CodigoDescricaoMarcaModelo also
 * announce that computed property before their own, so a view bound only to the combined label
 * refreshes too.
 */
using System.Runtime.Serialization;
using Domain.bo;

namespace Domain.proxy {
    /// <summary>
    /// Transporta Item de Imobilizado para o front-end
    /// </summary>
    [DataContract(Name = "DC008")]
    public class ItemDeImobilizadoProxy : BusinessObjectBase {
        int _id;
        int _idCategoria;
        int? _idFazenda;
        string _descricao;
        string _marca;
        string _modelo;
        string _codigoDeFrota;
        string _unidadeDeTrabalho;
        bool _consomeCombustivel;
        bool _ativo;

        /// <summary>
        /// Identificador único no sistema
        /// </summary>
        [DataMember(Name = "A")]
        public int Id {
            get { return _id; }
            set {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        [DataMember(Name = "B")]
        public int IdCategoria {
            get { return _idCategoria; }
            set {
                if (_idCategoria == value) return;
                _idCategoria = value;
                OnPropertyChanged("IdCategoria");
            }
        }

        /// <summary>
        /// EmitDefaultValue false leaves IdFazenda out of the serialized output while it is null;
        /// on reading, a missing member keeps the field at null.
        /// </summary>
        [DataMember(Name = "C", EmitDefaultValue = false)]
        public int? IdFazenda {
            get { return _idFazenda; }
            set {
                if (Equals(_idFazenda, value)) return;
                _idFazenda = value;
                OnPropertyChanged("IdFazenda");
            }
        }

        [DataMember(Name = "D")]
        public string Descricao {
            get { return _descricao; }
            set {
                // string.Equals without a comparison type is ordinal, so a case-only change counts
                // as a change and notifies.
                if (string.Equals(_descricao, value)) return;
                _descricao = value;
                OnPropertyChanged("CodigoDescricaoMarcaModelo");
                OnPropertyChanged("Descricao");
            }
        }

        [DataMember(Name = "E")]
        public string Marca {
            get { return _marca; }
            set {
                if (string.Equals(_marca, value)) return;
                _marca = value;
                OnPropertyChanged("CodigoDescricaoMarcaModelo");
                OnPropertyChanged("Marca");
            }
        }

        [DataMember(Name = "F")]
        public string Modelo {
            get { return _modelo; }
            set {
                if (string.Equals(_modelo, value)) return;
                _modelo = value;
                OnPropertyChanged("CodigoDescricaoMarcaModelo");
                OnPropertyChanged("Modelo");
            }
        }

        [DataMember(Name = "G")]
        public string CodigoDeFrota {
            get { return _codigoDeFrota; }
            set {
                if (string.Equals(_codigoDeFrota, value)) return;
                _codigoDeFrota = value;
                OnPropertyChanged("CodigoDescricaoMarcaModelo");
                OnPropertyChanged("CodigoDeFrota");
            }
        }

        [DataMember(Name = "H")]
        public string UnidadeDeTrabalho {
            get { return _unidadeDeTrabalho; }
            set {
                if (string.Equals(_unidadeDeTrabalho, value)) return;
                _unidadeDeTrabalho = value;
                // UnidadeDeTrabalho is not part of the combined label, so only its own name is
                // raised.
                OnPropertyChanged("UnidadeDeTrabalho");
            }
        }

        [DataMember(Name = "I")]
        public bool ConsomeCombustivel {
            get { return _consomeCombustivel; }
            set {
                if (_consomeCombustivel == value) return;
                _consomeCombustivel = value;
                OnPropertyChanged("ConsomeCombustivel");
            }
        }

        [DataMember(Name = "J")]
        public bool Ativo {
            get { return _ativo; }
            set {
                if (_ativo == value) return;
                _ativo = value;
                OnPropertyChanged("Ativo");
            }
        }

        /// <summary>
        /// Not marked DataMember, so it is not serialized and is rebuilt on every read from
        /// Descricao, Marca, Modelo and CodigoDeFrota. A null Marca or Modelo becomes empty text,
        /// and the fleet code is appended in parentheses only when it is not null. Example:
        /// Descricao "Trator", Marca null, Modelo "X", CodigoDeFrota "12" gives "Trator  X (12)",
        /// with two spaces where the brand would be; an empty fleet code still yields " ()".
        /// </summary>
        public string CodigoDescricaoMarcaModelo {
            get { return (Descricao) + " " + (Marca ?? string.Empty) + " " + (Modelo ?? string.Empty) + 
                (CodigoDeFrota == null ? string.Empty : " (" + CodigoDeFrota + ")"); }
        }
    }
}

/*
 * Holds the Pluviometro entries to be associated and the farms to relate them to, both as lists
 * that notify when replaced. Each Pluviometro raises change notifications from its own DTOBase
 * only on real changes, and serializes id, name, active flag and farm key under short contract
 * names while the farm name stays out of serialization.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using Domain.vo;

namespace Domain.dto {

	/// <summary>
	/// Parâmetro da tela AssocicaoDePluviometros.xaml
	/// </summary>
	public class PluviometrosDTO : DTOBase {

        /// <summary>
        /// Pluviômetros a serem associados.
        /// </summary>
		private List<Pluviometro> pluviometros;

		public List<Pluviometro> Pluviometros {
			get { return pluviometros; }
			set {
				// Reference check: a new list instance always notifies, even with equal contents,
				// and edits inside the current list raise nothing.
				if (pluviometros == value) {
					return;
				}

				pluviometros = value;
				OnPropertyChanged("Pluviometros");
			}
		}

        /// <summary>
        /// Fazendas a serem relacionadas.
        /// </summary>
        private List<GenericoVO> fazendas;

		public List<GenericoVO> Fazendas {
			get { return fazendas; }
			set {
				if (fazendas == value) {
					return;
				}

				fazendas = value;
				OnPropertyChanged("Fazendas");
			}
		}

        [DataContract(Name = "DC141", Namespace = "")]
        public class Pluviometro : DTOBase {
            
            /// <summary>
			/// Id do pluviomêtro.
			/// </summary>
            private int id;

            /// <summary>
            /// With EmitDefaultValue false an Id of 0 is not written at all, and on reading it
            /// stays at the int default 0.
            /// </summary>
            [DataMember(Name = "A", EmitDefaultValue = false)]
            public int Id {
				get { return id; }
				set {
					if (id == value) { return; }
					id = value;
					OnPropertyChanged("Id");
				}
			}
            
            /// <summary>
			/// Nome do pluviômetro.
			/// </summary>
            private string nome;

            /// <summary>
			/// Nome do pluviômetro.
			/// </summary>
            [DataMember(Name = "B", EmitDefaultValue = false)]
            public string Nome {
				get { return nome; }
				set {
					if (nome == value) { return; }
					nome = value;
					OnPropertyChanged("Nome");
				}
			}
            
            /// <summary>
            /// Indica se o pluviômetro está ativo.
            /// </summary>
            private bool ativo;

            /// <summary>
            /// An inactive entry writes no D member, since false is the bool default; it reads back
            /// as false only because of that default.
            /// </summary>
            [DataMember(Name = "D", EmitDefaultValue = false)]
            public bool Ativo {
                get { return ativo; }
                set {
                    if (ativo == value) { return; }
                    ativo = value;
                    OnPropertyChanged("Ativo");
                }
            }

            private string nomeDaFazenda;

            /// <summary>
            /// Only NomeDaFazendaKey is serialized, so after deserialization this name stays null
            /// until something assigns it.
            /// </summary>
            [IgnoreDataMember]
            public string NomeDaFazenda {
                get { return nomeDaFazenda; }
                set {
                    if (nomeDaFazenda == value)
                        return;

                    nomeDaFazenda = value;
                    OnPropertyChanged("NomeDaFazenda");
                }
            }

            /// <summary>
            /// Chave de acesso (VO) sobre a Fazenda.
            /// </summary>
            private int? nomeDaFazendaKey;

            [DataMember(Name = "1", EmitDefaultValue = false)]
            public int? NomeDaFazendaKey {
                get { return nomeDaFazendaKey; }
                set {
                    if (nomeDaFazendaKey == value) { return; }
                    nomeDaFazendaKey = value;
                    OnPropertyChanged("NomeDaFazendaKey");
                }
            }
        }
	}
}

/*
 * Holds the properties of a shared document: id, row timestamp, name, optional folder, document
 * type id and name, extension and comments, each raising a change notification through DTOBase.
 * Valida gathers every missing required value into one message and throws once, and Copia moves
 * all eight properties to another instance through its setters, so the destination notifies for
 * what changes.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Domain.vo;

namespace Domain.dto {
    [DataContract(Name = "DC126")]
    public class PropriedadesDeDocumentoCompartilhadoDTO : DTOBase {

        /// <summary>
        /// Identificador do documento compartilhado.
        /// </summary>
        private int id;

        [DataMember(Name = "A")]
        public int Id {
            get { return id; }
            set {
                if(id == value) {
                    return;
                }

                id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Timestamp do registro.
        /// </summary>
        private byte[] timestamp;

        [DataMember(Name = "B", EmitDefaultValue = false)]
        public byte[] TimeStamp {
            get { return timestamp; }
            // Unlike the other setters there is no equality check, so every assignment notifies,
            // even with the same array, and the array reference is kept as given.
            set {
                timestamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// Nome do documento compartilhado.
        /// </summary>
        private string nome;

        [DataMember(Name = "C")]
        public string Nome {
            get { return nome; }
            set {
                if(nome == value) {
                    return;
                }

                nome = value;
                OnPropertyChanged("Nome");
            }
        }

        /// <summary>
        /// Id da pasta onde se encontra o documento compartilhado.
        /// </summary>
        private int? idPasta;

        /// <summary>
        /// Only a null folder id is omitted on serialization; 0 is still written, since the default
        /// of int? is null.
        /// </summary>
        [DataMember(Name = "D", EmitDefaultValue = false)]
        public int? IdPasta {
            get { return idPasta; }
            set {
                if(idPasta == value) {
                    return;
                }

                idPasta = value;
                OnPropertyChanged("IdPasta");
            }
        }

        /// <summary>
        /// Id do tipo de documento.
        /// </summary>
        private int idTipoDeDocumento;

        [DataMember(Name = "E")]
        public int IdTipoDeDocumento {
            get { return idTipoDeDocumento; }
            set {
                if(idTipoDeDocumento == value) {
                    return;
                }

                idTipoDeDocumento = value;
                OnPropertyChanged("IdTipoDeDocumento");
            }
        }

        /// <summary>
        /// Nome do tipo de documento.
        /// </summary>
        private string nomeTipoDeDocumento;

        [DataMember(Name = "F", EmitDefaultValue = false)]
        public string NomeTipoDeDocumento {
            get { return nomeTipoDeDocumento; }
            set {
                if(nomeTipoDeDocumento == value) {
                    return;
                }

                nomeTipoDeDocumento = value;
                OnPropertyChanged("NomeTipoDeDocumento");
            }
        }

        /// <summary>
        /// Extensão do documento.
        /// </summary>
        private string extensao;

        [DataMember(Name = "G", EmitDefaultValue = false)]
        public string Extensao {
            get { return extensao; }
            set {
                if(extensao == value) {
                    return;
                }

                extensao = value;
                OnPropertyChanged("Extensao");
            }
        }

        /// <summary>
        /// Comentários sobre o documento.
        /// </summary>
        private string comentarios = null;

        /// <summary>
        /// Null comments are left out of the serialized form and read back as null.
        /// </summary>
        [DataMember(Name = "H", EmitDefaultValue = false)]
        public string Comentarios {
            get { return comentarios; }
            set {
                if(comentarios == value) {
                    return;
                }

                comentarios = value;
                OnPropertyChanged("Comentarios");
            }
        }

        /// <summary>
        /// Faz as validações do DTO.
        /// </summary>
        public void Valida() {
            // Both checks run before throwing, so a DTO missing both name and type yields one
            // exception with two message lines.
            StringBuilder sb = new StringBuilder();
            if(String.IsNullOrEmpty(Nome)) {
                sb.AppendLine("Nome não informado!");
            }
            // Any id of 0 or less counts as not informed, e.g. a new DTO with IdTipoDeDocumento at
            // its default 0 fails here.
            if(IdTipoDeDocumento <= 0) {
                sb.AppendLine("Tipo de documento não informado!");
            }
            
            // The message is the joined lines, each ending in the newline added by AppendLine.
            if(sb.Length > 0) {
                throw new Exception(sb.ToString());
            }
        }

        /// <summary>
        /// Neither argument may be null. The timestamp array is shared by reference, so both
        /// instances then point at the same bytes.
        /// </summary>
        public static void Copia(PropriedadesDeDocumentoCompartilhadoDTO origem, PropriedadesDeDocumentoCompartilhadoDTO destino) {

            destino.Comentarios = origem.Comentarios;
            destino.Extensao = origem.Extensao;
            destino.Id = origem.Id;
            destino.IdPasta = origem.IdPasta;
            destino.IdTipoDeDocumento = origem.IdTipoDeDocumento;
            destino.Nome = origem.Nome;
            destino.NomeTipoDeDocumento = origem.NomeTipoDeDocumento;
            destino.TimeStamp = origem.TimeStamp;
        }
    }
}

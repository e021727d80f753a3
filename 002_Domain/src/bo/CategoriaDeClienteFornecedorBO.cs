/*
 * Holds a category record with an integer id, a row-version byte array, a name and an active flag.
 * Each setter except TimeStamp returns early when the value is unchanged and otherwise calls
 * OnPropertyChanged with the property name. Valida checks the name, and Copia and Clona copy all
 * four values through those setters.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

namespace Domain.bo {

    /// <summary>
    /// These strings are the serialized names, so renaming a C# property keeps the contract shape,
    /// while editing a name here changes it.
    /// </summary>
    [DataContract(Name = "DC072", Namespace = "")]
    public class CategoriaDeClienteFornecedorBO : BusinessObjectBase {

        private Int32 id;
        private byte[] timeStamp;
        private String nome;
        private Boolean ativa;

        [DataMember(Name = "A")]
        public Int32 Id {
            get { return id; }
            set {
                if(id == value)
                    return;

                id = value;
                OnPropertyChanged("Id");
            }
        }

        [DataMember(Name = "B")]
        public byte[] TimeStamp {
            get { return timeStamp; }
            // With no equality check, every assignment calls OnPropertyChanged, even when the same
            // array is assigned again.
            set { timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [DataMember(Name = "C")]
        public String Nome {
            get { return nome; }
            set {
                if(string.Equals(nome, value, StringComparison.Ordinal))
                    return;

                nome = value;
                OnPropertyChanged("Nome");
            }
        }

        [DataMember(Name = "D")]
        public Boolean Ativa {
            get { return ativa; }
            set {
                if(ativa == value)
                    return;
                ativa = value;
                OnPropertyChanged("Ativa");
            }
        }

        public void Valida() {

            // Messages accumulate so each failed check adds a line, and all are thrown together as
            // one Exception; a null or empty Nome produces one.
            StringBuilder erros = new StringBuilder();

            if (string.IsNullOrEmpty(Nome))
                erros.AppendLine("Nome não informado!");

            if (erros.Length > 0)
                throw new Exception(erros.ToString());
        }

        public static void Copia(CategoriaDeClienteFornecedorBO origem, CategoriaDeClienteFornecedorBO destino) {
            destino.Ativa = origem.Ativa;
            destino.Id = origem.Id;
            destino.Nome = origem.Nome;
            // Only the array reference is copied, so both instances share the same bytes.
            destino.TimeStamp = origem.TimeStamp;
        }

        public CategoriaDeClienteFornecedorBO Clona() {
            CategoriaDeClienteFornecedorBO c = new CategoriaDeClienteFornecedorBO();
            Copia(this, c);
            return c;
        }
    }
}

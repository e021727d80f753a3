/*
 * Holds Nome, Placa1 and Placa2 for serialization; each setter ignores a value equal to the
 * current one and otherwise stores it and raises the inherited change notification for that
 * property.
 */
using System.Runtime.Serialization;

namespace Domain.dto
{
    /// <summary>
    /// Serialized names come from these Name values rather than the C# identifiers, so renaming a
    /// property keeps the payload the same while editing a Name here changes it.
    /// </summary>
    [DataContract(Name = "DC146", Namespace = "")]
    public class MotoristaDTO : DTOBase
    {
        private string nome;

        private string placa1;

        private string placa2;

        [DataMember(Name = "A", EmitDefaultValue = false)]
        public string Nome
        {
            get
            {
                return this.nome;
            }

            set
            {
                // Ordinal comparison is case-sensitive: changing "abc" to "ABC" notifies, while
                // reassigning the same text does nothing.
                if (string.Equals(this.nome, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.nome = value;
                this.OnPropertyChanged("Nome");
            }
        }

        [DataMember(Name = "B", EmitDefaultValue = false)]
        public string Placa1
        {
            get
            {
                return this.placa1;
            }

            set
            {
                if (string.Equals(this.placa1, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.placa1 = value;
                this.OnPropertyChanged("Placa1");
            }
        }

        [DataMember(Name = "C", EmitDefaultValue = false)]
        public string Placa2
        {
            get
            {
                return this.placa2;
            }

            set
            {
                if (string.Equals(this.placa2, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.placa2 = value;
                this.OnPropertyChanged("Placa2");
            }
        }
    }
}

/*
 * Bindable entity with an integer id, a byte-array time stamp, an optional IdPasta and a name,
 * serialized by data contract under the short member names given. Each setter stores the value and
 * raises PropertyChanged with the property's name. All setters except TimeStamp return early when
 * the value is unchanged, so bound views refresh only on real changes. Valida is the check to run
 * before the folder is used and throws a single exception carrying the message.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using System.ComponentModel;

namespace Domain.bo
{
    [DataContract(Name = "DC124")]
    public class Pasta : INotifyPropertyChanged
    {
        int id;
        [DataMember(Name="A")]
        public int Id
        {
            get { return id; }
            set
            {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        byte[] timeStamp;
        /// <summary>
        /// With EmitDefaultValue false, a null array is left out of the serialized data instead of
        /// being written as nil.
        /// </summary>
        [DataMember(Name="B", EmitDefaultValue = false)]
        public byte[] TimeStamp
        {
            get { return timeStamp; }
            set{
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        int? idPasta;
        /// <summary>
        /// A null IdPasta is omitted from the serialized data rather than written out.
        /// </summary>
        [DataMember(Name="C", EmitDefaultValue = false)]
        public int? IdPasta
        {
            get { return idPasta; }
            set
            {
                if (idPasta == value) return;
                idPasta = value;
                OnPropertyChanged("IdPasta");
            }
        }

        string nome;
        [DataMember(Name="D")]
        public string Nome
        {
            get { return nome; }
            set
            {
                // The comparison is ordinal and case-sensitive, so a change of letter case alone
                // still counts as a change and notifies.
                if (string.Equals(nome, value, StringComparison.Ordinal)) return;
                nome = value;
                OnPropertyChanged("Nome");
            }
        }

        public void Valida()
        {
            var errMessageBuilder = new StringBuilder();

            // Only a null or empty name fails; a name made of spaces passes.
            if (String.IsNullOrEmpty(Nome)) errMessageBuilder.AppendLine("É necessário informar o nome da pasta!");

            if (errMessageBuilder.Length > 0) throw new Exception(errMessageBuilder.ToString());
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The delegate is copied to a local so that a subscriber removed between the null
            // check and the call cannot cause a null reference.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}

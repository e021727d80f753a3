/*
 * Holds one rainfall entry for a farm on a date, with a list of per-gauge readings, and raises
 * change notifications through the inherited OnPropertyChanged whenever a property really changes.
 * Each setter skips both the assignment and the notification when the new value equals the stored
 * one. The nested Item type carries the serialized per-gauge fields. Valida walks the item list to
 * reject out-of-range readings in one pass, throwing a single exception that lists every offending
 * gauge.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Domain.bo
{
    public class LancamentoDeChuvasBO : dto.DTOBase
    {
        #region Atributos
        private DateTime data;
        private int idFazenda;
        private List<Item> itens;
        private string nomeDaFazenda;
        #endregion


        #region Propriedades volateis
        public DateTime Data
        {
            get { return data; }
            set
            {
                // DateTime.Equals looks only at ticks, so a value that differs from the stored one
                // only in Kind is ignored. An accepted value is relabelled as Utc without shifting
                // its clock time: 10:00 local stays 10:00, now marked UTC.
                if (DateTime.Equals(data, value))
                    return;
                data = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("Data");
            }
        }

        public int IdFazenda
        {
            get { return idFazenda; }
            set
            {
                if (idFazenda == value)
                    return;

                idFazenda = value;
                OnPropertyChanged("IdFazenda");
            }
        }

        public List<Item> Itens
        {
            get { return itens; }
            set
            {
                // Lists are compared by reference, so assigning another instance with the same
                // items still notifies, while adding to the current list notifies nothing.
                if (itens == value)
                    return;

                itens = value;
                OnPropertyChanged("Itens");
            }
        }

        public string NomeDaFazenda
        {
            get { return nomeDaFazenda; }
            set
            {
                if (string.Equals(nomeDaFazenda, value, StringComparison.Ordinal))
                    return;

                nomeDaFazenda = value;
                OnPropertyChanged("NomeDaFazenda");
            }
        }
        #endregion

        /// <summary>
        /// Serialized under the contract name DC144 with an empty namespace. Because every member
        /// sets EmitDefaultValue to false, a zero Id or IdPluviometro and a null TimeStamp, Valor
        /// or name are left out of the output.
        /// </summary>
        [global::System.Runtime.Serialization.DataContract(Name = "DC144", Namespace = "")]
        public class Item : dto.DTOBase
        {
          #region Propriedades volateis
            [global::System.Runtime.Serialization.DataMember(Name = "A", EmitDefaultValue=false)]
            public int Id
            {
                get { return id; }
                set
                {
                    if (id == value)
                        return;

                    id = value;
                    OnPropertyChanged("Id");
                }
            }

            [global::System.Runtime.Serialization.DataMember(Name = "B", EmitDefaultValue = false)]
            public byte[] TimeStamp
            {
                get { return timeStamp; }
                set
                {
                    // Byte arrays get no equality check here, so every assignment raises the
                    // notification, even when the same array is assigned again.
                    timeStamp = value;
                    OnPropertyChanged("TimeStamp");
                }
            }

            [global::System.Runtime.Serialization.DataMember(Name = "C", EmitDefaultValue = false)]
            public int IdPluviometro
            {
                get { return idPluviometro; }
                set
                {
                    if (idPluviometro == value)
                        return;

                    idPluviometro = value;
                    OnPropertyChanged("IdPluviometro");
                }
            }

            [global::System.Runtime.Serialization.DataMember(Name = "D", EmitDefaultValue = false)]
            public int? Valor
            {
                get { return valor; }
                set
                {
                    if (Nullable<int>.Equals(valor, value))
                        return;

                    valor = value;
                    OnPropertyChanged("Valor");
                }
            }

            [global::System.Runtime.Serialization.DataMember(Name = "F", EmitDefaultValue = false)]
            public string NomeDoPluviometro
            {
                get { return nomeDoPluviometro; }
                set
                {
                    if (string.Equals(nomeDoPluviometro, value, StringComparison.Ordinal))
                        return;

                    nomeDoPluviometro = value;
                    OnPropertyChanged("NomeDoPluviometro");
                }
            }
          #endregion

            #region Atributos
            private int id;
            private byte[] timeStamp;
            private int idPluviometro;
            private int? valor;
            private string nomeDoPluviometro;
            #endregion
        }

        #region Regras
        public void Valida()
        {
            StringBuilder mensagens = new StringBuilder();

            // Itens must be set before calling, since the loop dereferences it directly.
            foreach (var item in Itens)
            {
                // Lifted comparisons on a null Valor are both false, so an empty reading passes.
                // The accepted range is 0 to 300 inclusive: 300 passes, while 301 or -1 adds a
                // line naming the gauge.
                if (item.Valor < 0 || item.Valor > 300)
                    mensagens.AppendLine(string.Format("Valor fora de faixa para o pluviômetro {0}!", item.NomeDoPluviometro));
            }

            if (mensagens.Length > 0)
            {
                throw new Exception(mensagens.ToString());
            }
        }
        #endregion
    }
}

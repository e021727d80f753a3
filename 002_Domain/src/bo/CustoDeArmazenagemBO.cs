/*
 * Holds storage costs for one storage location, stock item and Quinzena, together with quantities
 * such as entries, exits, stock, calculation base and technical loss. It is serialized as a data
 * contract under short member names. Every setter returns early when the value is unchanged, so
 * PropertyChanged fires only on a real change. CustoTotal is computed on each read from the two
 * cost fields. GetHashCode builds a text key from the location, the item and the Quinzena's year,
 * month and number.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using Domain.type;

namespace Domain.bo
{
    [DataContract(Name = "DC077", Namespace = "")]
    public class CustoDeArmazenagemBO : INotifyPropertyChanged 
    {
        private int id;
        private int idLocalDeArmazenagem;
        private int idItemDeEstoque;
        private Quinzena quinzena;
        private int entradas;
        private int saidas;
        private int estoque;
        private int baseDeCalculo;
        private int quebraTecnica;
        private decimal custoRecepcao;
        private decimal custoArmazenagem;
        private int? idMovimentoQuebraTecnica;

        [DataMember(Name="A")]
        public int Id
        {
            get { return this.id; }
            set
            {
                if (this.id == value) return;
                this.id = value;
                OnPropertyChanged("Id");
            }
        }

        [DataMember(Name="B")]
        public int IdLocalDeArmazenagem
        {
            get { return this.idLocalDeArmazenagem; }
            set
            {
                if (this.idLocalDeArmazenagem == value) return;
                this.idLocalDeArmazenagem = value;
                OnPropertyChanged("IdLocalDeArmazenagem");
            }
        }

        [DataMember(Name="C")]
        public int IdItemDeEstoque
        {
            get { return this.idItemDeEstoque; }
            set
            {
                if (this.idItemDeEstoque == value) return;
                this.idItemDeEstoque = value;
                OnPropertyChanged("IdItemDeEstoque");
            }
        }

        [DataMember(Name="D")]
        public Quinzena Quinzena
        {
            get { return this.quinzena; }
            set
            {
                // Quinzena is compared by reference, so assigning a distinct instance with the
                // same contents still stores it and raises a notification.
                if (ReferenceEquals(this.quinzena, value)) return;
                this.quinzena = value;
                OnPropertyChanged("Quinzena");
            }
        }

        [DataMember(Name="E")]
        public int Entradas
        {
            get { return this.entradas; }
            set
            {
                if (this.entradas == value) return;
                this.entradas = value;
                OnPropertyChanged("Entradas");
            }
        }

        [DataMember(Name="F")]
        public int Saidas
        {
            get { return this.saidas; }
            set
            {
                if (this.saidas == value) return;
                this.saidas = value;
                OnPropertyChanged("Saidas");
            }
        }

        [DataMember(Name="G")]
        public int Estoque
        {
            get { return this.estoque; }
            set
            {
                if (this.estoque == value) return;
                this.estoque = value;
                OnPropertyChanged("Estoque");
            }
        }

        [DataMember(Name="H")]
        public int BaseDeCalculo
        {
            get { return this.baseDeCalculo; }
            set
            {
                if (this.baseDeCalculo == value) return;
                this.baseDeCalculo = value;
                OnPropertyChanged("BaseDeCalculo");
            }
        }

        [DataMember(Name="I")]
        public int QuebraTecnica
        {
            get { return this.quebraTecnica; }
            set
            {
                if (this.quebraTecnica == value) return;
                this.quebraTecnica = value;
                OnPropertyChanged("QuebraTecnica");
            }
        }

        [DataMember(Name="J")]
        public decimal CustoRecepcao
        {
            get { return this.custoRecepcao; }
            set
            {
                // decimal.Equals compares numeric value, so setting 1.00 over 1.0 stores nothing
                // and raises nothing.
                if (decimal.Equals(this.custoRecepcao, value)) return;
                this.custoRecepcao = value;
                // CustoTotal has no setter, so its name is raised here to let bound views refresh
                // the derived sum whenever one of its parts changes.
                OnPropertyChanged("CustoTotal");
                OnPropertyChanged("CustoRecepcao");
            }
        }

        [DataMember(Name="K")]
        public decimal CustoArmazenagem
        {
            get { return this.custoArmazenagem; }
            set
            {
                if (decimal.Equals(this.custoArmazenagem, value)) return;
                this.custoArmazenagem = value;
                OnPropertyChanged("CustoTotal");
                OnPropertyChanged("CustoArmazenagem");
            }
        }

        [DataMember(Name="L")]
        public int? IdMovimentoQuebraTecnica
        {
            get { return this.idMovimentoQuebraTecnica; }
            set
            {
                // Nullable.Equals treats two nulls as equal, so assigning null over null raises
                // nothing.
                if (Nullable.Equals(this.idMovimentoQuebraTecnica, value)) return;
                this.idMovimentoQuebraTecnica = value;
                OnPropertyChanged("IdMovimentoQuebraTecnica");
            }
        }

        /// <summary>
        /// This has no DataMember attribute, so it is not serialized and is recalculated on every
        /// read. For example, CustoRecepcao 10.50 plus CustoArmazenagem 4.25 gives 14.75.
        /// </summary>
        public decimal CustoTotal
        {
            get { return this.CustoRecepcao + this.CustoArmazenagem; }
        }

        public override int GetHashCode()
        {
            // The key pads each part to a fixed width: location 7 and item 42 give "007" and
            // "00042", followed by a four-digit year, a two-digit month and a one-digit number.
            // Quinzena must be set, because a null Quinzena throws NullReferenceException here.
            return (IdLocalDeArmazenagem.ToString("000") +
                    IdItemDeEstoque.ToString("00000") +
                    Quinzena.Ano.ToString("0000") +
                    Quinzena.Mes.ToString("00") +
                    Quinzena.Numero.ToString("0")).GetHashCode();
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// This is virtual so subclasses can intercept or extend notification. Every setter in this
        /// class routes through it.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

    }
}

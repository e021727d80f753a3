/*
 * Bindable input for recording technical losses. One header holds the date, stock item,
 * percentage, accounting account, cost centre and year id, and owns a list of Item rows, one per
 * storage location and lot. Every setter returns early when the new value equals the stored one
 * and only otherwise calls OnPropertyChanged with the property's name. Listeners are therefore
 * told only of real changes. Each Item can also carry the QuebraTecnica entity it maps to, which
 * is kept out of data-contract serialization.
 */
namespace Domain.dto
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Domain.bo;
    using Domain.entity;
    
    /// <summary>
    /// Change notification comes from BusinessObjectBase.OnPropertyChanged. Each string passed must
    /// match its property name exactly, or bound listeners watching that name will not react.
    /// </summary>
    public class LancamentoDeQuebrasTecnicasDTO : BusinessObjectBase
    {
        private DateTime data;
        private int idItemDeEstoque;
        private decimal percentagem;
        private int idContaContabil;
        private int idCentroDeCusto;
        private int idAnoAgricola;
        private List<Item> itens;

        public DateTime Data
        {
            get { return data; }
            set
            {
                // DateTime.Equals compares ticks only, so a value that differs from the stored one
                // only in Kind raises no notification.
                if (DateTime.Equals(data, value))
                    return;
                data = value;
                this.OnPropertyChanged("Data");
            }
        }

        public int IdItemDeEstoque
        {
            get { return idItemDeEstoque; }
            set
            {
                if (idItemDeEstoque == value)
                    return;
                idItemDeEstoque = value;
                this.OnPropertyChanged("IdItemDeEstoque");
            }
        }

        public decimal Percentagem
        {
            get { return percentagem; }
            set
            {
                // decimal.Equals compares numeric value, so setting 5.00m over 5m is treated as no
                // change and raises nothing.
                if (decimal.Equals(percentagem, value))
                    return;
                percentagem = value;
                this.OnPropertyChanged("Percentagem");
            }
        }

        public int IdContaContabil
        {
            get { return idContaContabil; }
            set
            {
                if (idContaContabil == value)
                    return;
                idContaContabil = value;
                this.OnPropertyChanged("IdContaContabil");
            }
        }

        public int IdCentroDeCusto
        {
            get { return idCentroDeCusto; }
            set
            {
                if (idCentroDeCusto == value)
                    return;
                idCentroDeCusto = value;
                this.OnPropertyChanged("IdCentroDeCusto");
            }
        }

        public int IdAnoAgricola
        {
            get { return idAnoAgricola; }
            set
            {
                if (idAnoAgricola == value)
                    return;
                idAnoAgricola = value;
                this.OnPropertyChanged("IdAnoAgricola");
            }
        }

        public List<Item> Itens
        {
            get { return itens; }
            set
            {
                // Reference comparison: assigning a different list with the same contents still
                // notifies. Adding or removing items in the current list raises nothing here.
                if (itens == value)
                    return;
                itens = value;
                this.OnPropertyChanged("Itens");
            }
        }

        /// <summary>
        /// One row of the loss entry. It holds the stock on hand, the loss percentage and the loss
        /// quantity side by side. None of its setters derives QuantidadeQuebra from the other two
        /// values, so whatever fills the row sets them consistently.
        /// </summary>
        public class Item : BusinessObjectBase
        {
            private int id;
            private int idLocalDeArmazenagem;
            private string numeroDoLote;
            private decimal quantidadeEmEstoque;
            private decimal percentagemQuebra;
            private decimal quantidadeQuebra;
            private QuebraTecnica entity;

            public int Id
            {
                get { return id; }
                set
                {
                    if (id == value)
                        return;
                    id = value;
                    this.OnPropertyChanged("Id");
                }
            }

            public int IdLocalDeArmazenagem
            {
                get { return idLocalDeArmazenagem; }
                set
                {
                    if (idLocalDeArmazenagem == value)
                        return;
                    idLocalDeArmazenagem = value;
                    this.OnPropertyChanged("IdLocalDeArmazenagem");
                }
            }

            public string NumeroDoLote
            {
                get { return numeroDoLote; }
                set
                {
                    // Ordinal comparison is case-sensitive, so changing "a1" to "A1" counts as a
                    // change and notifies.
                    if (string.Equals(numeroDoLote, value, StringComparison.Ordinal))
                        return;
                    numeroDoLote = value;
                    this.OnPropertyChanged("NumeroDoLote");
                }
            }

            public decimal QuantidadeEmEstoque
            {
                get { return quantidadeEmEstoque; }
                set
                {
                    if (decimal.Equals(quantidadeEmEstoque, value))
                        return;
                    quantidadeEmEstoque = value;
                    this.OnPropertyChanged("QuantidadeEmEstoque");
                }
            }

            public decimal PercentagemQuebra
            {
                get { return percentagemQuebra; }
                set
                {
                    if (decimal.Equals(percentagemQuebra, value))
                        return;
                    percentagemQuebra = value;
                    this.OnPropertyChanged("PercentagemQuebra");
                }
            }

            public decimal QuantidadeQuebra
            {
                get { return quantidadeQuebra; }
                set
                {
                    if (decimal.Equals(quantidadeQuebra, value))
                        return;
                    quantidadeQuebra = value;
                    this.OnPropertyChanged("QuantidadeQuebra");
                }
            }

            /// <summary>
            /// IgnoreDataMember keeps the entity out of data-contract serialization, so it is lost
            /// when the row crosses a serialization boundary and must be reattached on the other
            /// side.
            /// </summary>
            [IgnoreDataMember]
            public QuebraTecnica Entity
            {
                get { return entity; }
                set
                {
                    // Casting both sides to object forces a reference check, even if QuebraTecnica
                    // defines its own == operator.
                    if ((object)entity == (object)value)
                        return;
                    entity = value;
                    this.OnPropertyChanged("Entity");
                }
            }
        }
    }
}

/*
 * Maps a unit-of-measure table row through LINQ to SQL. It holds an abbreviation, an optional base
 * unit id, a multiple and an optional factor for converting to kilograms. Every property stores a
 * private field and reports changes through the base class OnPropertyChanged. All of them except
 * TimeStamp skip both the assignment and the notification when the value is unchanged.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    /// <summary>
    /// With no Name given, LINQ to SQL uses the class name as the table name.
    /// </summary>
    [Table]
    public class UnidadeDeMedida : BasicEntity
    {
        private int id;
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get 
            {
                return this.id;
            }
            set
            {
                if (this.id == value)
                    return;
                this.id = value;
                this.OnPropertyChanged("Id");
            }
        }

        private byte[] timeStamp;
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return this.timeStamp; }
            set
            {
                this.timeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        private string abreviatura;
        [Column]
        public string Abreviatura
        {
            get { return this.abreviatura; }
            set
            {
                if (String.Equals(this.abreviatura, value, StringComparison.Ordinal))
                    return;
                this.abreviatura = value;
                this.OnPropertyChanged("Abreviatura");
            }
        }

        private Int32? idUnidadeBasica;
        [Column(CanBeNull = true)]
        public Int32? IdUnidadeBasica 
        {
            get { return this.idUnidadeBasica; }
            set
            {
                // With nullable arguments this resolves to the object-level static Equals. Two
                // nulls, or two equal numbers, count as no change.
                if (Int32.Equals(this.idUnidadeBasica, value))
                    return;
                this.idUnidadeBasica = value;
                this.OnPropertyChanged("IdUnidadeBasica");
            }
        }

        /// <summary>
        /// New instances start with a multiple of 1 rather than 0. Assigning 1 to a fresh object
        /// therefore raises no notification.
        /// </summary>
        private decimal multiplo = 1;
        [Column]
        public decimal Multiplo
        {
            get { return this.multiplo; }
            set
            {
                if (Decimal.Equals(this.multiplo, value))
                    return;
                this.multiplo = value;
                this.OnPropertyChanged("Multiplo");
            }
        }

        private decimal? fatorDeConversaoParaKg;
        [Column]
        public decimal? FatorDeConversaoParaKg
        {
            get { return this.fatorDeConversaoParaKg; }
            set
            {
                // Decimal equality ignores scale, so replacing 1.0 with 1.00 is not a change and
                // raises no notification. Two nulls are also equal.
                if (Decimal.Equals(this.fatorDeConversaoParaKg, value))
                    return;
                this.fatorDeConversaoParaKg = value;
                this.OnPropertyChanged("FatorDeConversaoParaKg");
            }
        }
    }

    
    
}

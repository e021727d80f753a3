/*
 * Maps an agricultural budget version row through LINQ to SQL, tying a version to an agricultural
 * year id and a level string. The public constants list the level values the rest of the program
 * can use for Nivel. Each property stores a private field and notifies through the base class
 * OnPropertyChanged. All of them except TimeStamp skip the notification when the value is
 * unchanged.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    /// <summary>
    /// Controla as alterações de versões de orçamentos. 
    /// </summary>
    [Table]
    public class VersaoDeOrcamentoAgricola : BasicEntity
    {
        /// <summary>
        /// These are candidate values for Nivel, but the setter does not check against them. Any
        /// string, including one outside this list, is stored as given.
        /// </summary>
        public const string TATICO = "TATICO";
        public const string OPERACIONAL = "OPERACIONAL";
        public const string AREA = "AREA";
        public const string RECEITA = "RECEITA";
        public const string SELECIONE = "";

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

        private int idAnoAgricola;
        [Column]
        public int IdAnoAgricola
        {
            get { return this.idAnoAgricola; }
            set
            {
                if (this.idAnoAgricola == value)
                    return;
                this.idAnoAgricola = value;
                this.OnPropertyChanged("IdAnoAgricola");
            }
        }

        private string nivel;
        /// <summary>
        /// Tras o que representa a versão
        /// </summary>
        [Column]
        public string Nivel
        {
            get { return this.nivel; }
            set
            {
                // The comparison is ordinal and case-sensitive, so "tatico" and TATICO are
                // different levels here.
                if (System.String.Equals(this.nivel, value, StringComparison.Ordinal))
                    return;
                this.nivel = value;
                this.OnPropertyChanged("Nivel");
            }
        }
    }
}

/*
 * Maps a crop-variety table row through LINQ to SQL. The row holds a name, the id of its crop, an
 * active flag stored as an int, and an integer cycle. Each property keeps a private field and
 * reports changes through the base class OnPropertyChanged. All of them except TimeStamp skip the
 * notification when the value is unchanged. Unlike Usuario, there is no constructor, so a new
 * variety starts with Ativo false.
 */
using System.Data.Linq.Mapping;
using System;

namespace Domain.entity
{
    [Table]
    public class Variedade : BasicEntity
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

        private string nome;
        [Column]
        public string Nome
        {
            get { return this.nome; }
            set 
            {
                // The comparison is ordinal, so "Soja" replacing "soja" counts as a change and
                // notifies.
                if (String.Equals(this.nome, value, StringComparison.Ordinal))
                    return;
                this.nome = value;
                this.OnPropertyChanged("Nome");
            }
        }

        private int idCultura;
        [Column]
        public int IdCultura
        {
            get { return this.idCultura; }
            set
            {
                if (this.idCultura == value)
                    return;
                this.idCultura = value;
                this.OnPropertyChanged("IdCultura");
            }
        }

        private bool ativo;
        /// <summary>
        /// The bool is persisted as an int column.
        /// </summary>
        [Column(DbType="int")]
        public bool Ativo 
        {
            get { return this.ativo; }
            set
            {
                if (this.ativo == value)
                    return;
                this.ativo = value;
                this.OnPropertyChanged("Ativo");
            }
        }

        private int ciclo;
        /// <summary>
        /// The empty parentheses are the same as a plain Column attribute. The column name comes
        /// from the property name.
        /// </summary>
        [Column()]
        public int Ciclo
        {
            get { return this.ciclo; }
            set
            {
                if (this.ciclo == value)
                    return;
                this.ciclo = value;
                this.OnPropertyChanged("Ciclo");
            }
        }
    }
}

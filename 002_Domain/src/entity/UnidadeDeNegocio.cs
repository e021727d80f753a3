/*
 * Maps a business-unit table row through LINQ to SQL. The row holds a name and an optional
 * parent-unit id, so units can form a hierarchy. Caption returns Nome, which is why a change to
 * Nome also notifies Caption. NomeDaUnidadeMae is a settable property without a column mapping: it
 * is not loaded or saved by LINQ to SQL, and it reads as an empty string until something assigns
 * it.
 */
using System.Data.Linq.Mapping;
using System;

namespace Domain.entity
{
    [Table]
    public class UnidadeDeNegocio : BasicEntity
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
                if (System.String.Equals(this.nome, value, StringComparison.Ordinal))
                    return;
                this.nome = value;
                // Caption is computed from Nome, so bindings to Caption must be told to refresh
                // whenever Nome changes.
                this.OnPropertyChanged("Caption");
                this.OnPropertyChanged("Nome");
            }
        }

        /// <summary>
        /// Null means the unit has no parent. A value holds the Id of another unit.
        /// </summary>
        private Int32? idUnidadeMae;
        [Column]
        public Int32? IdUnidadeMae
        {
            get { return this.idUnidadeMae; }
            set
            {
                if (System.Nullable.Equals(this.idUnidadeMae, value))
                    return;
                this.idUnidadeMae = value;
                this.OnPropertyChanged("IdUnidadeMae");
            }
        }

        public override string Caption
        {
            get
            {
                return this.Nome;
            }
        }

        private string nomeDaUnidadeMae;
        public string NomeDaUnidadeMae
        {
            get
            {
                // The getter returns an empty string instead of null. Display code reading it
                // never gets null, even though the field itself may be null.
                return this.nomeDaUnidadeMae ?? string.Empty;
            }
            set
            {
                if (String.Equals(this.nomeDaUnidadeMae, value, StringComparison.Ordinal))
                    return;
                this.nomeDaUnidadeMae = value;
                this.OnPropertyChanged("NomeDaUnidadeMae");
            }
        }
    }
}

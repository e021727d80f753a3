/*
 * Maps one row of the ArquivoDeRetornoDeCobranca table through LINQ to SQL attributes. Each row
 * holds a generated key, a row version, three int references, a text Nome and two DateTime values.
 * Every setter except TimeStamp compares the new value with its backing field first. Only on a
 * difference does it store the value and call OnPropertyChanged with the property's name, so
 * assigning an equal value leaves the entity and its notifications untouched.
 */
using RENRAVO.Infra;
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    /// <summary>
    /// With no Name given, LINQ to SQL takes the table name from the class name, so renaming the
    /// class changes the table it reads and writes.
    /// </summary>
    [Table]
    public class ArquivoDeRetornoDeCobranca : BasicEntity
    {
        #region Atributos

        private int _Id;

        private byte[] _TimeStamp;

        private int _IdContaCorrente;

        private int _Sequencia;

        private string _Nome;

        private DateTime _DataDaGravacao;

        private DateTime _DataDaImportacao;

        private int _IdUsuario;

        #endregion Atributos

        /// <summary>
        /// The database creates this key on insert, and LINQ to SQL copies it back here after
        /// SubmitChanges; the override replaces BasicEntity's Id member.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return this._Id; }
            set
            {
                if (this._Id != value)
                {
                    this._Id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Marked as the version column, so LINQ to SQL uses it to detect conflicting updates and
        /// refreshes it after writes. The setter skips the equality test because != on byte[] only
        /// compares references, so every assignment notifies.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return this._TimeStamp; }
            set
            {
                this._TimeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        [Column()]
        public int IdContaCorrente
        {
            get { return this._IdContaCorrente; }
            set
            {
                if (this._IdContaCorrente != value)
                {
                    this._IdContaCorrente = value;
                    this.OnPropertyChanged("IdContaCorrente");
                }
            }
        }

        [Column()]
        public int Sequencia
        {
            get { return this._Sequencia; }
            set
            {
                if (this._Sequencia != value)
                {
                    this._Sequencia = value;
                    this.OnPropertyChanged("Sequencia");
                }
            }
        }

        [Column()]
        public string Nome
        {
            get { return this._Nome; }
            set
            {
                // Ordinal, case-sensitive comparison that accepts null on either side: changing
                // "a" to "A" notifies, while null replacing null does not.
                if (!String.Equals(this._Nome, value, StringComparison.Ordinal))
                {
                    this._Nome = value;
                    this.OnPropertyChanged("Nome");
                }
            }
        }

        [Column()]
        public DateTime DataDaGravacao
        {
            get { return this._DataDaGravacao; }
            set
            {
                // DateTime equality compares ticks only, so a value with the same ticks but a
                // different Kind counts as unchanged and is not stored.
                if (this._DataDaGravacao != value)
                {
                    this._DataDaGravacao = value;
                    this.OnPropertyChanged("DataDaGravacao");
                }
            }
        }

        [Column()]
        public DateTime DataDaImportacao
        {
            get { return this._DataDaImportacao; }
            set
            {
                if (this._DataDaImportacao != value)
                {
                    this._DataDaImportacao = value;
                    this.OnPropertyChanged("DataDaImportacao");
                }
            }
        }

        [Column()]
        public int IdUsuario
        {
            get { return this._IdUsuario; }
            set
            {
                if (this._IdUsuario != value)
                {
                    this._IdUsuario = value;
                    this.OnPropertyChanged("IdUsuario");
                }
            }
        }

    }
}

/*
 * Maps the TipoDeOcorrenciaDeCobranca table through LINQ to SQL. Beside the generated key and
 * version stamp, each row holds four text columns: CodigoDoBanco, CodigoDaOcorrencia, Descricao
 * and Significado. Every text setter uses the same ordinal comparison, which accepts null, and
 * calls OnPropertyChanged only on a real change.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using RENRAVO.Infra;

namespace Domain.entity
{
    /// <summary>
    /// The mapped table name comes from the class name, since no Name is given.
    /// </summary>
    [Table]
    public class TipoDeOcorrenciaDeCobranca : BasicEntity
    {
        #region Atributos

        private int _Id;

        private byte[] _TimeStamp;

        private string _CodigoDoBanco;

        private string _CodigoDaOcorrencia;

        private string _Descricao;

        private string _Significado;

        #endregion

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
        /// Assigned and announced without comparison, because != on arrays only tests whether both
        /// refer to the same array.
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

        /// <summary>
        /// Codes are kept as strings, so "01" and "1" are different values and leading zeros are
        /// preserved.
        /// </summary>
        [Column()]
        public string CodigoDoBanco
        {
            get { return this._CodigoDoBanco; }
            set
            {
                if (!String.Equals(this._CodigoDoBanco, value, StringComparison.Ordinal))
                {
                    this._CodigoDoBanco = value;
                    this.OnPropertyChanged("CodigoDoBanco");
                }
            }
        }

        [Column()]
        public string CodigoDaOcorrencia
        {
            get { return this._CodigoDaOcorrencia; }
            set
            {
                // Case-sensitive ordinal check, so "a1" replacing "A1" is stored and announced.
                if (!String.Equals(this._CodigoDaOcorrencia, value, StringComparison.Ordinal))
                {
                    this._CodigoDaOcorrencia = value;
                    this.OnPropertyChanged("CodigoDaOcorrencia");
                }
            }
        }

        [Column()]
        public string Descricao
        {
            get { return this._Descricao; }
            set
            {
                if (!String.Equals(this._Descricao, value, StringComparison.Ordinal))
                {
                    this._Descricao = value;
                    this.OnPropertyChanged("Descricao");
                }
            }
        }

        /// <summary>
        /// Like Descricao, this accepts any text or null; only a value equal to the current one,
        /// including null replacing null, is skipped.
        /// </summary>
        [Column()]
        public string Significado
        {
            get { return this._Significado; }
            set
            {
                if (!String.Equals(this._Significado, value, StringComparison.Ordinal))
                {
                    this._Significado = value;
                    this.OnPropertyChanged("Significado");
                }
            }
        }
    }
}

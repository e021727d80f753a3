/*
 * Maps a Cfop record to the Cfop table through LINQ to SQL and raises a change notification for
 * each property that actually changes. The database does not generate the key, so whoever creates
 * a record sets Id. The boolean flags are stored in smallint columns, and TimeStamp is the row
 * version.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "Cfop")]
    public class CfopEntity : BasicEntity
    {
        private int idField;

        /// <summary>
        /// Without IsDbGenerated, the value set here is the key that gets inserted, so two new
        /// records with the same Id collide on insert.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public override int Id
        {
            get { return this.idField; }
            set
            {
                if (idField != value)
                {
                    this.idField = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        private byte[] timeStampField;

        /// <summary>
        /// Version column that LINQ to SQL uses to detect concurrent updates. The setter raises a
        /// notification on every assignment, with no equality check.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return this.timeStampField;
            }
            set
            {
                this.timeStampField = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        private string nomeField;

        [Column]
        public string Nome
        {
            get { return this.nomeField; }
            set
            {
                // The string != operator compares content, so assigning an equal string raises
                // nothing.
                if (this.nomeField != value)
                {
                    this.nomeField = value;
                    this.OnPropertyChanged("Nome");
                }
            }
        }

        private bool foraDoEstadoField;

        /// <summary>
        /// Declares the column as smallint for a bool property. The four flags below share this
        /// mapping and the same only-on-change notification rule.
        /// </summary>
        [Column(DbType="smallint")]
        public bool ForaDoEstado
        {
            get { return this.foraDoEstadoField; }
            set
            {
                if (this.foraDoEstadoField != value)
                {
                    this.foraDoEstadoField = value;
                    this.OnPropertyChanged("ForaDoEstado");
                }
            }
        }

        private bool utilizavelEmNfSeField;

        [Column(DbType="smallint")]
        public bool UtilizavelEmNFSe
        {
            get { return this.utilizavelEmNfSeField; }
            set
            {
                if (this.utilizavelEmNfSeField != value)
                {
                    this.utilizavelEmNfSeField = value;
                    this.OnPropertyChanged("UtilizavelEmNFSe");
                }
            }
        }

        private bool creditoDeIcmsField;

        [Column(DbType="smallint")]
        public bool CreditoIcms
        {
            get { return this.creditoDeIcmsField; }
            set
            {
                if (this.creditoDeIcmsField != value)
                {
                    this.creditoDeIcmsField = value;
                    this.OnPropertyChanged("CreditoIcms");
                }
            }
        }

        private bool creditoDeIcmsStField;

        [Column(DbType="smallint")]
        public bool CreditoIcmsST
        {
            get { return this.creditoDeIcmsStField; }
            set
            {
                if (this.creditoDeIcmsStField != value)
                {
                    this.creditoDeIcmsStField = value;
                    this.OnPropertyChanged("CreditoIcmsST");
                }
            }
        }

        private bool creditoDeIpiField;

        [Column(DbType="smallint")]
        public bool CreditoIpi
        {
            get { return this.creditoDeIpiField; }
            set
            {
                if (this.creditoDeIpiField != value)
                {
                    this.creditoDeIpiField = value;
                    this.OnPropertyChanged("CreditoIpi");
                }
            }
        }

        /// <summary>
        /// Free text with the same change rule as Nome.
        /// </summary>
        private string naturezaField;

        [Column]
        public string Natureza
        {
            get { return this.naturezaField; }
            set
            {
                if (this.naturezaField != value)
                {
                    this.naturezaField = value;
                    this.OnPropertyChanged("Natureza");
                }
            }
        }
    }
}

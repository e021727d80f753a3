/*
 * Maps one table row that pairs two integer ids, IdRequisicaoDeMaterial and IdOrdemDeServico, with
 * its own database-generated key and version column. Each setter raises OnPropertyChanged after it
 * stores a new value; TimeStamp raises it on every assignment, while the other setters skip equal
 * values.
 */
namespace Domain.entity
{
    using System.Data.Linq.Mapping;

    [Table]
    public class OrdemDeServicoDeRequisicaoDeMaterial : BasicEntity
    {
        private int id;
        private byte[] timeStamp;
        private int idRequisicaoDeMaterial;
        private int idOrdemDeServico;

        /// <summary>
        /// The database supplies the key on insert, so it is zero until the row is saved.
        /// </summary>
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
                {
                    return;
                }

                this.id = value;
                this.OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Row version column; its setter has no equality guard and always notifies.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return this.timeStamp;
            }

            set
            {
                this.timeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdRequisicaoDeMaterial
        {
            get
            {
                return this.idRequisicaoDeMaterial;
            }

            set
            {
                if (this.idRequisicaoDeMaterial == value)
                {
                    return;
                }

                this.idRequisicaoDeMaterial = value;
                this.OnPropertyChanged("IdRequisicaoDeMaterial");
            }
        }

        /// <summary>
        /// No check is made that this id matches an existing row; any int is stored.
        /// </summary>
        [Column]
        public int IdOrdemDeServico
        {
            get
            {
                return this.idOrdemDeServico;
            }

            set
            {
                if (this.idOrdemDeServico == value)
                {
                    return;
                }

                this.idOrdemDeServico = value;
                this.OnPropertyChanged("IdOrdemDeServico");
            }
        }
    }
}

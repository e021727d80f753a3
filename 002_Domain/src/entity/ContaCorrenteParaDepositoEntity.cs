/*
 * Maps one row of the ContaCorrenteParaDeposito table for LINQ to SQL, holding an IdEmpresa and an
 * IdContaCorrente beside the key and row version. Each setter stores the value and then calls the
 * inherited OnPropertyChanged with its own property name, returning early when an integer is
 * unchanged.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "ContaCorrenteParaDeposito")]
    public class ContaCorrenteParaDepositoEntity : BasicEntity
    {
        private int id;
        private byte[] timeStamp;
        private int idEmpresa;
        private int idContaCorrente;

        /// <summary>
        /// The database generates Id on insert, so a new instance holds 0 until LINQ to SQL writes
        /// the generated key back through this setter.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            // No equality check here, so every assignment notifies, even of the same array.
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if (idEmpresa == value) return;
                idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        [Column]
        public int IdContaCorrente
        {
            get { return idContaCorrente; }
            set
            {
                if (idContaCorrente == value) return;
                idContaCorrente = value;
                OnPropertyChanged("IdContaCorrente");
            }
        }

    }
}

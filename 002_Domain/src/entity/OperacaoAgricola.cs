/*
 * Maps an agricultural-operation row for LINQ to SQL and raises change notifications so bound
 * views can refresh. Each setter compares the old and new values and calls the inherited
 * OnPropertyChanged only on a real change. TimeStamp is the exception and notifies on every set.
 * Nome doubles as the display Caption, so changing it notifies under both names.
 */
using System;
using System.Data.Linq.Mapping;
using RENRAVO;

namespace Domain.entity
{
    [Table]
    public class OperacaoAgricola : BasicEntity
    {
        private int id;
        private byte[] timeStamp;
        private string nome;
        private int? idContaContabil;
        private bool ativa = true;
        private int idUnidadeDeMedida;

        /// <summary>
        /// The database assigns Id on insert, so a new entity holds 0 until LINQ to SQL writes the
        /// generated value back after submit.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return id;
            }
            set
            {
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
        }
        
        /// <summary>
        /// LINQ to SQL uses this version column for optimistic concurrency checks on update; arrays
        /// compare by reference, so the setter notifies on every assignment.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return timeStamp;
            }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public string Nome
        {
            get
            {
                return nome;
            }
            set
            {
                // The static String.Equals treats two nulls as equal, so assigning null over null
                // raises nothing.
                if (!String.Equals(nome, value))
                {
                    nome = value;
                    // Caption returns Nome, so listeners bound to Caption are told as well.
                    OnPropertyChanged("Caption");
                    OnPropertyChanged("Nome");
                }
            }
        }

        [Column(CanBeNull=true)]
        public int? IdContaContabil
        {
            get
            {
                return idContaContabil;
            }
            set
            {
                // Nullable.Equals is null-aware: null against null counts as equal, while null
                // against 5 is a change.
                if (!Nullable.Equals(idContaContabil, value))
                {
                    idContaContabil = value;
                    OnPropertyChanged("IdContaContabil");
                }
            }
        }

        [Column]
        public int IdUnidadeDeMedida
        {
	        get
	        {
		        return idUnidadeDeMedida;
	        }
	        set
	        {
                if (idUnidadeDeMedida != value)
                {
                    idUnidadeDeMedida = value;
                    OnPropertyChanged("IdUnidadeDeMedida");
                }
	        }
        }

        /// <summary>
        /// Stored as an int column rather than bit; the field starts as true, so a new operation is
        /// active until cleared.
        /// </summary>
        [Column(DbType = "int")]
        public bool Ativa
        {
            get
            {
                return ativa;
            }
            set
            {
                if (ativa != value)
                {
                    ativa = value;
                    OnPropertyChanged("Ativa");
                }
            }
        }

        public override string Caption
        {
            get
            {
                return Nome;
            }
        }
    }
}

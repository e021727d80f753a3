/*
 * Maps one row of the ReciboDeServicos table for LINQ to SQL: an IdEmpresa, an IdCliente, two
 * dates, a ValorDoDesconto and Observacoes beside the key and row version. Setters follow the same
 * compare, store and notify pattern as the other entities, with one difference: the two date
 * setters relabel the stored value as UTC.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "ReciboDeServicos")]
    public class ReciboDeServicosEntity : BasicEntity
    {
        /// <summary>
        /// Both dates start as default(DateTime), whose Kind is Unspecified until a setter stores a
        /// different value.
        /// </summary>
        private DateTime dataDeEmissao;
        private DateTime dataDeVencimento;
        private int id;
        private byte[] timeStamp;
        private int idEmpresa;
        private int idCliente;
        private decimal valorDoDesconto;
        private string observacoes;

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
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public DateTime DataDeEmissao
        {
            get { return dataDeEmissao; }
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind, so a value equal in ticks
                // to the stored one returns early and the stored Kind stays as it was; assigning
                // default(DateTime) to a fresh instance therefore leaves Kind Unspecified.
                if (DateTime.Equals(dataDeEmissao, value)) return;
                // SpecifyKind changes only the label, not the clock value: a local 10:00 is kept
                // as 10:00 marked Utc, with no offset applied.
                dataDeEmissao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDeEmissao");
            }
        }

        [Column]
        public DateTime DataDeVencimento
        {
            get { return dataDeVencimento; }
            set
            {
                if (DateTime.Equals(dataDeVencimento, value)) return;
                dataDeVencimento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDeVencimento");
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
        public int IdCliente
        {
            get { return idCliente; }
            set
            {
                if (idCliente == value) return;
                idCliente = value;
                OnPropertyChanged("IdCliente");
            }
        }

        [Column]
        public decimal ValorDoDesconto
        {
            get { return valorDoDesconto; }
            set
            {
                if (Decimal.Equals(valorDoDesconto, value)) return;
                valorDoDesconto = value;
                OnPropertyChanged("ValorDoDesconto");
            }
        }

        [Column]
        public string Observacoes
        {
            get { return observacoes; }
            set
            {
                if (String.Equals(observacoes, value, StringComparison.Ordinal)) return;
                observacoes = value;
                OnPropertyChanged("Observacoes");
            }
        }

    }
}

/*
 * Maps one row of the ItemDeReciboDeServicos table for LINQ to SQL, holding an IdRecibo, an
 * IdContaCredito, an IdUnidadeDeNegocio, a Descricao and a Valor beside the key and row version.
 * Each setter except TimeStamp's compares the new value with the backing field and returns early
 * when they are equal, otherwise stores it and calls the inherited OnPropertyChanged with the
 * property name.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "ItemDeReciboDeServicos")]
    public class ItemDeReciboDeServicosEntity : BasicEntity
    {
        private int id;
        private byte[] timeStamp;
        private int idRecibo;
        private int idContaCredito;
        /// <summary>
        /// Unlike in ItemDeNotaFiscalDeSaidaEntity, IdUnidadeDeNegocio here is a non-nullable int,
        /// so an unset value is saved as 0 rather than NULL.
        /// </summary>
        private int idUnidadeDeNegocio;
        private string descricao;
        private decimal valor;

        /// <summary>
        /// Database-generated key, written back through the setter after insert; 0 until then.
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
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdRecibo
        {
            get { return idRecibo; }
            set
            {
                if (idRecibo == value) return;
                idRecibo = value;
                OnPropertyChanged("IdRecibo");
            }
        }

        [Column]
        public int IdContaCredito
        {
            get { return idContaCredito; }
            set
            {
                if (idContaCredito == value) return;
                idContaCredito = value;
                OnPropertyChanged("IdContaCredito");
            }
        }

        [Column]
        public int IdUnidadeDeNegocio
        {
            get { return idUnidadeDeNegocio; }
            set
            {
                if (idUnidadeDeNegocio == value) return;
                idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        [Column]
        public string Descricao
        {
            get { return descricao; }
            set
            {
                if (String.Equals(descricao, value, StringComparison.Ordinal)) return;
                descricao = value;
                OnPropertyChanged("Descricao");
            }
        }

        [Column]
        public decimal Valor
        {
            get { return valor; }
            set
            {
                // Decimal.Equals ignores scale, so assigning 10.0m over 10m returns early and
                // keeps 10m.
                if (Decimal.Equals(valor, value)) return;
                valor = value;
                OnPropertyChanged("Valor");
            }
        }

    }
}

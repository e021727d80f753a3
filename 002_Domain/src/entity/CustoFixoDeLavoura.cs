/*
 * Maps one plot's fixed-cost row for a version and an accounting account to a LINQ to SQL table
 * named after the class. The area, gross revenue, apportionment percentages and values, and the
 * total are plain stored columns. Nothing in the class computes one from another, so any
 * consistency between them depends on the code that assigns them. Each setter except TimeStamp
 * skips unchanged values, then calls OnPropertyChanged with the property's name.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
    public class CustoFixoDeLavoura : BasicEntity
    {
        int id;
        /// <summary>
        /// Generated by the database on insert and read back by LINQ to SQL after submit, so a new
        /// instance holds 0 until then.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id 
        { 
            get { return id; } 
            set
            {
                if (id == value)
                    return;

                id = value;
                
                OnPropertyChanged("Id");
            }
        }

        byte[] timeStamp;
        /// <summary>
        /// Row-version column for optimistic concurrency. LINQ to SQL refreshes it after each
        /// submit, and the setter always notifies because it has no equality guard.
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

        int idVersao;
        [Column()]
        public int IdVersao
        {
            get { return idVersao; }
            set
            {
                if (idVersao == value)
                    return;

                idVersao = value;

                OnPropertyChanged("IdVersao");
            }
        }

        int idLavoura;
        /// <summary>
        /// Plain integer column. No relation is declared here, so the class does not check that the
        /// value refers to an existing plot row.
        /// </summary>
        [Column()]
        public int IdLavoura
        {
            get { return idLavoura; }
            set
            {
                if (idLavoura == value)
                    return;

                idLavoura = value;

                OnPropertyChanged("IdLavoura");
            }
        }

        int idContaContabil;
        [Column()]
        public int IdContaContabil
        {
            get { return idContaContabil; }
            set
            {
                if (idContaContabil == value)
                    return;

                idContaContabil = value;

                OnPropertyChanged("IdContaContabil");
            }
        }

        decimal area;
        /// <summary>
        /// Stored as assigned. The class does not recompute the apportioned values or the total
        /// when the area changes.
        /// </summary>
        [Column()]
        public decimal Area
        {
            get { return area; }
            set
            {
                if (area == value)
                    return;

                area = value;

                OnPropertyChanged("Area");
            }
        }

        decimal receitaBruta;
        [Column()]
        public decimal ReceitaBruta
        {
            get { return receitaBruta; }
            set
            {
                if (receitaBruta == value)
                    return;

                receitaBruta = value;

                OnPropertyChanged("ReceitaBruta");
            }
        }

        decimal percRateioCorporativo;
        /// <summary>
        /// Decimal(9,6) allows three digits before the point and six after, so the largest storable
        /// value is 999.999999. A value of 12.5 fits, while 1000 does not.
        /// </summary>
        [Column(DbType="Decimal(9,6)")]
        public decimal PercRateioCorporativo
        {
            get { return percRateioCorporativo; }
            set
            {
                if (percRateioCorporativo == value)
                    return;

                percRateioCorporativo = value;

                OnPropertyChanged("PercRateioCorporativo");
            }
        }

        decimal valorRateioCorporativo;
        /// <summary>
        /// Plain decimal column. It is not derived from PercRateioCorporativo here, so both must be
        /// assigned together to stay consistent.
        /// </summary>
        [Column()]
        public decimal ValorRateioCorporativo
        {
            get { return valorRateioCorporativo; }
            set
            {
                if (valorRateioCorporativo == value)
                    return;

                valorRateioCorporativo = value;

                OnPropertyChanged("ValorRateioCorporativo");
            }
        }

        decimal percRateioFazenda;
        /// <summary>
        /// Same Decimal(9,6) limits as PercRateioCorporativo: at most 999.999999, with six decimal
        /// places.
        /// </summary>
        [Column(DbType = "Decimal(9,6)")]
        public decimal PercRateioFazenda
        {
            get { return percRateioFazenda; }
            set
            {
                if (percRateioFazenda == value)
                    return;

                percRateioFazenda = value;

                OnPropertyChanged("PercRateioFazenda");
            }
        }

        decimal valorRateioFazenda;
        [Column()]
        public decimal ValorRateioFazenda
        {
            get { return valorRateioFazenda; }
            set
            {
                if (valorRateioFazenda == value)
                    return;

                valorRateioFazenda = value;

                OnPropertyChanged("ValorRateioFazenda");
            }
        }

        decimal custoFixoTotal;
        /// <summary>
        /// Stored independently. Changing either apportioned value does not update this total.
        /// </summary>
        [Column()]
        public decimal CustoFixoTotal
        {
            get { return custoFixoTotal; }
            set
            {
                if (custoFixoTotal == value)
                    return;

                custoFixoTotal = value;

                OnPropertyChanged("CustoFixoTotal");
            }
        }
    }
}

/*
 * Maps a row that points at another record through IdManutencao, with a database-generated key and
 * a row-version column for conflict detection. Each setter except TimeStamp skips an equal value
 * and otherwise raises a notification naming the property. The string setters compare ordinally,
 * so any difference in case counts as a change. IsSummary has no Column attribute, so it lives
 * only in memory and is false on every freshly loaded row.
 */
using System;
using Domain.entity;
using RENRAVO.Infra;

namespace Domain.entity
{
    [global::System.Data.Linq.Mapping.Table]
    public class ItemDeManutencaoAtivoFixo : BasicEntity
    {
        private int id;
        /// <summary>
        /// This is zero until an insert is submitted; the database then generates the value and the
        /// mapping writes it back through this setter.
        /// </summary>
        [global::System.Data.Linq.Mapping.Column(IsPrimaryKey = true, IsDbGenerated = true)]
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
        private byte[] timeStamp;
        /// <summary>
        /// This version column is checked by updates and deletes. Assigning it always notifies,
        /// even when the same array is set again.
        /// </summary>
        [global::System.Data.Linq.Mapping.Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }		
        private int idManutencao;
        [global::System.Data.Linq.Mapping.Column]
        public int IdManutencao
        {
            get { return idManutencao; }
            set
            {
                if (idManutencao == value) return;
                idManutencao = value;
                OnPropertyChanged("IdManutencao");
            }
        }
        private string descricao;
        [global::System.Data.Linq.Mapping.Column]
        public string Descricao
        {
            get { return descricao; }
            set
            {
                if (string.Equals(descricao, value, StringComparison.Ordinal)) return;
                descricao = value;
                OnPropertyChanged("Descricao");
            }
        }
        private decimal quantidade;
        /// <summary>
        /// Equal decimals of different scale, such as 2.5 and 2.50, count as unchanged here and
        /// raise nothing.
        /// </summary>
        [global::System.Data.Linq.Mapping.Column]
        public decimal Quantidade
        {
            get { return quantidade; }
            set
            {
                if (decimal.Equals(quantidade, value)) return;
                quantidade = value;
                OnPropertyChanged("Quantidade");
            }
        }
        private string unidade;
        [global::System.Data.Linq.Mapping.Column]
        public string Unidade
        {
            get { return unidade; }
            set
            {
                if (string.Equals(unidade, value, StringComparison.Ordinal)) return;
                unidade = value;
                OnPropertyChanged("Unidade");
            }
        }
        private decimal valor;
        [global::System.Data.Linq.Mapping.Column]
        public decimal Valor
        {
            get { return valor; }
            set
            {
                if (decimal.Equals(valor, value)) return;
                valor = value;
                OnPropertyChanged("Valor");
            }
        }
        private bool isSummary;
        /// <summary>
        /// This property is not mapped, so any value set here is never saved and is gone when the
        /// row is loaded again.
        /// </summary>
        public bool IsSummary
        {
            get { return isSummary; }
            set
            {
                if (isSummary == value) return;
                isSummary = value;
                OnPropertyChanged("IsSummary");
            }
        }
    }
}

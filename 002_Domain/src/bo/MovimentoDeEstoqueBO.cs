/*
 * Holds one stock movement as a change-notifying object. Each property keeps its value in a
 * private field. Its setter returns early when the new value equals the stored one, and otherwise
 * stores the value and calls OnPropertyChanged with the property name. The two date properties
 * also relabel incoming values as UTC. The linked ItemDeEstoque is excluded from data-contract
 * serialization, so only the ids and plain values travel.
 */
#region Using

using System;

using System.Runtime.Serialization;

#endregion

namespace Domain.bo
{
    /// <summary>
    /// Stock movement record; the change notification it relies on comes from BusinessObjectBase.
    /// </summary>
    public class MovimentoDeEstoqueBO : BusinessObjectBase
    {
        #region Propriedades
        
        int id;
        public int Id
        {
			get { return id; }
			set
			{
                // The early return means assigning the same id raises no notification; every other
                // property except TimeStamp follows this pattern.
                if (this.id == value) return;
				
                id = value; OnPropertyChanged("Id");
			}
        }
        
        byte[] timeStamp;
        public byte[] TimeStamp
        {
			get { return timeStamp; }
			// This setter has no equality check, so every assignment raises a notification, even
			// one with the same array.
			set
			{
                
				timeStamp = value; OnPropertyChanged("TimeStamp");
			}
        }
        
        int idItem;
        public int IdItem
        {
            get { return idItem; }
            set
            {
                if (this.idItem == value) return;
                
                idItem = value; OnPropertyChanged("IdItem");
            }
        }
        
        int idLocal;
        public int IdLocal
        {
            get { return idLocal; }
            set
            {
                if (this.idLocal == value) return;
                
                idLocal = value; OnPropertyChanged("IdLocal");
            }
        }
        
        string numeroDoLote;
        public string NumeroDoLote
        {
			get { return numeroDoLote; }
			set
			{
                // String equality here compares content, so assigning an equal string built
                // elsewhere raises no notification.
                if (this.numeroDoLote == value) return;
                
				numeroDoLote = value; OnPropertyChanged("NumeroDoLote");
			}
        }
        
        int idUsuario;
        public int IdUsuario
        {
            get { return idUsuario; }
            set
            {
                if (this.idUsuario == value) return;
                
                idUsuario = value; OnPropertyChanged("IdUsuario");
            }
        }
        
        DateTime? dataReferencia;
        public DateTime? DataReferencia
        {
            get { return dataReferencia; }
            set
            {
                // Nullable.Equals treats two nulls as equal and otherwise compares the values, so
                // null to null is a no-op.
                if (System.Nullable.Equals(this.dataReferencia, value)) return;
                
                // SpecifyKind changes only the Kind label to UTC, without shifting the clock time;
                // null is stored as null.
                this.dataReferencia = value.HasValue ? (DateTime?)DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null; OnPropertyChanged("DataReferencia");
            }
        }
        
        DateTime dataEHora;
        public DateTime DataEHora
        {
            get { return dataEHora; }
            set
            {
                // DateTime equality compares ticks and ignores Kind, so a value with the same
                // ticks but another Kind returns here and keeps the stored Kind.
                if (this.dataEHora == value) return;
                
                // As with DataReferencia, the time is labelled UTC without conversion: a local
                // 14:00 is stored as 14:00 UTC.
                this.dataEHora = DateTime.SpecifyKind(value, DateTimeKind.Utc); OnPropertyChanged("DataEHora");
            }
        }
        
        string natureza;
        public string Natureza
        {
			get { return natureza; }
			set
			{
                if (this.natureza == value) return;
                
				natureza = value; OnPropertyChanged("Natureza");
			}
        }
        
        string historico;
        public string Historico
        {
			get { return historico; }
			set
			{
                if (this.historico == value) return;
                
				historico = value; OnPropertyChanged("Historico");
			}
        }
        
        string numeroDocumento;
        public string NumeroDocumento
        {
			get { return numeroDocumento; }
			set
			{
                if (this.numeroDocumento == value) return;
                
				numeroDocumento = value; OnPropertyChanged("NumeroDocumento");
			}
        }
        
        decimal quantidade;
        public decimal Quantidade
        {
            get { return quantidade; }
            set
            {
                if (this.quantidade == value) return;
                
                quantidade = value; OnPropertyChanged("Quantidade");
            }
        }
        
        decimal valor;
        public decimal Valor
        {
            get { return valor; }
            set
            {
                if (this.valor == value) return;
                
                valor = value; OnPropertyChanged("Valor");
            }
        }
        
        decimal custoMedio;
        public decimal CustoMedio
        {
            get { return custoMedio; }
            set
            {
                if (this.custoMedio == value) return;
                
                custoMedio = value; OnPropertyChanged("CustoMedio");
            }
        }
        
        string origem;
        public string Origem
        {
			get { return origem; }
			set
			{
                if (this.origem == value) return;
                
				origem = value; OnPropertyChanged("Origem");
			}
        }
        
        int idOrigem;
        public int IdOrigem
        {
            get { return idOrigem; }
            set
            {
                if (this.idOrigem == value) return;
                
                idOrigem = value; OnPropertyChanged("IdOrigem");
            }
        }
        
        int idUnidadeDeMedida;
        public int IdUnidadeDeMedida
        {
            get { return idUnidadeDeMedida; }
            set
            {
                if (this.idUnidadeDeMedida == value) return;
                
                idUnidadeDeMedida = value; OnPropertyChanged("IdUnidadeDeMedida");
            }
        }
        
        decimal multiplo;
        public decimal Multiplo
        {
            get { return multiplo; }
            set
            {
                if (this.multiplo == value) return;
                
                multiplo = value; OnPropertyChanged("Multiplo");
            }
        }
        
        decimal numeroDeVolumes;
        public decimal NumeroDeVolumes
        {
            get { return numeroDeVolumes; }
            set
            {
                if (this.numeroDeVolumes == value) return;
                
                numeroDeVolumes = value; OnPropertyChanged("NumeroDeVolumes");
            }
        }
        
        int idUnidadeDeVolume;
        public int IdUnidadeDeVolume
        {
            get { return idUnidadeDeVolume; }
            set
            {
                if (this.idUnidadeDeVolume == value) return;
                
                idUnidadeDeVolume = value; OnPropertyChanged("IdUnidadeDeVolume");
            }
        }
        
        /// <summary>
        /// Null by default and compared with Nullable.Equals, so leaving it unset and assigning
        /// null are treated alike.
        /// </summary>
        int? idPesagem = null;
        public int? IdPesagem
        {
            get { return idPesagem; }
            set
            {
                if (System.Nullable.Equals(this.idPesagem, value)) return;
                
                idPesagem = value; OnPropertyChanged("IdPesagem");
            }
        }

        
        /// <summary>
        /// The related item object. It is excluded from serialization, and its setter compares by
        /// reference, so assigning the same instance raises no notification.
        /// </summary>
        ItemDeEstoqueBO itemDeEstoque;
        [IgnoreDataMember]
        public ItemDeEstoqueBO ItemDeEstoque
        {
            get { return itemDeEstoque; }
            set
            {
                if (itemDeEstoque == value) return;
                
                itemDeEstoque = value; OnPropertyChanged("ItemDeEstoque");
            }
        }

        
        #endregion		
    }
}

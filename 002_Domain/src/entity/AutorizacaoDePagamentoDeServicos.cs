/*
 * Maps a service payment authorization to a table through LINQ to SQL and raises a change
 * notification for each property that actually changes. Only the members marked Column are
 * persisted. The unit, the names, the installment count, the notes, the collection form, the
 * origin ids and Parcelas exist only in memory. Copia fills one instance from another, keeping Id
 * and TimeStamp and cloning each installment so the copy can be edited apart from the source.
 */
namespace Domain.entity
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data.Linq.Mapping;
    using Domain.dto;

    /// <summary>
    /// With no Name given, LINQ to SQL maps this class to a table named after the class.
    /// </summary>
    [Table]
    public class AutorizacaoDePagamentoDeServicos : BasicEntity
    {
        /// <summary>
        /// Backing fields for the properties below; each setter writes its field here and then
        /// notifies.
        /// </summary>
        private int idField;
        private byte[] timeStampField;
        private DateTime dateField;
        private int idEmpresaField;
        private int idFornecedorField;
        private BindingList<ParcelaDTO> parcelasField;
        private string tipoDeServicoField;
        private decimal valorAutorizadoField;
        /// <summary>
        /// Nullable, so null stands for no business unit. The setter's == comparison treats two
        /// nulls as equal.
        /// </summary>
        private int? idUnidadeDeNegocioField;
        private string nomeDaUnidadeDeNegocioField;
        private string nomeDaEmpresaField;
        private string nomeDoFornecedorField;
        private int numeroDeParcelasField;
        private string observacoesField;
        private string formaDeCobrancaField;
        private List<int> idsOrigensField;
        /// <summary>
        /// The database assigns this key on insert, and LINQ to SQL writes it back after the
        /// submit.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return this.idField;
            }
            set
            {
                if (idField == value) return;
                this.idField = value;
                this.OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Version column that LINQ to SQL uses to detect concurrent updates. A copy saved back
        /// must carry the value last read.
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
                // There is no equality check here, so every assignment raises a notification.
                this.timeStampField = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public DateTime Data
        {
            get
            {
                return this.dateField;
            }
            set
            {
                // The check runs before SpecifyKind, and DateTime == ignores Kind. A value that
                // differs only in Kind therefore leaves the stored one untouched.
                if (dateField == value) return;
                this.dateField = DateTime.SpecifyKind(value,
                                                      DateTimeKind.Utc);
                this.OnPropertyChanged("Data");
            }
        }

        [Column]
        public int IdEmpresa
        {
            get
            {
                return this.idEmpresaField;
            }
            set
            {
                if (idEmpresaField == value) return;
                this.idEmpresaField = value;
                this.OnPropertyChanged("IdEmpresa");
            }
        }

        [Column]
        public int IdFornecedor
        {
            get
            {
                return this.idFornecedorField;
            }
            set
            {
                if (idFornecedorField == value) return;
                this.idFornecedorField = value;
                this.OnPropertyChanged("IdFornecedor");
            }
        }

        [Column]
        public string TipoDeServico
        {
            get
            {
                return this.tipoDeServicoField;
            }
            set
            {
                // string.Equals treats two nulls as equal, so assigning null over null raises
                // nothing.
                if (string.Equals(tipoDeServicoField, value)) return;
                this.tipoDeServicoField = value;
                this.OnPropertyChanged("TipoDeServico");
            }
        }

        [Column]
        public decimal ValorAutorizado
        {
            get
            {
                return this.valorAutorizadoField;
            }
            set
            {
                if (valorAutorizadoField == value) return;
                this.valorAutorizadoField = value;
                this.OnPropertyChanged("ValorAutorizado");
            }
        }

        /// <summary>
        /// This property and the ones after it have no Column attribute, so they are never read
        /// from or written to the table.
        /// </summary>
        public int? IdUnidadeDeNegocio
        {
            get
            {
                return this.idUnidadeDeNegocioField;
            }
            set
            {
                if (idUnidadeDeNegocioField == value) return;
                this.idUnidadeDeNegocioField = value;
                this.OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        public string NomeDaUnidadeDeNegocio
        {
            get
            {
                return this.nomeDaUnidadeDeNegocioField;
            }
            set
            {
                if (string.Equals(nomeDaUnidadeDeNegocioField, value)) return;
                this.nomeDaUnidadeDeNegocioField = value;
                this.OnPropertyChanged("NomeDaUnidadeDeNegocio");
            }
        }

        public string NomeDaEmpresa
        {
            get
            {
                return this.nomeDaEmpresaField;
            }
            set
            {
                if (string.Equals(nomeDaEmpresaField, value)) return;
                this.nomeDaEmpresaField = value;
                this.OnPropertyChanged("NomeDaEmpresa");
            }
        }

        public string NomeDoFornecedor
        {
            get
            {
                return this.nomeDoFornecedorField;
            }
            set
            {
                if (string.Equals(nomeDoFornecedorField, value)) return;
                this.nomeDoFornecedorField = value;
                this.OnPropertyChanged("NomeDoFornecedor");
            }
        }

        public int NumeroDeParcelas
        {
            get
            {
                return this.numeroDeParcelasField;
            }
            set
            {
                if (numeroDeParcelasField == value) return;
                this.numeroDeParcelasField = value;
                this.OnPropertyChanged("NumeroDeParcelas");
            }
        }

        public string Observacoes
        {
            get
            {
                return this.observacoesField;
            }
            set
            {
                if (string.Equals(observacoesField, value)) return;
                this.observacoesField = value;
                this.OnPropertyChanged("Observacoes");
            }
        }

        public string FormaDeCobranca
        {
            get
            {
                return this.formaDeCobrancaField;
            }
            set
            {
                if (string.Equals(formaDeCobrancaField, value)) return;
                this.formaDeCobrancaField = value;
                this.OnPropertyChanged("FormaDeCobranca");
            }
        }

        public List<int> IdsOrigens
        {
            get
            {
                return this.idsOrigensField;
            }
            set
            {
                // This is a reference comparison: a different list holding the same ids still
                // counts as a change.
                if (idsOrigensField == value) return;
                this.idsOrigensField = value;
                this.OnPropertyChanged("IdsOrigens");
            }
        }

        public BindingList<ParcelaDTO> Parcelas
        {
            get
            {
                return this.parcelasField;
            }
            set
            {
                // Also a reference check. Copia always assigns a new list, so it always raises
                // here.
                if (parcelasField == value) return;
                parcelasField = value;
                this.OnPropertyChanged("Parcelas");
            }
        }

        /// <summary>
        /// Copies field by field. Id and TimeStamp are copied too, so the destination stands for
        /// the same row and version. IdsOrigens ends up shared by reference, whereas Parcelas is
        /// rebuilt.
        /// </summary>
        public static void Copia(AutorizacaoDePagamentoDeServicos origem,
                                 AutorizacaoDePagamentoDeServicos destino)
        {   
            // Reads the backing field directly, which holds the same value the Data getter
            // returns.
            destino.Data = origem.dateField;
            destino.FormaDeCobranca = origem.FormaDeCobranca;
            destino.Id= origem.Id;
            destino.IdEmpresa = origem.IdEmpresa;
            destino.IdFornecedor = origem.IdFornecedor;
            destino.IdUnidadeDeNegocio = origem.IdUnidadeDeNegocio;
            destino.IdsOrigens = origem.IdsOrigens;
            destino.NomeDaEmpresa = origem.NomeDaEmpresa;
            destino.NomeDaUnidadeDeNegocio = origem.NomeDaUnidadeDeNegocio;
            destino.NomeDoFornecedor = origem.NomeDoFornecedor;
            destino.NumeroDeParcelas = origem.NumeroDeParcelas;
            destino.Observacoes = origem.Observacoes;
            destino.TimeStamp = origem.TimeStamp;
            destino.TipoDeServico = origem.TipoDeServico;
            destino.ValorAutorizado = origem.ValorAutorizado;
            // A new list of cloned installments lets the destination's installments be edited
            // without touching the source. origem.Parcelas must not be null, since the foreach
            // would throw.
            destino.Parcelas = new BindingList<ParcelaDTO>();
            foreach (var p in origem.Parcelas)
                destino.Parcelas.Add(p.Clona());
        }
    }
}

/*
 * Maps one crop record to a LINQ to SQL table: the class name gives the table and each [Column]
 * property gives a column of the same name. Every setter stores the value and then calls
 * OnPropertyChanged with the property's name as a string literal. If the property is renamed, the
 * literal has to be renamed with it. Most setters return early when the new value equals the
 * stored one, so reassigning the same value raises nothing. The two account-description properties
 * have no [Column], so they are held in memory only and never read from or written to the table.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    /// <summary>
    /// [Table] without a Name maps the class to a table named Cultura.
    /// </summary>
    [Table]
    public class Cultura : BasicEntity
    {
        int id;
        /// <summary>
        /// IsDbGenerated makes the database assign the key on insert, and LINQ to SQL reads it back
        /// into this setter after the insert is submitted. Code should not rely on a key set here
        /// before that.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id { 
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
        /// IsVersion marks the row-version column that LINQ to SQL checks on update and delete for
        /// optimistic concurrency and refreshes after each submit.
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
                // There is no equality guard here. On a byte array, == would only compare
                // references, so the setter always assigns and always notifies.
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        string nome;
        [Column]
        public string Nome
        {
            get
            {
                return nome;
            }

            set
            {
                if (nome == value)
                    return;

                nome = value;

                // Caption is notified as well because Caption returns Nome, so any change to the
                // name also changes the caption. Caption is notified first, then Nome.
                OnPropertyChanged("Caption");
                OnPropertyChanged("Nome");
            }
        }

        int comercial;
        [Column]
        public int Comercial
        {
            get { return comercial; }
            set
            {
                if (comercial == value)
                    return;

                comercial = value;

                OnPropertyChanged("Comercial");
            }
        }

        int cobertura;
        [Column]
        public int Cobertura
        {
            get { return cobertura; }
            set
            {
                if (cobertura == value)
                    return;

                cobertura = value;

                OnPropertyChanged("Cobertura");
            }
        }

        bool ativo;
        /// <summary>
        /// The flag is stored in an int column, and LINQ to SQL converts between bool and the
        /// integer value.
        /// </summary>
        [Column(DbType="int")]
        public bool Ativo
        {
            get { return ativo; }
            set
            {
                if (ativo == value)
                    return;

                ativo = value;

                OnPropertyChanged("Ativo");
            }
        }

        int idUnidadeDeMedida;
        [Column]
        public int IdUnidadeDeMedida
        {
            get { return idUnidadeDeMedida; }
            set
            {
                if (idUnidadeDeMedida == value)
                    return;

                idUnidadeDeMedida = value;

                OnPropertyChanged("IdUnidadeDeMedida");
            }
        }

        /// <summary>
        /// Nullable, so the row may have no account. Setting null when the field is already null
        /// hits the equality guard and returns without notifying.
        /// </summary>
        int? idContaCulturasEmFormacao;
        [Column]
        public int? IdContaCulturasEmFormacao
        {
            get { return idContaCulturasEmFormacao; }
            set
            {
                if (idContaCulturasEmFormacao == value)
                    return;

                idContaCulturasEmFormacao = value;

                OnPropertyChanged("IdContaCulturasEmFormacao");
            }
        }

        int? idContaCmv;
        [Column]
        public int? IdContaCmv
        {
            get { return idContaCmv; }
            set
            {
                if (idContaCmv == value)
                    return;

                idContaCmv = value;

                OnPropertyChanged("IdContaCmv");
            }
        }

        decimal fatorDeConversaoBushelSaca;
        /// <summary>
        /// decimal(12,6) holds up to six digits before the point and six after. A factor such as
        /// 1.2345678 cannot keep its seventh decimal place in this column.
        /// </summary>
        [Column(DbType="decimal(12,6)")]
        public decimal FatorDeConversaoBushelSaca
        {
            get { return fatorDeConversaoBushelSaca; }
            set
            {
                if (fatorDeConversaoBushelSaca == value)
                    return;

                fatorDeConversaoBushelSaca = value;

                OnPropertyChanged("FatorDeConversaoBushelSaca");
            }
        }

        int pesoEspecifico;
        [Column]
        public int PesoEspecifico
        {
            get { return pesoEspecifico; }
            set
            {
                if (pesoEspecifico == value)
                    return;

                pesoEspecifico = value;

                OnPropertyChanged("PesoEspecifico");
            }
        }

        /// <summary>
        /// No [Column] attribute, so LINQ to SQL ignores this value. It has to be filled by other
        /// code after the entity is loaded.
        /// </summary>
        private string descricaoDaContaDeCulturasEmFormacao;
        public string DescricaoDaContaDeCulturasEmFormacao
        {
            get { return descricaoDaContaDeCulturasEmFormacao; }
            set
            {
                if (descricaoDaContaDeCulturasEmFormacao == value)
                    return;

                descricaoDaContaDeCulturasEmFormacao = value;

                OnPropertyChanged("DescricaoDaContaDeCulturasEmFormacao");
            }
        }

        private string descricaoDaContaDeCmv;
        public string DescricaoDaContaDeCmv
        {
            get { return descricaoDaContaDeCmv; }
            set
            {
                if (descricaoDaContaDeCmv == value)
                    return;

                descricaoDaContaDeCmv = value;

                OnPropertyChanged("DescricaoDaContaDeCmv");
            }
        }

        /// <summary>
        /// Read-only, with no backing field. It returns Nome, so it is null until a name is set.
        /// </summary>
        public override string Caption
        {
            get
            {
                return Nome;
            }
        }
    }
}

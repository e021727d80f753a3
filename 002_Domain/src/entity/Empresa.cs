/*
 * Maps a company record to a LINQ to SQL table named Empresa, holding identification, tax-invoice
 * settings, contact data and a logo image. The columns are all independent, and the class performs
 * no validation or formatting of the document number, phone or e-mail text. Each setter calls
 * OnPropertyChanged with the property's name. Every setter except TimeStamp and Logotipo first
 * returns early when the value is unchanged.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
    public class Empresa : BasicEntity
    {
        int id;
        /// <summary>
        /// The database assigns the key on insert, and LINQ to SQL writes it back after the insert
        /// is submitted.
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
        /// Row-version column used by LINQ to SQL for concurrency checks on update and delete. The
        /// setter has no equality guard.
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

        string nome;
        [Column]
        public string Nome
        {
            get { return nome; }
            set
            {
                if (nome == value)
                    return;

                nome = value;

                OnPropertyChanged("Nome");
            }
        }

        string natureza;
        [Column]
        public string Natureza
        {
            get { return natureza; }
            set
            {
                if (natureza == value)
                    return;

                natureza = value;

                OnPropertyChanged("Natureza");
            }
        }

        string cnpjCpf;
        /// <summary>
        /// Stored as plain text. The class does not check digits, length or punctuation.
        /// </summary>
        [Column]
        public string CnpjCpf
        {
            get { return cnpjCpf; }
            set
            {
                if (cnpjCpf == value)
                    return;

                cnpjCpf = value;

                OnPropertyChanged("CnpjCpf");
            }
        }

        bool ativa;
        /// <summary>
        /// The bool is stored in a SMALLINT column, and LINQ to SQL converts between the two.
        /// </summary>
        [Column(DbType="SMALLINT")]
        public bool Ativa
        {
            get { return ativa; }
            set
            {
                if (ativa == value)
                    return;

                ativa = value;

                OnPropertyChanged("Ativa");
            }
        }

        string razaoSocial;
        [Column]
        public string RazaoSocial
        {
            get { return razaoSocial; }
            set
            {
                if (razaoSocial == value)
                    return;

                razaoSocial = value;

                OnPropertyChanged("RazaoSocial");
            }
        }

        byte[] imagemLogotipo;
        /// <summary>
        /// The column name follows the property, Logotipo, not the field name, because no Name is
        /// given. IMAGE is a binary large-object column type.
        /// </summary>
        [Column(DbType="IMAGE")]
        public byte[] Logotipo
        {
            get { return imagemLogotipo; }
            set
            {
                // There is no equality guard. On a byte array, == would only compare references,
                // so each assignment notifies even when the bytes are identical.
                imagemLogotipo = value;

                OnPropertyChanged("Logotipo");
            }
        }

        string serieNFServicos;
        [Column]
        public string SerieNFServicos
        {
            get { return serieNFServicos; }
            set
            {
                if (serieNFServicos == value)
                    return;

                serieNFServicos = value;

                OnPropertyChanged("SerieNFServicos");
            }
        }

        string municipioNFe;
        [Column]
        public string MunicipioNFe
        {
            get { return municipioNFe; }
            set
            {
                if (municipioNFe == value)
                    return;

                municipioNFe = value;

                OnPropertyChanged("MunicipioNFe");
            }
        }

        string optanteSimplesNacional;
        /// <summary>
        /// Held as text rather than bool, so any string, including null, is accepted and stored.
        /// </summary>
        [Column]
        public string OptanteSimplesNacional
        {
            get { return optanteSimplesNacional; }
            set
            {
                if (optanteSimplesNacional == value)
                    return;

                optanteSimplesNacional = value;

                OnPropertyChanged("OptanteSimplesNacional");
            }
        }

        int? idNaturezaTributacaoMunicipal;
        /// <summary>
        /// Nullable, so the company may have no municipal tax nature. Reassigning null when already
        /// null returns at the guard.
        /// </summary>
        [Column]
        public int? IdNaturezaTributacaoMunicipal
        {
            get { return idNaturezaTributacaoMunicipal; }
            set
            {
                if (idNaturezaTributacaoMunicipal == value)
                    return;

                idNaturezaTributacaoMunicipal = value;

                OnPropertyChanged("IdNaturezaTributacaoMunicipal");
            }
        }

        int? idRegimeTributacaoMunicipal;
        [Column]
        public int? IdRegimeTributacaoMunicipal
        {
            get { return idRegimeTributacaoMunicipal; }
            set
            {
                if (idRegimeTributacaoMunicipal == value)
                    return;

                idRegimeTributacaoMunicipal = value;

                OnPropertyChanged("IdRegimeTributacaoMunicipal");
            }
        }

        string incentivadorCultural;
        /// <summary>
        /// A text column like OptanteSimplesNacional. The class does not restrict it to particular
        /// values.
        /// </summary>
        [Column]
        public string IncentivadorCultural
        {
            get { return incentivadorCultural; }
            set
            {
                if (incentivadorCultural == value)
                    return;

                incentivadorCultural = value;

                OnPropertyChanged("IncentivadorCultural");
            }
        }

        string numeroCertificadoNFSe;
        [Column]
        public string NumeroCertificadoNFSe
        {
            get { return numeroCertificadoNFSe; }
            set
            {
                if (numeroCertificadoNFSe == value)
                    return;

                numeroCertificadoNFSe = value;

                OnPropertyChanged("NumeroCertificadoNFSe");
            }
        }

        string atividadePrincipal;
        [Column]
        public string AtividadePrincipal
        {
            get { return atividadePrincipal; }
            set
            {
                if (atividadePrincipal == value)
                    return;

                atividadePrincipal = value;

                OnPropertyChanged("AtividadePrincipal");
            }
        }

        string telefone;
        [Column]
        public string Telefone
        {
            get { return telefone; }
            set
            {
                if (telefone == value)
                    return;

                telefone = value;

                OnPropertyChanged("Telefone");
            }
        }

        string email;
        /// <summary>
        /// Stored as given. The class does not check the address format.
        /// </summary>
        [Column]
        public string Email
        {
            get { return email; }
            set
            {
                if (email == value)
                    return;

                email = value;

                OnPropertyChanged("Email");
            }
        }

    }
}

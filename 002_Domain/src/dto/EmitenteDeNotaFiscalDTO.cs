/*
 * Holds the identity, address and registration data of a nota fiscal issuer as fourteen string
 * properties, each backed by a private field. Every setter follows the same pattern. It compares
 * the incoming value with the stored one using ordinal comparison and returns early when they
 * match. Otherwise it stores the value and calls the inherited OnPropertyChanged with the
 * property's name. No setter trims, formats or validates, so whatever the caller passes, including
 * null, is kept as given.
 */
using System;

namespace Domain.dto
{
    /// <summary>
    /// DTO que representa o emitente de nota fiscal da empresa.
    /// </summary>
    public class EmitenteDeNotaFiscalDTO : DTOBase
    {
        /// <summary>
        /// Fields start as null and the getters return them unchanged, so a new instance reports
        /// null for every property until it is set.
        /// </summary>
        private String cnpjCpf;
        private String nome;
        private String nomeFantasia;
        private String logradouro;
        private String numero;
        private String complemento;
        private String bairro;
        private String codigoDoMunicipio;
        private String nomeDoMunicipio;
        private String siglaDoEstado;
        private String cep;
        private String telefone;
        private String inscricaoEstadual;
        private String inscricaoMunicipal;

        public String CnpjCpf
        {
            get { return cnpjCpf; }
            set
            {
                // Ordinal comparison is exact per character. Changing "12.345" to "12345" or "abc"
                // to "ABC" raises a notification, and so does going from null to an empty string.
                // Assigning null over null does not.
                if (String.Equals(cnpjCpf, value, StringComparison.Ordinal))
                    return;

                cnpjCpf = value;
                // The name literal must match the property name exactly; renaming the property
                // without updating this string leaves listeners that look changes up by name
                // unaware of them.
                OnPropertyChanged("CnpjCpf");
            }
        }

        public String Nome
        {
            get { return nome; }
            set
            {
                if (String.Equals(nome, value, StringComparison.Ordinal))
                    return;

                nome = value;
                OnPropertyChanged("Nome");
            }
        }

        public String NomeFantasia
        {
            get { return nomeFantasia; }
            set
            {
                if (String.Equals(nomeFantasia, value, StringComparison.Ordinal))
                    return;

                nomeFantasia = value;
                OnPropertyChanged("NomeFantasia");
            }
        }

        public String Logradouro
        {
            get { return logradouro; }
            set
            {
                if (String.Equals(logradouro, value, StringComparison.Ordinal))
                    return;

                logradouro = value;
                OnPropertyChanged("Logradouro");
            }
        }

        public String Numero
        {
            get { return numero; }
            set
            {
                if (String.Equals(numero, value, StringComparison.Ordinal))
                    return;

                numero = value;
                OnPropertyChanged("Numero");
            }
        }

        public String Complemento
        {
            get { return complemento; }
            set
            {
                if (String.Equals(complemento, value, StringComparison.Ordinal))
                    return;

                complemento = value;
                OnPropertyChanged("Complemento");
            }
        }

        public String Bairro
        {
            get { return bairro; }
            set
            {
                if (String.Equals(bairro, value, StringComparison.Ordinal))
                    return;

                bairro = value;
                OnPropertyChanged("Bairro");
            }
        }

        /// <summary>
        /// Kept as a string, so leading zeros survive and the equality check compares characters,
        /// not numbers: "0123" and "123" count as different values and switching between them
        /// notifies.
        /// </summary>
        public String CodigoDoMunicipio
        {
            get { return codigoDoMunicipio; }
            set
            {
                if (String.Equals(codigoDoMunicipio, value, StringComparison.Ordinal))
                    return;

                codigoDoMunicipio = value;
                OnPropertyChanged("CodigoDoMunicipio");
            }
        }

        public String NomeDoMunicipio
        {
            get { return nomeDoMunicipio; }
            set
            {
                if (String.Equals(nomeDoMunicipio, value, StringComparison.Ordinal))
                    return;

                nomeDoMunicipio = value;
                OnPropertyChanged("NomeDoMunicipio");
            }
        }

        public String SiglaDoEstado
        {
            get { return siglaDoEstado; }
            set
            {
                if (String.Equals(siglaDoEstado, value, StringComparison.Ordinal))
                    return;

                siglaDoEstado = value;
                OnPropertyChanged("SiglaDoEstado");
            }
        }

        /// <summary>
        /// Same early-return rule as every other setter here: assigning the value already stored,
        /// for example the same text twice in a row, calls OnPropertyChanged only the first time.
        /// </summary>
        public String Cep
        {
            get { return cep; }
            set
            {
                if (String.Equals(cep, value, StringComparison.Ordinal))
                    return;

                cep = value;
                OnPropertyChanged("Cep");
            }
        }

        public String Telefone
        {
            get { return telefone; }
            set
            {
                if (String.Equals(telefone, value, StringComparison.Ordinal))
                    return;

                telefone = value;
                OnPropertyChanged("Telefone");
            }
        }

        public String InscricaoEstadual
        {
            get { return inscricaoEstadual; }
            set
            {
                if (String.Equals(inscricaoEstadual, value, StringComparison.Ordinal))
                    return;

                inscricaoEstadual = value;
                OnPropertyChanged("InscricaoEstadual");
            }
        }

        public String InscricaoMunicipal
        {
            get { return inscricaoMunicipal; }
            set
            {
                if (String.Equals(inscricaoMunicipal, value, StringComparison.Ordinal))
                    return;

                inscricaoMunicipal = value;
                OnPropertyChanged("InscricaoMunicipal");
            }
        }
    }
}

/*
 * Represents a storage location owned by a company, optionally tied to a business unit, with flags
 * for what it stores, a state registration string and the ids of authorized users. Setters store
 * and notify only on real changes, except TimeStamp, which always notifies. Copia transfers every
 * property from one instance to another through the setters, so the destination raises a
 * notification for each value that differs, and Clona builds a fresh instance on top of it. Valida
 * checks the required company and name, and the class doubles as an IEqualityComparer that treats
 * two locations as equal when their Id matches.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Domain.bo
{
    /// <summary>
    /// Contract DC073 in the empty namespace. Empresa and UnidadeDeNegocio are not serialized, so
    /// only their ids travel.
    /// </summary>
    [global::System.Runtime.Serialization.DataContract(Name = "DC073", Namespace = "")]
    public class LocalDeArmazenagemBO : BusinessObjectBase, IEqualityComparer<LocalDeArmazenagemBO>
    {
        #region Propriedades volateis
        [global::System.Runtime.Serialization.DataMember(Name = "A")]
        public int Id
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

        [global::System.Runtime.Serialization.DataMember(Name = "B")]
        public byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [global::System.Runtime.Serialization.DataMember(Name = "C")]
        public long VersaoDasPermissoes
        {
            get { return versaoDasPermissoes; }
            set
            {
                if (versaoDasPermissoes == value)
                    return;

                versaoDasPermissoes = value;
                OnPropertyChanged("VersaoDasPermissoes");
            }
        }

        [global::System.Runtime.Serialization.DataMember(Name = "D")]
        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if (idEmpresa == value)
                    return;

                idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        [global::System.Runtime.Serialization.DataMember(Name = "E")]
        public string Nome
        {
            get { return nome; }
            set
            {
                if (string.Equals(nome, value, StringComparison.Ordinal))
                    return;

                nome = value;
                OnPropertyChanged("Nome");
            }
        }

        /// <summary>
        /// Null leaves the location without a business unit. Nullable equality treats two nulls as
        /// equal, so setting null again raises nothing.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember(Name = "F")]
        public int? IdUnidadeDeNegocio
        {
            get { return idUnidadeDeNegocio; }
            set
            {
                if (Nullable<int>.Equals(idUnidadeDeNegocio, value))
                    return;

                idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        [global::System.Runtime.Serialization.DataMember(Name = "G")]
        public bool ArmazenaGraos
        {
            get { return armazenaGraos; }
            set
            {
                if (armazenaGraos == value)
                    return;

                armazenaGraos = value;
                OnPropertyChanged("ArmazenaGraos");
            }
        }

        [global::System.Runtime.Serialization.DataMember(Name = "H")]
        public bool ArmazenaInsumos
        {
            get { return armazenaInsumos; }
            set
            {
                if (armazenaInsumos == value)
                    return;

                armazenaInsumos = value;
                OnPropertyChanged("ArmazenaInsumos");
            }
        }

        [global::System.Runtime.Serialization.DataMember(Name = "I")]
        public bool ArmazenaCombustivel
        {
            get { return armazenaCombustivel; }
            set
            {
                if (armazenaCombustivel == value)
                    return;

                armazenaCombustivel = value;
                OnPropertyChanged("ArmazenaCombustivel");
            }
        }

        [global::System.Runtime.Serialization.DataMember(Name = "J")]
        public bool CalculaCustosDeArmazenagem
        {
            get { return calculaCustosDeArmazenagem; }
            set
            {
                if (calculaCustosDeArmazenagem == value)
                    return;

                calculaCustosDeArmazenagem = value;
                OnPropertyChanged("CalculaCustosDeArmazenagem");
            }
        }

        [global::System.Runtime.Serialization.DataMember(Name = "K")]
        public string InscricaoEstadual
        {
            get { return inscricaoEstadual; }
            set
            {
                if (string.Equals(inscricaoEstadual, value, StringComparison.Ordinal))
                    return;

                inscricaoEstadual = value;
                OnPropertyChanged("InscricaoEstadual");
            }
        }

        /// <summary>
        /// Compared by reference: assigning a different list with the same ids still notifies,
        /// while editing the current list does not.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember(Name = "L")]
        public List<int> IdsUsuariosAutorizados
        {
            get { return idsUsuariosAutorizados; }
            set
            {
                if (idsUsuariosAutorizados == value)
                    return;

                idsUsuariosAutorizados = value;
                OnPropertyChanged("IdsUsuariosAutorizados");
            }
        }

        [global::System.Runtime.Serialization.IgnoreDataMember]
        public EmpresaBO Empresa
        {
            get { return empresa; }
            set
            {
                if (empresa == value)
                    return;

                empresa = value;
                OnPropertyChanged("Empresa");
            }
        }

        [global::System.Runtime.Serialization.IgnoreDataMember]
        public UnidadeDeNegocioBO UnidadeDeNegocio
        {
            get { return unidadeDeNegocio; }
            set
            {
                if (unidadeDeNegocio == value)
                    return;

                unidadeDeNegocio = value;
                OnPropertyChanged("UnidadeDeNegocio");
            }
        }
        #endregion

        #region Atributos
        private int id;
        private byte[] timeStamp;
        private long versaoDasPermissoes;
        private int idEmpresa;
        private string nome;
        private int? idUnidadeDeNegocio;
        private bool armazenaGraos;
        private bool armazenaInsumos;
        private bool armazenaCombustivel;
        private bool calculaCustosDeArmazenagem;
        private string inscricaoEstadual;
        private List<int> idsUsuariosAutorizados;
        private EmpresaBO empresa;
        private UnidadeDeNegocioBO unidadeDeNegocio;
        #endregion

        #region Metodos
        /// <summary>
        /// Shallow copy: the id list, TimeStamp array, Empresa and UnidadeDeNegocio end up shared
        /// by reference between origem and destino, so a change to the list made through one is
        /// seen by the other. Both arguments must be non-null. Each assignment goes through the
        /// destination's setter, so handlers on destino fire once per changed property, in the
        /// order written here.
        /// </summary>
        public static void Copia(LocalDeArmazenagemBO origem, LocalDeArmazenagemBO destino)
        {
            destino.ArmazenaCombustivel = origem.ArmazenaCombustivel;
            destino.ArmazenaGraos = origem.ArmazenaGraos;
            destino.ArmazenaInsumos = origem.ArmazenaInsumos;
            destino.CalculaCustosDeArmazenagem = origem.CalculaCustosDeArmazenagem;
            destino.Id = origem.Id;
            destino.IdEmpresa = origem.IdEmpresa;
            destino.IdUnidadeDeNegocio = origem.IdUnidadeDeNegocio;
            destino.IdsUsuariosAutorizados = origem.IdsUsuariosAutorizados;
            destino.InscricaoEstadual = origem.InscricaoEstadual;
            destino.Nome = origem.Nome;
            destino.TimeStamp = origem.TimeStamp;
            destino.VersaoDasPermissoes = origem.VersaoDasPermissoes;
            // The two references excluded from serialization are copied as well, so a copy made
            // here keeps them even though a serialized copy would not.
            destino.Empresa = origem.Empresa;
            destino.UnidadeDeNegocio = origem.UnidadeDeNegocio;
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Returns a new instance filled by Copia, so it shares the same reference-typed members as
        /// this one. Setting scalar properties on the clone does not affect the source.
        /// </summary>
        public LocalDeArmazenagemBO Clona()
        {
            var local = new LocalDeArmazenagemBO();
            Copia(this, local);
            return local;
        }
        #endregion

        #region Regras
        public void Valida()
        {
            var erros = new StringBuilder();

            // Zero is the int default, so an unset company id fails here. A whitespace-only Nome
            // passes the next check, because IsNullOrEmpty does not trim.
            if (IdEmpresa == 0)
                erros.AppendLine("Empresa não informada!");

            if (string.IsNullOrEmpty(Nome))
                erros.AppendLine("Nome não informado!");

            // Both checks run before throwing, so one exception lists each missing field on its
            // own line.
            if (erros.Length > 0)
                throw new Exception(erros.ToString());
        }
        #endregion
        #region IEqualityComparer<LocalDeArmazenagemBO> Members

        /// <summary>
        /// Compares only Id and ignores every other property, so two instances that both have Id 0
        /// count as equal. Both arguments must be non-null. The instance it is called on plays no
        /// part, so any LocalDeArmazenagemBO can serve as the comparer for Distinct or a
        /// dictionary.
        /// </summary>
        public bool Equals(LocalDeArmazenagemBO localDeArmazenagem1, LocalDeArmazenagemBO localDeArmazenagem2)
        {
            return localDeArmazenagem1.Id == localDeArmazenagem2.Id;
        }

        /// <summary>
        /// Returns the Id itself, so locations that Equals calls equal always hash alike; Id 7
        /// hashes to 7.
        /// </summary>
        public int GetHashCode(LocalDeArmazenagemBO localDeArmazenagem)
        {
            return localDeArmazenagem.Id;
        }

        #endregion
    }
}

/*
 * Maps a LINQ to SQL table row for an advance account owned by a company and tied to an accounting
 * account, with an optional holder id and an active flag. Setters skip unchanged values and
 * otherwise call OnPropertyChanged. Ativa also raises Caption and Situacao because both derive
 * from it, and Nome raises Caption. NomeDaEmpresa, CaptionDaContaContabil and SaldoAtual carry no
 * Column attribute, so they are not persisted and the caller must supply them. Acao reads Id to
 * label a UI action.
 */
using System;
using System.Data.Linq.Mapping;
using System.Data.Linq;

namespace Domain.entity
{
    [Table]
    public class ContaDeAdiantamento : BasicEntity
    {
        int id;
        /// <summary>
        /// Database-generated key; an unsaved instance keeps 0, and Acao depends on that.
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

        int? idTitular;
        [Column]
        public int? IdTitular
        {
            get { return idTitular; }
            set
            {
                // The lifted comparison treats two nulls as equal, so assigning null when the
                // value is already null raises nothing.
                if (idTitular == value)
                    return;

                idTitular = value;
                OnPropertyChanged("IdTitular");
            }
        }

        string nome;
        [Column]
        public string Nome
        {
            get { return nome; }
            set
            {
                if (String.Equals(nome, value, StringComparison.Ordinal))
                    return;

                nome = value;
                OnPropertyChanged("Caption");
                OnPropertyChanged("Nome");
            }
        }

        int idEmpresa;
        [Column]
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

        int idContaContabil;
        [Column]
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

        bool ativa;
        /// <summary>
        /// DbType stores the bool in an int database column rather than a bit column.
        /// </summary>
        [Column(DbType = "int")]
        public bool Ativa
        {
            get { return ativa; }
            set
            {
                if (ativa == value)
                    return;

                ativa = value;
                OnPropertyChanged("Caption");
                OnPropertyChanged("Situacao");
                OnPropertyChanged("Ativa");
            }
        }

        public override string Caption
        {
            get
            {
                // Example: Nome "Adiantamentos" with Ativa false gives "Adiantamentos (INATIVA)".
                // When the account is active, the bare Nome is returned, which may be null.
                if (Ativa == false)
                {
                    return String.Format("{0} (INATIVA)", Nome);
                }
                else
                {
                    return Nome;
                }
            }
        }

        public string Situacao
        {
            get
            {
                // Fixed uppercase labels that depend only on Ativa.
                if (this.Ativa == false)
                    return "INATIVA";
                else
                    return "ATIVA";
            }
        }

        string nomeDaEmpresa;
        public string NomeDaEmpresa
        {
            get { return nomeDaEmpresa; }
            set
            {
                if (String.Equals(nomeDaEmpresa, value, StringComparison.Ordinal))
                    return;

                nomeDaEmpresa = value;
                OnPropertyChanged("NomeDaEmpresa");
            }
        }

        string captionDaContaContabil;
        public string CaptionDaContaContabil
        {
            get { return captionDaContaContabil; }
            set
            {
                if (String.Equals(captionDaContaContabil, value, StringComparison.Ordinal))
                    return;

                captionDaContaContabil = value;
                OnPropertyChanged("CaptionDaContaContabil");
            }
        }

        #region Criado para UI
        public string Acao
        {
            get
            {
                // Id 0 means the row has not been inserted yet, so the action shown is creation.
                // Any other Id, including a negative one, yields "Utilizar".
                if (this.Id == 0)
                    return "Criar";
                return "Utilizar";
            }
        }
        #endregion

        decimal saldoAtual;
        public decimal SaldoAtual
        {
            get { return saldoAtual; }
            set
            {
                // This property has no Column attribute, so LINQ to SQL does not load or save it;
                // it holds only what the caller assigns.
                if (saldoAtual == value)
                    return;

                saldoAtual = value;
                OnPropertyChanged("SaldoAtual");
            }
        }
    }
}

/*
 * Extends the mapped payroll event entity with display data its columns do not hold: the reduced
 * codes and names of the accounts to debit and credit, plus a text form of the active flag. Each
 * setter skips equal values and otherwise stores the value and calls the inherited
 * OnPropertyChanged, so these extra fields notify the same way the entity's own properties do.
 */
using System.Data.Linq.Mapping;

namespace Domain.dto
{
    public class EventoDeFolhaDePagamentoDTO : Domain.entity.EventoDeFolhaDePagamento
    {
        private int codigoReduzidoDaContaContabilADebitar;
        public int CodigoReduzidoDaContaContabilADebitar
        {
            get { return codigoReduzidoDaContaContabilADebitar; }
            set
            {
                if (codigoReduzidoDaContaContabilADebitar == value) return;
                codigoReduzidoDaContaContabilADebitar = value;
                OnPropertyChanged("CodigoReduzidoDaContaContabilADebitar");
            }
        }

        private int codigoReduzidoDaContaContabilACreditar;
        public int CodigoReduzidoDaContaContabilACreditar
        {
            get { return codigoReduzidoDaContaContabilACreditar; }
            set
            {
                if (codigoReduzidoDaContaContabilACreditar == value) return;
                codigoReduzidoDaContaContabilACreditar = value;
                OnPropertyChanged("CodigoReduzidoDaContaContabilACreditar");
            }
        }

        private string nomeDaContaContabilADebitar;
        public string NomeDaContaContabilADebitar
        {
            get { return nomeDaContaContabilADebitar; }
            set
            {
                // Ordinal comparison is case-sensitive, so a name that differs only in casing
                // counts as a change; null compared with null is equal, so clearing a name that is
                // already null raises nothing.
                if (!string.Equals(nomeDaContaContabilADebitar, value, System.StringComparison.Ordinal))
                {
                    nomeDaContaContabilADebitar = value;
                    OnPropertyChanged("NomeDaContaContabilADebitar");
                }
            }
        }

        private string nomeDaContaContabilACreditar;
        public string NomeDaContaContabilACreditar
        {
            get { return nomeDaContaContabilACreditar; }
            set
            {
                if (!string.Equals(nomeDaContaContabilACreditar, value, System.StringComparison.Ordinal))
                {
                    nomeDaContaContabilACreditar = value;
                    OnPropertyChanged("NomeDaContaContabilACreditar");
                }
            }
        }

        public string SituacaoAsString
        {
            // Situacao true gives "Ativo" and false gives "Inativo"; this property has no setter
            // and raises no notification of its own when Situacao changes.
            get { return this.Situacao ? "Ativo" : "Inativo"; }
        }
    }
}

/*
 * Validates a material return with the same date and movement rules as a withdrawal, differing
 * only in the messages it reports.
 */
namespace Domain.bo {
    using System;
    using System.Linq;
    using System.Text;

    public class DevolucaoDeMaterialBO : RetiradaDeMaterialBO {

        /// <summary>
        /// This hides rather than overrides the base Valida, so a call through a
        /// RetiradaDeMaterialBO-typed reference runs the withdrawal messages instead of these.
        /// </summary>
        public new void Valida() {
            var log = new StringBuilder();

            if (this.Data <= DateTime.MinValue)
                log.AppendLine("Data inválida!");

            if (this.Data.Date > DateTime.Today)
                log.AppendLine("Data está no futuro!");

            if (!this.Movimentos.Any())
                log.AppendLine("Nenhuma devolução foi informada!");

            if (this.Movimentos.Any(m => m.Quantidade <= 0))
                log.AppendLine("Há itens sem quantidade a devolver!");

            if (log.Length > 0)
                throw new Exception(log.ToString());
        }
    }
}

using System.Collections.Generic;
using Domain.entity;
using BusinessObjects.repository;

namespace BusinessObjects.manager
{
    /// <summary>
    /// Tells where an e-mail account is in use. The accounts are referred to only by the system
    /// parameters that hold their ids.
    /// </summary>
    public class ContaDeEmailManager
    {
        /// <summary>
        /// Returns the uses of the account separated by commas, or an empty string when it has
        /// none.
        /// </summary>
        public string ConsultaUsos(int idConta)
        {
            var usos = new Dictionary<string, string>
            {
                { ParametroDeSistema.ID_CONTA_EMAIL_ORDENS_DE_COMPRA, "Envio de ordens de compra" },
                { ParametroDeSistema.CONTA_EMAIL_NOTIFICACOES_OBRIGACOES_CLIENTES, "Notificações de obrigações a clientes" },
                { ParametroDeSistema.CONTA_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS, "Notificações de obrigações a usuários" },
                { ParametroDeSistema.DORNEVO_ID_CONTA_DE_EMAIL, "Notificações da integração DORNEVO" },
                { ParametroDeSistema.NOTIFICACAO_PGTO_ID_CONTA_DE_EMAIL, "Notificações de pagamento" }
            };

            var repository = new ParametroDeSistemaRepository();
            var encontrados = new List<string>();
            foreach (var uso in usos)
            {
                if (repository.ValorDeParametroAsInt(uso.Key) == idConta)
                {
                    encontrados.Add(uso.Value);
                }
            }

            return string.Join(", ", encontrados);
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.manager
{
    public class ClienteObrigacaoManager
    {
        /// <summary>
        /// Gives every listed client obligation to the user, or takes it from whoever holds it
        /// when idUsuario is null.
        /// </summary>
        public void SalvaAtribuicoes(List<int> idsClienteObrigacoes, int? idUsuario)
        {
            AppDataContext db = WorkingUnit.GetDb();

            var clienteObrigacoes = db.GetTable<ClienteObrigacao>().Where(c => idsClienteObrigacoes.Contains(c.Id)).ToList();

            foreach (var clienteObrigacao in clienteObrigacoes)
                clienteObrigacao.IdUsuario = idUsuario;

            db.SubmitChanges();
        }
    }
}

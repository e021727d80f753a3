/*
 * Reads stock movements and fills in their item, user and storage-location names. Both queries
 * pass their rows to completaNomes, which fetches the related rows in one query per table and
 * writes the names onto the same objects it returns.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.manager
{
    public partial class MovimentoDeEstoqueManager
    {
        /// <summary>
        /// Withdrawals of the item from the location made without a material requisition, most
        /// recent first, with the item and user names filled in.
        /// </summary>
        public List<MovimentoDeEstoque> ListaRetiradasSemRequisicao(int idItem, int idLocal)
        {
            AppDataContext context = WorkingUnit.GetDb();

            // Only exits whose origin is the withdrawal without requisition; the strings must
            // match the stored values exactly.
            var movimentos = context.GetTable<MovimentoDeEstoque>()
                .Where(movimento => movimento.IdItem == idItem &&
                                    movimento.IdLocal == idLocal &&
                                    movimento.Origem == "RetiradaSemRequisicao" &&
                                    movimento.Natureza == "SAIDA")
                .OrderByDescending(movimento => movimento.DataReferencia)
                .ThenByDescending(movimento => movimento.Id);

            return completaNomes(context, movimentos.ToList());
        }

        /// <summary>
        /// Null when no stock movement has this id.
        /// </summary>
        public MovimentoDeEstoque Consulta(int id)
        {
            AppDataContext context = WorkingUnit.GetDb();

            // A list is used so the single row goes through the same name filling; FirstOrDefault
            // then gives null when the id is absent.
            var movimentos = context.GetTable<MovimentoDeEstoque>().Where(movimento => movimento.Id == id).ToList();

            return completaNomes(context, movimentos).FirstOrDefault();
        }

        private List<MovimentoDeEstoque> completaNomes(AppDataContext context, List<MovimentoDeEstoque> movimentos)
        {
            // Distinct ids keep the IN lists short; an empty list yields empty dictionaries and
            // nothing is filled.
            var idsItens = movimentos.Select(movimento => movimento.IdItem).Distinct().ToList();
            var idsUsuarios = movimentos.Select(movimento => movimento.IdUsuario).Distinct().ToList();
            var idsLocais = movimentos.Select(movimento => movimento.IdLocal).Distinct().ToList();

            // Each table is read once for all movements rather than once per movement.
            var itens = context.GetTable<ItemDeEstoque>().Where(item => idsItens.Contains(item.Id)).ToDictionary(item => item.Id);
            var usuarios = context.GetTable<Usuario>().Where(usuario => idsUsuarios.Contains(usuario.Id)).ToDictionary(usuario => usuario.Id);
            var locais = context.GetTable<LocalDeArmazenagem>().Where(local => idsLocais.Contains(local.Id)).ToDictionary(local => local.Id);

            foreach (var movimento in movimentos)
            {
                // A name is written only when the related row is found; otherwise the property
                // keeps whatever it held.
                if (itens.ContainsKey(movimento.IdItem))
                    movimento.NomeDoItem = itens[movimento.IdItem].Nome;
                if (usuarios.ContainsKey(movimento.IdUsuario))
                    movimento.NomeDoUsuario = usuarios[movimento.IdUsuario].Nome;
                if (locais.ContainsKey(movimento.IdLocal))
                    movimento.NomeDoLocalDeArmazenagem = locais[movimento.IdLocal].Nome;
            }

            // The same list passed in is returned, with its movements changed in place.
            return movimentos;
        }
    }
}

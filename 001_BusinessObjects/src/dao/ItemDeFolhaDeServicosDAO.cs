/*
 * Reads and saves the line items of a service sheet. Both Lista overloads build a filtered query
 * and pass it to join, which adds client, contract, unit and billing data and returns the items in
 * execution-date order. Salva takes the edited list back, skips total rows and turns each item's
 * state into an insert, delete or update, all submitted together.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.type;

namespace BusinessObjects.dao
{
    public class ItemDeFolhaDeServicosDAO : DAO<ItemDeFolhaDeServicos>
    {
        public List<ItemDeFolhaDeServicos> Lista(int idFolhaDeServicos)
        {
            return join(db.GetTable<ItemDeFolhaDeServicos>().Where(item => item.IdFolhaDeServicos == idFolhaDeServicos));
        }

        public List<ItemDeFolhaDeServicos> Lista(List<int> idsFolhasDeServicos)
        {
            // Contains on the id list becomes an IN filter in SQL. An empty list matches no items.
            return join(db.GetTable<ItemDeFolhaDeServicos>().Where(item => idsFolhasDeServicos.Contains(item.IdFolhaDeServicos)));
        }

        /// <summary>
        /// Saves the items of one sheet in a single SubmitChanges. Total rows are never stored;
        /// removed items are deleted, new ones get idFolhaDeServicos and are inserted, the others
        /// are updated.
        /// </summary>
        public void Salva(IEnumerable<ItemDeFolhaDeServicos> itens, int idFolhaDeServicos)
        {
            var tabela = db.GetTable<ItemDeFolhaDeServicos>();
            foreach (var item in itens)
            {
                // Total rows are skipped before any state check, so even a removed total row is
                // never deleted.
                if (item.IsTotal)
                {
                    continue;
                }
                if (item.State == State.Removed)
                {
                    // An item removed before it was ever saved has no row, so it is dropped rather
                    // than deleted.
                    if (item.Id == 0)
                    {
                        continue;
                    }
                    // The item is attached before DeleteOnSubmit, which only accepts entities the
                    // context tracks.
                    attach(item);
                    tabela.DeleteOnSubmit(item);
                    continue;
                }
                if (item.Id == 0)
                {
                    // The sheet id is set only on new items. Existing items keep the one they were
                    // loaded with.
                    item.IdFolhaDeServicos = idFolhaDeServicos;
                    tabela.InsertOnSubmit(item);
                    continue;
                }
                // Existing items are only attached here; their changes reach the database through
                // the single SubmitChanges below.
                attach(item);
            }
            db.SubmitChanges();
        }

        /// <summary>
        /// Left joins: the client, contract item, contract, unit and billable record are optional.
        /// The item's status is the status of its billable record.
        /// </summary>
        private List<ItemDeFolhaDeServicos> join(IQueryable<ItemDeFolhaDeServicos> itens)
        {
            // The contract is joined through itemDeContrato, so an item without a contract item
            // also has no contract. Billable records are matched only when their origin text is
            // the service-sheet one, because IdOrigem alone can point to rows of other origins.
            var query = from item in itens
                        join cliente in db.GetTable<ClienteFornecedorEntity>() on item.IdCliente equals (int?)cliente.Id into clientes
                        from cliente in clientes.DefaultIfEmpty()
                        join itemDeContrato in db.GetTable<ItemDeContratoDeServicosEntity>() on item.IdItemDeContrato equals (int?)itemDeContrato.Id into itensDeContrato
                        from itemDeContrato in itensDeContrato.DefaultIfEmpty()
                        join contrato in db.GetTable<ContratoDeServicosEntity>() on itemDeContrato.IdContrato equals contrato.Id into contratos
                        from contrato in contratos.DefaultIfEmpty()
                        join unidade in db.GetTable<UnidadeDeMedida>() on item.IdUnidade equals (int?)unidade.Id into unidades
                        from unidade in unidades.DefaultIfEmpty()
                        join faturavel in db.GetTable<FaturavelEntity>().Where(f => f.Origem == "Item de folha de serviços") on item.Id equals faturavel.IdOrigem into faturaveis
                        from faturavel in faturaveis.DefaultIfEmpty()
                        orderby item.DataDeExecucao, item.Id
                        select new
                        {
                            item,
                            nomeDoCliente = cliente.Nome,
                            idSacado = (int?)itemDeContrato.IdSacado,
                            descricaoParaNF = itemDeContrato.DescricaoParaNF,
                            diaDeVencimento = (int?)itemDeContrato.DiaDeVencimento,
                            numeroDoContrato = contrato.NumeroContrato,
                            nomeDaUnidade = unidade.Abreviatura,
                            situacao = faturavel.Situacao
                        };
            var lista = new List<ItemDeFolhaDeServicos>();
            foreach (var row in query)
            {
                row.item.NomeDoCliente = row.nomeDoCliente;
                row.item.IdSacado = row.idSacado;
                row.item.DescricaoParaNF = row.descricaoParaNF;
                // The due day falls back to 0 when the item has no contract item.
                row.item.DiaDeVencimento = row.diaDeVencimento ?? 0;
                row.item.CaptionDoContrato = row.numeroDoContrato;
                row.item.NomeDaUnidade = row.nomeDaUnidade;
                row.item.Situacao = row.situacao;
                lista.Add(row.item);
            }
            return lista;
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.repository
{
    public partial class FaturavelRepository
    {
        /// <summary>
        /// The supplier invoice items bought for a service order that is billed as a faturável: the
        /// faturável of origin "Ordem de serviço" whose IdOrigem is the order number the item's
        /// purchase order carries (NumeroDoPedido) and whose client is the order's client. Each row
        /// repeats the retention of its whole invoice.
        /// </summary>
        private IQueryable<ItemDeNota> recuperaItensDeNotasFiscaisDeFornecedores(IEnumerable<int> idsFaturaveis)
        {
            var ids = idsFaturaveis.ToList();

            return from faturavel in Db.GetTable<FaturavelEntity>()
                   where ids.Contains(faturavel.Id) && faturavel.Origem == "Ordem de serviço"
                   join item in Db.GetTable<ViewItemDeNotaFiscalDeFornecedor>()
                       on new { IdCliente = (int?)faturavel.IdCliente, NumeroDoPedido = faturavel.IdOrigem.ToString() }
                       equals new { IdCliente = item.ItemIdClienteDaOS, NumeroDoPedido = item.ItemNumeroDoPedido }
                   select new ItemDeNota
                   {
                       IdFaturavel = faturavel.Id,
                       IdNota = item.NotaId,
                       Valor = item.ItemValorFinalLiquido,
                       ValorRetencoes = item.NotaValorTotalDasRetencoes
                   };
        }

        /// <summary>
        /// The faturáveis (tracked, to be updated) that items of the supplier invoice were bought
        /// for, matched as in recuperaItensDeNotasFiscaisDeFornecedores.
        /// </summary>
        private IQueryable<FaturavelEntity> recuperaFaturaveisVinculadosANotaFiscalDeFornecedor(int idNota)
        {
            var itens = Db.GetTable<ViewItemDeNotaFiscalDeFornecedor>().Where(i => i.NotaId == idNota);

            return (from faturavel in Db.GetTable<FaturavelEntity>()
                    where faturavel.Origem == "Ordem de serviço"
                          && itens.Any(i => i.ItemIdClienteDaOS == faturavel.IdCliente && i.ItemNumeroDoPedido == faturavel.IdOrigem.ToString())
                    select faturavel);
        }
    }
}

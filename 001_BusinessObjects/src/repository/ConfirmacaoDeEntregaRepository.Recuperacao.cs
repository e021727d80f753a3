/*
 * Reads delivery confirmations of outgoing invoices, built from the invoice side so every invoice
 * passed in yields a row whether or not a confirmation exists. recuperaConfirmacoes maps the
 * headers and returns a still-unexecuted query. recuperaItens and recuperaVolumes use the same
 * left-join pattern for invoice items and volumes, then run it. Each pairs an invoice line with
 * the line stored under that invoice's confirmation. All three take a query already filtered by
 * the caller, so that filter and the joins run together in the database.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class ConfirmacaoDeEntregaRepository
    {
        /// <summary>
        /// One confirmation per invoice: the invoice data with the delivery confirmation stored for
        /// it, when there is one (an unconfirmed invoice gives Id 0 and empty entry data).
        /// </summary>
        private IQueryable<ConfirmacaoDeEntrega> recuperaConfirmacoes(IQueryable<NotaFiscalDeSaidaEntity> notas)
        {
            // Ordered by emission date, with the invoice id breaking ties, so invoices issued
            // together keep a fixed order.
            return from nota in notas
                   join confirmacao in Db.GetTable<ConfirmacaoDeEntregaEntity>() on nota.Id equals confirmacao.IdNota into confirmacoes
                   from confirmacao in confirmacoes.DefaultIfEmpty()
                   orderby nota.DataDeEmissao, nota.Id
                   select new ConfirmacaoDeEntrega
                   {
                       Id = confirmacao == null ? 0 : confirmacao.Id,
                       TimeStamp = confirmacao == null ? null : confirmacao.TimeStamp,
                       IdNota = nota.Id,
                       DataDeEmissao = nota.DataDeEmissao,
                       DataDaEntrega = confirmacao == null ? nota.DataDeSaida : confirmacao.DataDaEntrega,
                       NumeroNFSaida = nota.NumeroNotaFiscal,
                       NomeDaEmpresa = Db.Empresas.Where(e => e.Id == nota.IdEmpresa).Select(e => e.Nome).FirstOrDefault(),
                       NomeDoCliente = Db.GetTable<ClienteFornecedorEntity>().Where(c => c.Id == nota.IdCliente).Select(c => c.Nome).FirstOrDefault(),
                       NumeroNFEntrada = confirmacao == null ? null : confirmacao.NumeroNFEntrada,
                       NumeroRomaneioEntrada = confirmacao == null ? null : confirmacao.NumeroRomaneioEntrada,
                       NumeroTicketEntrada = confirmacao == null ? null : confirmacao.NumeroTicketEntrada,
                       Observacoes = confirmacao == null ? null : confirmacao.Observacoes,
                       Itens = new BindingList<ConfirmacaoDeEntrega.Item>(),
                       Volumes = new BindingList<ConfirmacaoDeEntrega.Volume>()
                   };
        }

        /// <summary>
        /// The invoice items with what was received of each; items not yet confirmed have no entry
        /// values.
        /// </summary>
        private List<ConfirmacaoDeEntrega.Item> recuperaItens(IQueryable<ItemDeNotaFiscalDeSaidaEntity> itens)
        {
            // The composite key pairs the confirmation id (0 when there is none) with the invoice
            // item id, so an item is matched only to the entry stored for that item under its
            // invoice's confirmation. The anonymous-type members have the same names and types on
            // both sides, as C# requires for the equality to compile.
            var query = from itemDeNota in itens
                        join confirmacao in Db.GetTable<ConfirmacaoDeEntregaEntity>() on itemDeNota.IdNota equals confirmacao.IdNota into confirmacoes
                        from confirmacao in confirmacoes.DefaultIfEmpty()
                        join item in Db.GetTable<ItemDeConfirmacaoDeEntregaEntity>() on new { IdConfirmacao = confirmacao == null ? 0 : confirmacao.Id, IdItemDeNota = itemDeNota.Id } equals new { item.IdConfirmacao, item.IdItemDeNota } into itensConfirmados
                        from item in itensConfirmados.DefaultIfEmpty()
                        orderby itemDeNota.Id
                        select new ConfirmacaoDeEntrega.Item
                        {
                            // Id 0 and null entry values mark an item not yet confirmed; the
                            // outgoing quantity and values always come from the invoice item.
                            Id = item == null ? 0 : item.Id,
                            IdConfirmacao = confirmacao == null ? 0 : confirmacao.Id,
                            IdItemDeNota = itemDeNota.Id,
                            NomeDoItemDeEstoque = Db.GetTable<ItemDeEstoque>().Where(i => i.Id == itemDeNota.IdItem).Select(i => i.Nome).FirstOrDefault(),
                            AbreviaturaDaUnidadeDeMedida = Db.GetTable<UnidadeDeMedida>().Where(u => u.Id == itemDeNota.IdUnidadeDeMedida).Select(u => u.Abreviatura).FirstOrDefault(),
                            QuantidadeSaida = itemDeNota.Quantidade,
                            ValorUnitarioSaida = itemDeNota.ValorUnitario,
                            ValorTotalSaida = itemDeNota.ValorTotal,
                            QuantidadeEntrada = item == null ? null : item.Quantidade,
                            ValorUnitarioEntrada = item == null ? null : item.ValorUnitario,
                            ValorTotalEntrada = item == null ? null : item.ValorTotal
                        };

            // Materialised here, unlike recuperaConfirmacoes, so the caller gets a list and not a
            // query.
            return query.ToList();
        }

        /// <summary>
        /// The invoice volumes with what was received of each.
        /// </summary>
        private List<ConfirmacaoDeEntrega.Volume> recuperaVolumes(IQueryable<VolumeDeNotaFiscalDeSaidaEntity> volumes)
        {
            // Same pattern as recuperaItens, keyed on the confirmation id and the invoice volume
            // id.
            var query = from volumeDeNota in volumes
                        join confirmacao in Db.GetTable<ConfirmacaoDeEntregaEntity>() on volumeDeNota.IdNota equals confirmacao.IdNota into confirmacoes
                        from confirmacao in confirmacoes.DefaultIfEmpty()
                        join volume in Db.GetTable<VolumeDeConfirmacaoDeEntregaEntity>() on new { IdConfirmacao = confirmacao == null ? 0 : confirmacao.Id, IdVolumeDeNota = volumeDeNota.Id } equals new { volume.IdConfirmacao, volume.IdVolumeDeNota } into volumesConfirmados
                        from volume in volumesConfirmados.DefaultIfEmpty()
                        orderby volumeDeNota.Id
                        select new ConfirmacaoDeEntrega.Volume
                        {
                            // Id 0 and null entry quantity and weights mark a volume not yet
                            // confirmed.
                            Id = volume == null ? 0 : volume.Id,
                            IdConfirmacao = confirmacao == null ? 0 : confirmacao.Id,
                            IdNota = volumeDeNota.IdNota,
                            IdVolumeDeNota = volumeDeNota.Id,
                            Especie = volumeDeNota.Especie,
                            QuantidadeSaida = volumeDeNota.Quantidade,
                            PesoBrutoSaida = volumeDeNota.PesoBruto,
                            PesoLiquidoSaida = volumeDeNota.PesoLiquido,
                            QuantidadeEntrada = volume == null ? null : volume.Quantidade,
                            PesoBrutoEntrada = volume == null ? null : volume.PesoBruto,
                            PesoLiquidoEntrada = volume == null ? null : volume.PesoLiquido
                        };

            return query.ToList();
        }
    }
}

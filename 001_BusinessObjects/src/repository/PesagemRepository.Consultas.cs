/*
 * Reads weighings for display. A shared query joins each weighing to its scale and, where present,
 * its stock item and the planting chain. Two builders turn that query into full business objects
 * or into lighter list rows. The public lists start from finished, uncancelled weighings on the
 * scales the user may use that have no link yet, and some narrow them by movement type. Each
 * filter is applied to the entity query before the projection, so every list is read with one
 * database query.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.proxy;

namespace BusinessObjects.repository
{
    public partial class PesagemRepository
    {
        /// <summary>
        /// A weighing with its scale, item (and unit), what it is linked to (view_Pesagem) and, for
        /// harvest weighings, the planting with its year, field, crop, variety and farm. Kept in
        /// the order of the query.
        /// </summary>
        private IQueryable<Pesagem> queryPesagens(IQueryable<PesagemEntity> pesagens)
        {
            // Only the scale join is inner, so a weighing whose scale row is missing is dropped.
            // The item, the planting and the planting's year, field, crop, variety and farm are
            // left joins. When there is no planting, its keys are null in the joined row, so the
            // later joins find nothing and those fields stay null.
            return from pesagem in pesagens
                   join balanca in Db.GetTable<BalancaEntity>() on pesagem.IdBalanca equals balanca.Id
                   join item in Db.GetTable<ItemDeEstoque>() on pesagem.IdItemDeEstoque equals (int?)item.Id into itens
                   from item in itens.DefaultIfEmpty()
                   join lavoura in Db.GetTable<Lavoura>() on pesagem.IdLavoura equals (int?)lavoura.Id into lavouras
                   from lavoura in lavouras.DefaultIfEmpty()
                   join ano in Db.GetTable<AnoAgricola>() on lavoura.IdAnoAgricola equals ano.Id into anos
                   from ano in anos.DefaultIfEmpty()
                   join talhao in Db.GetTable<Talhao>() on lavoura.IdTalhao equals talhao.Id into talhoes
                   from talhao in talhoes.DefaultIfEmpty()
                   join cultura in Db.GetTable<Cultura>() on lavoura.IdCultura equals cultura.Id into culturas
                   from cultura in culturas.DefaultIfEmpty()
                   join variedade in Db.GetTable<Variedade>() on lavoura.IdVariedade equals (int?)variedade.Id into variedades
                   from variedade in variedades.DefaultIfEmpty()
                   join fazenda in Db.Fazendas on lavoura.IdFazenda equals fazenda.Id into fazendas
                   from fazenda in fazendas.DefaultIfEmpty()
                   select new Pesagem
                   {
                       // The unit abbreviation and the three link fields are each read by their
                       // own subquery. The (int?) cast on IdVinculo makes it null when the
                       // weighing has no row in view_Pesagem; the two text fields are then null
                       // too.
                       Id = pesagem.Id,
                       TimeStamp = pesagem.TimeStamp,
                       IdBalanca = pesagem.IdBalanca,
                       PrefixoDaBalanca = balanca.Prefixo,
                       NomeDaBalanca = balanca.Nome,
                       IdEmpresa = balanca.IdEmpresa,
                       NumeroDoTicket = pesagem.NumeroDoTicket,
                       TipoDeMovimentacao = pesagem.TipoDeMovimentacao,
                       NomeDoMotorista = pesagem.NomeDoMotorista,
                       PrimeiraPlaca = pesagem.PrimeiraPlaca,
                       SegundaPlaca = pesagem.SegundaPlaca,
                       DataEHoraDaEntrada = pesagem.DataEHoraDaEntrada,
                       DataEHoraDaSaida = pesagem.DataEHoraDaSaida,
                       PesoNaEntrada = pesagem.PesoNaEntrada,
                       PesoNaSaida = pesagem.PesoNaSaida,
                       PesoLiquido = pesagem.PesoLiquido,
                       DataEHoraDaEmissaoDoTicket = pesagem.DataEHoraDaEmissaoDoTicket,
                       DataEHoraDoCancelamento = pesagem.DataEHoraDoCancelamento,
                       IdItemDeEstoque = pesagem.IdItemDeEstoque,
                       NomeDoItemDeEstoque = item == null ? null : item.Nome,
                       IdUnidadeDeMedida = item == null ? (int?)null : item.IdUnidade,
                       AbreviaturaDaUnidadeDeMedida = item == null ? null : Db.GetTable<UnidadeDeMedida>().Where(u => u.Id == item.IdUnidade).Select(u => u.Abreviatura).FirstOrDefault(),
                       IdLavoura = pesagem.IdLavoura,
                       IdAnoAgricola = lavoura == null ? (int?)null : lavoura.IdAnoAgricola,
                       NomeDoAnoAgricola = ano == null ? null : ano.AnoFormatado,
                       Safra = lavoura == null ? null : lavoura.Safra,
                       CodigoDoTalhao = talhao == null ? null : talhao.Codigo,
                       NomeDaCultura = cultura == null ? null : cultura.Nome,
                       NomeDaVariedade = variedade == null ? null : variedade.Nome,
                       AreaDaLavoura = lavoura == null ? (decimal?)null : lavoura.Area,
                       NomeDaFazenda = fazenda == null ? null : fazenda.Nome,
                       TipoDeVinculo = Db.GetTable<Domain.view.ViewPesagem>().Where(v => v.IdPesagem == pesagem.Id).Select(v => v.TipoDeVinculo).FirstOrDefault(),
                       IdVinculo = Db.GetTable<Domain.view.ViewPesagem>().Where(v => v.IdPesagem == pesagem.Id).Select(v => (int?)v.IdVinculo).FirstOrDefault(),
                       NumeroDoDocumento = Db.GetTable<Domain.view.ViewPesagem>().Where(v => v.IdPesagem == pesagem.Id).Select(v => v.NumeroDoDocumento).FirstOrDefault()
                   };
        }

        /// <summary>
        /// Runs the projection at once and returns the matching weighings as business objects.
        /// </summary>
        private List<Pesagem> montaPesagens(IQueryable<PesagemEntity> pesagens)
        {
            return queryPesagens(pesagens).ToList();
        }

        /// <summary>
        /// The query is materialized first and the proxy mapping then runs in memory over the
        /// finished Pesagem objects.
        /// </summary>
        private List<PesagemProxy> montaPesagensProxy(IQueryable<PesagemEntity> pesagens)
        {
            // Only the fields listed here reach the list row. TimeStamp, IdBalanca, NomeDaBalanca,
            // IdEmpresa, IdAnoAgricola, NomeDaFazenda and NumeroDoDocumento are read by the query
            // but not copied, and a field added to the query reaches this row only if it is also
            // copied here.
            return queryPesagens(pesagens).ToList().Select(p => new PesagemProxy
            {
                Id = p.Id,
                PrefixoDaBalanca = p.PrefixoDaBalanca,
                NumeroDoTicket = p.NumeroDoTicket,
                TipoDeMovimentacao = p.TipoDeMovimentacao,
                NomeDoMotorista = p.NomeDoMotorista,
                PrimeiraPlaca = p.PrimeiraPlaca,
                SegundaPlaca = p.SegundaPlaca,
                DataEHoraDaEntrada = p.DataEHoraDaEntrada,
                DataEHoraDaSaida = p.DataEHoraDaSaida,
                PesoNaEntrada = p.PesoNaEntrada,
                PesoNaSaida = p.PesoNaSaida,
                PesoLiquido = p.PesoLiquido,
                DataEHoraDaEmissaoDoTicket = p.DataEHoraDaEmissaoDoTicket,
                DataEHoraDoCancelamento = p.DataEHoraDoCancelamento,
                IdItemDeEstoque = p.IdItemDeEstoque,
                NomeDoItemDeEstoque = p.NomeDoItemDeEstoque,
                IdUnidadeDeMedida = p.IdUnidadeDeMedida,
                AbreviaturaDaUnidadeDeMedida = p.AbreviaturaDaUnidadeDeMedida,
                IdLavoura = p.IdLavoura,
                NomeDoAnoAgricola = p.NomeDoAnoAgricola,
                Safra = p.Safra,
                CodigoDoTalhao = p.CodigoDoTalhao,
                NomeDaCultura = p.NomeDaCultura,
                NomeDaVariedade = p.NomeDaVariedade,
                AreaDaLavoura = p.AreaDaLavoura,
                TipoDeVinculo = p.TipoDeVinculo,
                IdVinculo = p.IdVinculo
            }).ToList();
        }
        /// <summary>
        /// Finished, not cancelled weighings of the scales the user may use that nothing is linked
        /// to yet (no row in view_Pesagem), newest first.
        /// </summary>
        private IQueryable<PesagemEntity> queryPesagensSemVinculo(int idUsuario)
        {
            // This is kept as a subquery, and the Contains below turns it into a membership test.
            // A user with no scale permissions therefore gets an empty list.
            var idsBalancas = Db.GetTable<PermissaoDeAcessoABalancaEntity>().Where(p => p.IdUsuario == idUsuario).Select(p => p.IdBalanca);
            // Any weighing id present in view_Pesagem counts as linked and is excluded, whatever
            // its link type.
            var idsVinculadas = Db.GetTable<Domain.view.ViewPesagem>().Select(v => v.IdPesagem);

            // A net weight marks a finished weighing. Ties on entry time are broken by descending
            // id, so the order does not change between runs.
            return from pesagem in Db.GetTable<PesagemEntity>()
                   where idsBalancas.Contains(pesagem.IdBalanca)
                         && pesagem.PesoLiquido != null && pesagem.DataEHoraDoCancelamento == null
                         && !idsVinculadas.Contains(pesagem.Id)
                   orderby pesagem.DataEHoraDaEntrada descending, pesagem.Id descending
                   select pesagem;
        }

        /// <summary>
        /// Unlinked weighings of every movement type.
        /// </summary>
        public List<PesagemProxy> ListaPesagensSemVinculo(int idUsuario)
        {
            return montaPesagensProxy(queryPesagensSemVinculo(idUsuario));
        }

        public List<PesagemProxy> ListaPesagensDeExpedicaoSemVinculo(int idUsuario)
        {
            // The type filter is added to the entity query, so it runs in the database before the
            // projection. The literal must match the stored value exactly, accent included.
            return montaPesagensProxy(queryPesagensSemVinculo(idUsuario).Where(p => p.TipoDeMovimentacao == "Expedição"));
        }

        /// <summary>
        /// The same as the dispatch list, but for reception weighings.
        /// </summary>
        public List<PesagemProxy> ListaPesagensDeRecepcaoSemVinculo(int idUsuario)
        {
            return montaPesagensProxy(queryPesagensSemVinculo(idUsuario).Where(p => p.TipoDeMovimentacao == "Recepção"));
        }
    }
}

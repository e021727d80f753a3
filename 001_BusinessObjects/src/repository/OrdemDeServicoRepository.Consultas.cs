/*
 * Reads work orders in two shapes: light proxies for lists, and full business objects whose
 * plantings and inputs come from separate child queries. Each property returns a fresh unexecuted
 * query, so callers can add filters and ordering before running it. ListaOrdensSemRequisicao runs
 * the proxy query, then runs the plantings query once for all returned orders. It fills each
 * order's plot codes and crop names in memory from those plantings.
 */
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.proxy;

namespace BusinessObjects.repository
{
    public partial class OrdemDeServicoRepository
    {
        /// <summary>
        /// List rows of the work orders with their operation, operator, service contract and the
        /// material requisition made for them. Plot codes and crop names are filled by the caller.
        /// </summary>
        private IQueryable<OrdemDeServicoProxy> QueryOrdensProxy
        {
            get
            {
                // Operation, operator and contract are left joins, so an order without any of them
                // still appears, with those names null. The crop name comes from a correlated
                // subquery and is null when the crop is not found.
                return from ordem in Db.GetTable<OrdemDeServico>()
                       join operacao in Db.GetTable<OperacaoAgricola>() on ordem.IdOperacaoAgricola equals operacao.Id into operacoes
                       from operacao in operacoes.DefaultIfEmpty()
                       join operador in Db.GetTable<Operador>() on ordem.IdOperador equals operador.Id into operadores
                       from operador in operadores.DefaultIfEmpty()
                       join contrato in Db.GetTable<ContratoDeServicoAgricola>() on ordem.IdContratoDeServico equals (int?)contrato.Id into contratos
                       from contrato in contratos.DefaultIfEmpty()
                       select new OrdemDeServicoProxy
                       {
                           // IdRequisicaoDeMaterial casts to int? inside its subquery, so
                           // FirstOrDefault yields null rather than 0 when no requisition is
                           // linked to the order.
                           Id = ordem.Id,
                           Numero = ordem.Numero,
                           DataDeEmissao = ordem.DataDeEmissao,
                           Situacao = ordem.Situacao,
                           NumeroContrato = contrato == null ? null : contrato.NumeroContrato,
                           IdRequisicaoDeMaterial = Db.GetTable<OrdemDeServicoDeRequisicaoDeMaterial>().Where(r => r.IdOrdemDeServico == ordem.Id).Select(r => (int?)r.IdRequisicaoDeMaterial).FirstOrDefault(),
                           NomeDaOperacao = operacao == null ? null : operacao.Nome,
                           NomeDoOperador = operador == null ? null : operador.Nome,
                           NomeDaCultura = Db.GetTable<Cultura>().Where(c => c.Id == ordem.IdCultura).Select(c => c.Nome).FirstOrDefault(),
                           AreaTotal = ordem.AreaTotal,
                           IdAnoAgricola = ordem.IdAnoAgricola,
                           Safra = ordem.Safra,
                           IdFazenda = ordem.IdFazenda,
                           IdCultura = ordem.IdCultura,
                           IdOperacao = ordem.IdOperacaoAgricola
                       };
            }
        }

        /// <summary>
        /// Work orders with the names of their year, farm, crop, operation, operator, machine,
        /// implement and service contract (and its supplier). Plantings and inputs are loaded
        /// apart.
        /// </summary>
        private IQueryable<OrdemDeServicoBO> QueryOrdensBO
        {
            get
            {
                // Only the year is an inner join, so an order whose year row is missing is
                // dropped. Farm, crop, operation, operator, machine, implement and contract are
                // left joins. Machine and implement both read ItensDeImobilizado, through
                // IdItemDeImobilizado and IdItemDeImobilizado2 respectively.
                return from ordem in Db.GetTable<OrdemDeServico>()
                       join ano in Db.GetTable<AnoAgricola>() on ordem.IdAnoAgricola equals ano.Id
                       join fazenda in Db.Fazendas on ordem.IdFazenda equals fazenda.Id into fazendas
                       from fazenda in fazendas.DefaultIfEmpty()
                       join cultura in Db.GetTable<Cultura>() on ordem.IdCultura equals cultura.Id into culturas
                       from cultura in culturas.DefaultIfEmpty()
                       join operacao in Db.GetTable<OperacaoAgricola>() on ordem.IdOperacaoAgricola equals operacao.Id into operacoes
                       from operacao in operacoes.DefaultIfEmpty()
                       join operador in Db.GetTable<Operador>() on ordem.IdOperador equals operador.Id into operadores
                       from operador in operadores.DefaultIfEmpty()
                       join maquina in Db.ItensDeImobilizado on ordem.IdItemDeImobilizado equals (int?)maquina.Id into maquinas
                       from maquina in maquinas.DefaultIfEmpty()
                       join implemento in Db.ItensDeImobilizado on ordem.IdItemDeImobilizado2 equals (int?)implemento.Id into implementos
                       from implemento in implementos.DefaultIfEmpty()
                       join contrato in Db.GetTable<ContratoDeServicoAgricola>() on ordem.IdContratoDeServico equals (int?)contrato.Id into contratos
                       from contrato in contratos.DefaultIfEmpty()
                       select new OrdemDeServicoBO
                       {
                           // Contract fields, including the supplier id, are null when the order
                           // has no contract. IdRequisicaoDeMaterial follows the same int?
                           // subquery rule as in QueryOrdensProxy.
                           Id = ordem.Id,
                           TimeStamp = ordem.TimeStamp,
                           IdAnoAgricola = ordem.IdAnoAgricola,
                           AnoFormatado = ano.AnoFormatado,
                           Safra = ordem.Safra,
                           DataDeEmissao = ordem.DataDeEmissao,
                           DataExecucaoInicial = ordem.DataExecucaoInicial,
                           DataExecucaoFinal = ordem.DataExecucaoFinal,
                           IdUsuario = ordem.IdUsuario,
                           IdFazenda = ordem.IdFazenda,
                           IdOperador = ordem.IdOperador,
                           IdOperacaoAgricola = ordem.IdOperacaoAgricola,
                           IdCultura = ordem.IdCultura,
                           Situacao = ordem.Situacao,
                           QuantidadeDeLavouras = ordem.QuantidadeDeLavouras,
                           AreaTotal = ordem.AreaTotal,
                           Observacao = ordem.Observacao,
                           Numero = ordem.Numero,
                           ValorPorHa = ordem.ValorPorHa,
                           DataLiquidacao = ordem.DataLiquidacao,
                           DataCancelamento = ordem.DataCancelamento,
                           HorimetroInicial = ordem.HorimetroInicial,
                           IdMaquina = ordem.IdItemDeImobilizado,
                           DescricaoDaMaquina = maquina == null ? null : maquina.Descricao,
                           IdImplemento = ordem.IdItemDeImobilizado2,
                           DescricaoDoImplemento = implemento == null ? null : implemento.Descricao,
                           DataRealizacao = ordem.DataRealizacao,
                           HorimetroFinal = ordem.HorimetroFinal,
                           HorasTrabalhadas = ordem.HorasTrabalhadas,
                           MotivoCancelamento = ordem.MotivoCancelamento,
                           IdContratoDeServico = ordem.IdContratoDeServico,
                           NumeroContrato = contrato == null ? null : contrato.NumeroContrato,
                           DescricaoDoContrato = contrato == null ? null : contrato.Observacao,
                           IdFornecedor = contrato == null ? (int?)null : contrato.IdFornecedor,
                           NomeDoOperador = operador == null ? null : operador.Nome,
                           NomeDaCultura = cultura == null ? null : cultura.Nome,
                           NomeDaFazenda = fazenda == null ? null : fazenda.Nome,
                           NomeDaOperacao = operacao == null ? null : operacao.Nome,
                           IdRequisicaoDeMaterial = Db.GetTable<OrdemDeServicoDeRequisicaoDeMaterial>().Where(r => r.IdOrdemDeServico == ordem.Id).Select(r => (int?)r.IdRequisicaoDeMaterial).FirstOrDefault(),
                           Vazao = ordem.Vazao,
                           CapacidadeDoTanque = ordem.CapacidadeDoTanque,
                           NumeroDeTanques = ordem.NumerodeTanques,
                           UmidadeRelativa = ordem.UmidadeRelativa,
                           Temperatura = ordem.Temperatura,
                           VelocidadeDoVento = ordem.VelocidadeDoVento
                       };
            }
        }

        /// <summary>
        /// The plantings of the orders, with the data of the planting, its field, crop, variety and
        /// the business unit of its farm, in sequence.
        /// </summary>
        private IQueryable<OrdemDeServicoBO.Lavoura> QueryLavourasBO
        {
            get
            {
                // Field, crop and farm are inner joins, so a planting whose field, crop or farm
                // row is missing is left out; only the variety is optional. Ordering by order id,
                // then Sequencia, keeps each order's plantings together and in sequence.
                return from lavouraDaOrdem in Db.GetTable<LavouraDeOrdemDeServico>()
                       join lavoura in Db.GetTable<Lavoura>() on lavouraDaOrdem.IdLavoura equals lavoura.Id
                       join talhao in Db.GetTable<Talhao>() on lavoura.IdTalhao equals talhao.Id
                       join cultura in Db.GetTable<Cultura>() on lavoura.IdCultura equals cultura.Id
                       join fazenda in Db.Fazendas on lavoura.IdFazenda equals fazenda.Id
                       join variedade in Db.GetTable<Variedade>() on lavoura.IdVariedade equals (int?)variedade.Id into variedades
                       from variedade in variedades.DefaultIfEmpty()
                       orderby lavouraDaOrdem.IdOrdemDeServico, lavouraDaOrdem.Sequencia
                       select new OrdemDeServicoBO.Lavoura
                       {
                           // Area is read from the order's planting link and AreaDaLavoura from
                           // the planting itself. IdUnidadeDeNegocio comes from the planting's
                           // farm.
                           Id = lavouraDaOrdem.Id,
                           TimeStamp = lavouraDaOrdem.TimeStamp,
                           IdOrdemDeServico = lavouraDaOrdem.IdOrdemDeServico,
                           Sequencia = lavouraDaOrdem.Sequencia,
                           IdLavoura = lavouraDaOrdem.IdLavoura,
                           IdEmpresa = lavoura.IdEmpresa,
                           IdAnoAgricola = lavoura.IdAnoAgricola,
                           Safra = lavoura.Safra,
                           IdCultura = lavoura.IdCultura,
                           IdFazenda = lavoura.IdFazenda,
                           Area = lavouraDaOrdem.Area,
                           AreaDaLavoura = lavoura.Area,
                           IdCentroDeCusto = lavoura.IdCentroDeCusto,
                           IdUnidadeDeNegocio = fazenda.IdUnidadeDeNegocio,
                           NomeDaCultura = cultura.Nome,
                           NomeDaVariedade = variedade == null ? null : variedade.Nome,
                           CodigoDoTalhao = talhao.Codigo,
                           NomeDoTalhao = talhao.Nome
                       };
            }
        }

        /// <summary>
        /// The inputs of the orders with their item, unit and the cost account of the item's stock
        /// group, in insertion order.
        /// </summary>
        private IQueryable<OrdemDeServicoBO.Insumo> QueryInsumosBO
        {
            get
            {
                // Item and stock group are inner joins, so an input whose item or group is missing
                // is dropped. The cost account is a left join on the group's IdCustoDespesa, which
                // gives a null account name when the group has none or the account is missing.
                return from insumo in Db.GetTable<InsumoDeOrdemDeServico>()
                       join item in Db.GetTable<ItemDeEstoque>() on insumo.IdItemDeEstoque equals item.Id
                       join grupo in Db.GetTable<GrupoDeEstoque>() on item.IdGrupo equals grupo.Id
                       join conta in Db.GetTable<ContaContabil>() on grupo.IdCustoDespesa equals (int?)conta.Id into contas
                       from conta in contas.DefaultIfEmpty()
                       orderby insumo.IdOrdemDeServico, insumo.Id
                       select new OrdemDeServicoBO.Insumo
                       {
                           // NomeDaUnidade comes from a correlated subquery and is null when the
                           // item's unit is not found. IdContaDebito is taken from the group even
                           // when its account row is not found.
                           Id = insumo.Id,
                           TimeStamp = insumo.TimeStamp,
                           IdOrdemDeServico = insumo.IdOrdemDeServico,
                           IdItemDeEstoque = insumo.IdItemDeEstoque,
                           Dose = insumo.Dose,
                           QuantidadeTotal = insumo.QuantidadeTotal,
                           NomeDoItem = item.Nome,
                           NomeDaUnidade = Db.GetTable<UnidadeDeMedida>().Where(u => u.Id == item.IdUnidade).Select(u => u.Abreviatura).FirstOrDefault(),
                           IdContaDebito = grupo.IdCustoDespesa,
                           NomeDaContaDebito = conta == null ? null : conta.Nome,
                           DosePorTanque = insumo.DosePorTanque
                       };
            }
        }
        /// <summary>
        /// Orders for which no material requisition was made, by date, with their plot codes and
        /// crop names as in ListaOrdens.
        /// </summary>
        public System.Collections.Generic.List<OrdemDeServicoProxy> ListaOrdensSemRequisicao()
        {
            // This query is not materialized. It becomes a subquery in the Contains below, so the
            // exclusion is done by the database.
            var idsComRequisicao = Db.GetTable<OrdemDeServicoDeRequisicaoDeMaterial>().Select(r => r.IdOrdemDeServico);

            // Orders with at least one link in OrdemDeServicoDeRequisicaoDeMaterial are excluded.
            // Ties on issue date are ordered by Id, so the list order is stable.
            var ordens = QueryOrdensProxy
                .Where(o => !idsComRequisicao.Contains(o.Id))
                .OrderBy(o => o.DataDeEmissao).ThenBy(o => o.Id)
                .ToList();

            // The ids are held in a list so the plantings are fetched in one query for all orders.
            // With no orders, the list is empty and so are the plantings.
            var idsOrdens = ordens.Select(o => o.Id).ToList();
            // ToLookup runs the plantings query and groups the rows by order id. Within each group
            // the rows stay in the query's Sequencia order.
            var lavourasPorOrdem = QueryLavourasBO.Where(l => idsOrdens.Contains(l.IdOrdemDeServico)).ToLookup(l => l.IdOrdemDeServico);

            foreach (var ordem in ordens)
            {
                // Orders without plantings are skipped. Their CodigosDosTalhoes is not set, and
                // their NomeDaCultura keeps the value from the crop subquery.
                if (!lavourasPorOrdem.Contains(ordem.Id))
                    continue;

                var lavouras = lavourasPorOrdem[ordem.Id];
                // Duplicate field codes are removed before MyString.FromList is called with the
                // separator ", ". For example, plantings on fields T1, T1 and T2 pass the list T1,
                // T2.
                ordem.CodigosDosTalhoes = RENRAVO.Infra.TypeExtension.MyString.FromList(lavouras.Select(l => l.CodigoDoTalhao).Distinct().ToList(), ", ");
                // The crop name from the order's own crop is replaced by the distinct crop names
                // of its plantings, built the same way.
                ordem.NomeDaCultura = RENRAVO.Infra.TypeExtension.MyString.FromList(lavouras.Select(l => l.NomeDaCultura).Distinct().ToList(), ", ");
            }

            return ordens;
        }
    }
}

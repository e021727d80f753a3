using System;
using System.Linq;
using BusinessObjects.repository;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.builder
{
    public partial class CustosComRacoesBuilder
    {
        /// <summary>
        /// Per farm (Granja) the user is authorized on and per stock item, the quantity and cost
        /// of what left the farm's storage location in the period (both dates inclusive, by
        /// reference date).
        /// </summary>
        private IQueryable<CustoComRacaoDTO> recuperaCustosDiretosDosProdutos(int idUsuario, DateTime dataInicial, DateTime dataFinal)
        {
            var granjas = from granja in Db.GetTable<Granja>()
                          join autorizacao in Db.GetTable<UsuarioEmGranja>() on granja.Id equals autorizacao.IdGranja
                          where autorizacao.IdUsuario == idUsuario && granja.IdLocalDeArmazenagem != null
                          select granja;

            return from movimento in Db.GetTable<MovimentoDeEstoque>()
                   join granja in granjas on (int?)movimento.IdLocal equals granja.IdLocalDeArmazenagem
                   where movimento.Natureza == "SAIDA"
                      && movimento.DataReferencia >= dataInicial.Date
                      && movimento.DataReferencia <= dataFinal.Date
                   group movimento by new { IdGranja = granja.Id, movimento.IdItem } into grupo
                   select new CustoComRacaoDTO
                   {
                       IdGranja = grupo.Key.IdGranja,
                       IdItemDeEstoque = grupo.Key.IdItem,
                       ConsumoDeProduto = grupo.Sum(m => m.Quantidade),
                       CustoDoProduto = grupo.Sum(m => m.Valor)
                   };
        }

        /// <summary>
        /// Amounts (debits less credits) posted in the period to cost and expense accounts of the
        /// feed factory's business unit (parameter RACOES_ID_UNIDADE_DE_NEGOCIO_FABRICA);
        /// forecasts are left out.
        /// </summary>
        private IQueryable<decimal> recuperaCustosIndiretosDaFabrica(DateTime dataInicial, DateTime dataFinal)
        {
            int idUnidadeFabrica = new ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_ID_UNIDADE_DE_NEGOCIO_FABRICA");

            return from p in Db.GetTable<ViewPartidaContabil>()
                   where p.PartidaIdUnidadeDeNegocio == idUnidadeFabrica
                      && (p.ContaGrupoDoDRE == "CUSTOS" || p.ContaGrupoDoDRE == "DESPESAS")
                      && !p.LancamentoIsPrevisao
                      && p.LancamentoDataReferencia >= dataInicial.Date
                      && p.LancamentoDataReferencia <= dataFinal.Date
                   select p.PartidaNatureza == "DEBITO" ? p.PartidaValor : -p.PartidaValor;
        }
    }
}

/*
 * Maps a reception cost table to its entity, with timestamp, and to a proxy, without, and maps
 * each cost band to its own entity.
 */
using Domain.bo;
using Domain.entity;
using Domain.proxy;

namespace Domain.adapter
{
    public class TabelaDeCustosDeRecepcaoAdapter : AdapterBase
    {
        public void Adapta (TabelaDeCustosDeRecepcaoBO bo, TabelaDeCustosDeRecepcaoEntity entity)
        {
            entity.Ativa = bo.Ativa;
            entity.Id = bo.Id;
            entity.IdItemDeEstoque = bo.IdItemDeEstoque;
            entity.Nome = bo.Nome;
            Copia (bo.TimeStamp, entity.TimeStamp);
        }

        public void Adapta (TabelaDeCustosDeRecepcaoBO bo, TabelaDeCustosDeRecepcaoProxy proxy)
        {
            proxy.Ativa = bo.Ativa;
            proxy.Id = bo.Id;
            proxy.IdItemDeEstoque = bo.IdItemDeEstoque;
            proxy.Nome = bo.Nome;
        }

        /// <summary>
        /// The band's table link comes from the idTabela argument rather than the band object, and
        /// no Id is assigned to the band entity.
        /// </summary>
        public void Adapta (TabelaDeCustosDeRecepcaoBO.Faixa bo, FaixaDeCustoDeRecepcaoEntity entity, int idTabela)
        {
            // Each band pairs an Umidade value with a CustoPorTonelada; both are copied unchanged.
            entity.CustoPorTonelada = bo.CustoPorTonelada;
            entity.IdTabela = idTabela;
            entity.Umidade = bo.Umidade;
        }
    }
}

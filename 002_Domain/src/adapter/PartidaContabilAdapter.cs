/*
 * Converts accounting entry lines between the persistence type Domain.entity.PartidaContabil and
 * the business type LancamentoContabilBO.Partida, in either direction, by copying fields one by
 * one. Each overload creates a new list and new objects, leaves its input untouched and keeps the
 * input order. Going from business to entity also fills Natureza and Valor, which the business
 * type does not carry.
 */
using System.Collections.Generic;
using Domain.bo;

namespace Domain.adapter
{
    public class PartidaContabilAdapter
    {
        /// <summary>
        /// Entity to business. The two display names come from the entity's combined code-and-name
        /// properties, and the other overload writes the account name into NomeDaContaContabil
        /// instead. CodigoReduzidoDaContaContabil is copied here but not back, so a round trip does
        /// not restore it.
        /// </summary>
        public List<LancamentoContabilBO.Partida> Adapta(IEnumerable<Domain.entity.PartidaContabil> partidas)
        {
            List<LancamentoContabilBO.Partida> retorno = new List<LancamentoContabilBO.Partida>();
            foreach (var entity in partidas)
            {
                LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida();
                partida.CodigoReduzidoDaContaContabil = entity.CodigoReduzidoDaContaContabil;
                partida.ExigeCentroDeCustos = entity.ExigeCentroDeCustos;
                partida.ExigeUnidadeDeNegocios = entity.ExigeUnidadeDeNegocios;
                partida.Id = entity.Id;
                partida.IdCentroDeCustos = entity.IdCentroDeCusto;
                partida.IdClienteFornecedor = entity.IdClienteFornecedor;
                partida.IdContaContabil = entity.IdContaContabil;
                partida.IdLancamento = entity.IdLancamento;
                partida.IdUnidadeDeNegocios = entity.IdUnidadeDeNegocio;
                partida.IdVinculo = entity.IdVinculo;
                partida.NomeDaContaContabil = entity.CodigoENomeDaContaContabil;
                partida.NomeDaUnidadeOuCentro = entity.CodigoENomeDoCentroDeResponsabilidade;
                partida.Quantidade = entity.Quantidade;
                partida.TimeStamp = entity.TimeStamp;
                partida.TipoDeVinculo = entity.TipoDeVinculo;
                partida.ValorCredito = entity.ValorCredito;
                partida.ValorDebito = entity.ValorDebito;

                partida.Historico = entity.Historico;
                retorno.Add(partida);
            }
            return retorno;
        }

        public List<Domain.entity.PartidaContabil> Adapta(IEnumerable<LancamentoContabilBO.Partida> partidas)
        {
            List<Domain.entity.PartidaContabil> retorno = new List<Domain.entity.PartidaContabil>();
            foreach (var item in partidas)
            {
                Domain.entity.PartidaContabil entity = new Domain.entity.PartidaContabil();
                entity.ExigeCentroDeCustos = item.ExigeCentroDeCustos;
                entity.ExigeUnidadeDeNegocios = item.ExigeUnidadeDeNegocios;
                entity.Id = item.Id;
                entity.IdCentroDeCusto = item.IdCentroDeCustos;
                // The business side allows no client or supplier, and a null there is stored as 0
                // on the entity.
                entity.IdClienteFornecedor = item.IdClienteFornecedor ?? 0;
                entity.IdContaContabil = item.IdContaContabil;
                entity.IdLancamento = item.IdLancamento;
                entity.IdUnidadeDeNegocio = item.IdUnidadeDeNegocios;
                entity.IdVinculo = item.IdVinculo;
                entity.NomeDaContaContabil = item.NomeDaContaContabil;
                entity.CodigoENomeDoCentroDeResponsabilidade = item.NomeDaUnidadeOuCentro;
                entity.Quantidade = item.Quantidade;
                entity.TimeStamp = item.TimeStamp;
                entity.TipoDeVinculo = item.TipoDeVinculo;
                entity.ValorCredito = item.ValorCredito;
                entity.ValorDebito = item.ValorDebito;
                // Credit wins whenever it has a value. ValorCredito 150 with ValorDebito null
                // gives Natureza "CREDITO" and Valor 150, and when both are set the debit is left
                // out of Valor. With neither set, ValorDebito.Value throws
                // InvalidOperationException.
                entity.Natureza = item.ValorCredito.HasValue ? "CREDITO" : "DEBITO";
                entity.Valor = item.ValorCredito.HasValue ? item.ValorCredito.Value : item.ValorDebito.Value;
                entity.Historico = item.Historico;
                retorno.Add(entity);
            }
            return retorno;
        }
    }
}

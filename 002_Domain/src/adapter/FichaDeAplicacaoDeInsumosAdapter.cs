/*
 * Maps input-application records in two directions of use. One overload builds the display proxy
 * for a header record, another fills the header entity for saving, and a third fills one
 * application-line entity. The header and line methods are separate, so a caller saving a whole
 * record calls the header overload once and the line overload for each application.
 */
using System;
using Domain.bo;
using Domain.entity;
using Domain.proxy;

namespace Domain.adapter
{
    public class FichaDeAplicacaoDeInsumosAdapter : AdapterBase
    {
        /// <summary>
        /// Proxy overload: passes DataAtualizacao and DataExclusao through unchanged and includes
        /// the storage location name for display. It copies no timestamp.
        /// </summary>
        public void Adapta(FichaDeAplicacaoDeInsumos ficha, FichaDeAplicacaoDeInsumosProxy proxy)
        {
            proxy.DataDaAplicacao = ficha.DataDaAplicacao;
            proxy.Id = ficha.Id;
            proxy.IdLocal = ficha.IdLocal;
            proxy.NomeDoAutor = ficha.NomeDoAutor;
            proxy.NomeDoLocalDeArmazenagem = ficha.NomeDoLocalDeArmazenagem;
            proxy.DataAtualizacao = ficha.DataAtualizacao;
            proxy.DataExclusao = ficha.DataExclusao;
        }

        /// <summary>
        /// Unlike the proxy overload, this one ignores ficha.DataAtualizacao and stamps the local
        /// clock time at the moment of adapting, so each save records when it was mapped.
        /// </summary>
        public void Adapta(FichaDeAplicacaoDeInsumos ficha, FichaDeAplicacaoDeInsumosEntity entity)
        {
            Copia(ficha.TimeStamp, entity.TimeStamp);
            entity.DataDaAplicacao = ficha.DataDaAplicacao;
            entity.Id = ficha.Id;
            entity.IdAnoAgricola = ficha.IdAnoAgricola;
            entity.IdFazenda = ficha.IdFazenda;
            entity.IdLocalDeArmazenagem = ficha.IdLocalDeArmazenagem;
            entity.NomeDoAutor = ficha.NomeDoAutor;
            entity.DataAtualizacao = Convert.ToDateTime(DateTime.Now);
        }

        /// <summary>
        /// QuantidadeTotal is copied as supplied, not derived from Dose and Area here, so a caller
        /// that changes either must keep the total consistent itself.
        /// </summary>
        public void Adapta(FichaDeAplicacaoDeInsumos.Aplicacao aplicacao, AplicacaoDeInsumo entity)
        {
            Copia(aplicacao.TimeStamp, entity.TimeStamp);
            entity.Id = aplicacao.Id;
            entity.IdFicha = aplicacao.IdFicha;
            entity.IdItemDeEstoque = aplicacao.IdItemDeEstoque;
            entity.IdLavoura = aplicacao.IdLavoura;
            entity.Dose = aplicacao.Dose;
            entity.Area = aplicacao.Area;
            entity.QuantidadeTotal = aplicacao.QuantidadeTotal;
        }
    }
}

/*
 * Blocks stock movements that would break the negative-stock rule, unless a system parameter
 * allows negative stock. It loads balance histories for the movements' locations and items, then
 * groups the movements by location, item, lot and reference date. Each group's matching history
 * validates that date. All failures are joined into one exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq;
using System.Linq;
using System.Text;
using Domain.bo;
using Domain.interfaces;
using MySql.Data.MySqlClient;

namespace BusinessObjects.repository
{
    public partial class SaldoDeEstoqueRepository : RepositoryBase, ISaldoDeEstoqueRepository
    {
        

        public void Valida(IEnumerable<MovimentoDeEstoqueBO> movimentos)
        {
            var parametroNegativo = new ParametroDeSistemaRepository().ConsultaParametro("ESTOQUE_NEGATIVO");
            // The value is trimmed and compared in upper case, so " sim " also allows negative
            // stock.
            var estoqueSetadoParaNegativo = parametroNegativo.Valor.Trim().ToUpper() == "Sim".ToUpper();

            
            if (estoqueSetadoParaNegativo)
            {
                // When negative stock is allowed, no history is loaded and no movement is checked.
                return;
            }


            // Distinct ids keep the history lookup to one entry per location and item.
            var idsLocal = movimentos.Select(m => m.IdLocal).Distinct().ToList();   
            var idsItem = movimentos.Select(m => m.IdItem).Distinct().ToList();

            //Cria lista de históricos de saldo

            var historicos = ListaHistoricos(idsLocal, idsItem);


            // Each distinct combination is validated once, however many movements share it.
            // DataReferencia.Value throws if a movement has no reference date.
            var gruposDeMovimentos = 
                movimentos
                    .GroupBy(m => new { m.IdLocal, 
                                        m.IdItem, 
                                        m.NumeroDoLote, 
                                        DataReferencia = m.DataReferencia.Value })
                    .Select(g => new { g.Key.IdLocal,
                                       g.Key.IdItem,
                                       g.Key.NumeroDoLote,
                                       g.Key.DataReferencia});

            var erros = new StringBuilder();

            var gruposDeMovimentosList = gruposDeMovimentos.ToList();

            foreach (var grupo in gruposDeMovimentosList)
            {
                try
                {
                    //Busca histórico
                    var chaveSaldo = new SaldoDeEstoqueBO.ChaveLocalItem(grupo.IdLocal, 
                                                                         grupo.IdItem, 
                                                                         grupo.NumeroDoLote);
                    // A combination with no stored history is skipped rather than reported as an
                    // error.
                    if(!historicos.ContainsKey(chaveSaldo))
                        continue;
                    var historico = historicos[chaveSaldo];

                    //Faz validação
                    historico.Valida(grupo.DataReferencia);
                }
                catch (Exception e)
                {
                    // Failures are collected so that every group is checked before anything is
                    // thrown.
                    erros.AppendLine(e.Message);
                }
            }

            //Se tiver erros, os consolida e manda alerta
            if (erros.Length > 0)
            {
                throw new Exception(erros.ToString());
            }


        }

        public void Valida(MovimentoDeEstoqueBO movimento)
        {
            // The single movement goes through the same path as a batch of one.
            Valida(new List<MovimentoDeEstoqueBO> { movimento });
        }

    }
}

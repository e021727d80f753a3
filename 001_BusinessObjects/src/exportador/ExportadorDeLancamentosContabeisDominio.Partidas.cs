using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.exportador
{
    public partial class ExportadorDeLancamentosContabeisDominio
    {
        /// <summary>
        /// The entry lines of the company in the period (both dates inclusive) whose entry origin
        /// is one of the chosen origins (every origin when none is chosen), forecasts left out,
        /// with the account's reduced code and its target classification; in date and entry
        /// order.
        /// </summary>
        private IQueryable<Partida> recuperaPartidas(int idEmpresa, DateTime dataInicial, DateTime dataFinal, List<string> origens)
        {
            var todasAsOrigens = origens == null || origens.Count == 0;
            var listaDeOrigens = origens ?? new List<string>();
            return from partida in db.GetTable<PartidaContabil>()
                   join lancamento in db.LancamentosContabeis on partida.IdLancamento equals lancamento.Id
                   join conta in db.GetTable<ContaContabil>() on partida.IdContaContabil equals conta.Id
                   where lancamento.IdEmpresa == idEmpresa
                      && lancamento.DataReferencia >= dataInicial.Date
                      && lancamento.DataReferencia <= dataFinal.Date
                      && !partida.IsPrevisao
                      && (todasAsOrigens || listaDeOrigens.Contains(lancamento.Origem))
                   orderby lancamento.DataReferencia, lancamento.Id, partida.Id
                   select new Partida
                   {
                       DataReferencia = lancamento.DataReferencia,
                       Natureza = partida.Natureza,
                       CodigoReduzido = conta.CodigoReduzido,
                       ClassificacaoDestino = conta.ClassificacaoDestino ?? string.Empty,
                       Valor = partida.Valor,
                       Historico = partida.Historico ?? lancamento.Historico ?? string.Empty
                   };
        }
    }
}

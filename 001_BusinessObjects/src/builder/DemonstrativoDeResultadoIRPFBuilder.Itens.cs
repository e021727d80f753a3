using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class DemonstrativoDeResultadoIRPFBuilder
    {
        /// <summary>
        /// Per IRPF account and month of the year, the entries of the chosen companies, summed in
        /// the account's own nature (credits less debits for a CREDORA account, the reverse
        /// otherwise), so revenues and expenses both come out positive.
        /// </summary>
        private IQueryable<Item> recuperaItens(FiltroDoDemonstrativoDeResultadoIRPFDTO filtro)
        {
            var dataInicial = filtro.DataInicial;
            var dataFinal = dataInicial.AddYears(1);
            return from partida in Db.GetTable<PartidaIRPFEntity>()
                   join lancamento in Db.GetTable<LancamentoIRPFEntity>() on partida.IdLancamento equals lancamento.Id
                   join conta in Db.GetTable<ContaIRPFEntity>() on partida.IdContaIRPF equals conta.Id
                   where filtro.IdsEmpresas.Contains(lancamento.IdEmpresa)
                      && lancamento.DataReferencia >= dataInicial
                      && lancamento.DataReferencia < dataFinal
                   group new { partida, conta } by new { partida.IdContaIRPF, lancamento.DataReferencia.Month } into grupo
                   select new Item
                   {
                       IdConta = grupo.Key.IdContaIRPF,
                       Mes = grupo.Key.Month,
                       Valor = grupo.Sum(i => i.conta.Natureza == "CREDORA"
                                                  ? (i.partida.Natureza == "CREDITO" ? i.partida.Valor : -i.partida.Valor)
                                                  : (i.partida.Natureza == "DEBITO" ? i.partida.Valor : -i.partida.Valor))
                   };
        }
    }
}

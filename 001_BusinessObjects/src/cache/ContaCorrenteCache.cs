/*
 * Holds current-account objects both as a list and as an Id-keyed dictionary that point to the
 * same instances, keeps the two in step on each update or deletion, and derives CacheInfo.Versao
 * from the newest TimeStamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.cache
{
    public class ContaCorrenteCache : CacheBase
    {
        public List<ContaCorrenteBO> Contas { get; private set; }
        public Dictionary<int, ContaCorrenteBO> ContasPorId { get; private set; }

        public ContaCorrenteCache(System.Collections.Generic.IEnumerable<ContaCorrenteBO> contas)
        {
            // The input is enumerated twice, once per collection; a repeated Id makes ToDictionary
            // throw.
            Contas = contas.ToList();
            ContasPorId = contas.ToDictionary(a => a.Id);
            calculaVersao();
        }

        public void Atualiza(ContaCorrenteBO conta)
        {
            // Replacing by Id removes the old object from the list and appends the new one at its
            // end, so list order changes on every update.
            var alvo = Contas.FirstOrDefault(a => a.Id == conta.Id);
            if (alvo != null) Contas.Remove(alvo);
            Contas.Add(conta);
            if (ContasPorId.ContainsKey(conta.Id))
                ContasPorId[conta.Id] = conta;
            else
                ContasPorId.Add(conta.Id, conta);
            calculaVersao();
        }

        public void Exclui(int idItem)
        {
            var conta = Contas.FirstOrDefault(a => a.Id == idItem);
            if (conta != null) Contas.Remove(conta);
            if (ContasPorId.ContainsKey(idItem))
                ContasPorId.Remove(idItem);
            // Deletion sets the version to Int64.MaxValue instead of recalculating it; it stays
            // there until the next Atualiza.
            CacheInfo.Versao = Int64.MaxValue;
        }


        protected override sealed void calculaVersao()
        {
            CacheInfo.Versao = Contas.Any() ? Contas.OrderByDescending(e => e.TimeStamp.ConvertToInt()).Select(e => e.TimeStamp.ConvertToInt()).First() : 0;
        }
    }
}

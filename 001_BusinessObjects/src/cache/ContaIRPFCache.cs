/*
 * Caches IRPF accounts in a list, by Id, and by CodigoReduzido. The code index covers only
 * accounts with a positive code, and at construction only those at the deepest Grau. Updates and
 * deletes keep all three structures aligned. The version follows the highest converted TimeStamp,
 * except after a delete, which sets it to Int64.MaxValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.cache
{
    public class ContaIRPFCache : CacheBase
    {

        public List<ContaIRPFBO> Contas { get; private set; }

        public Dictionary<int, ContaIRPFBO> ContasPorId { get; private set; }

        public Dictionary<int, ContaIRPFBO> ContasPorCodigo { get; private set; }

        public ContaIRPFCache(IEnumerable<ContaIRPFBO> contas)
        {
            Contas = contas.ToList();
            ContasPorId = contas.ToDictionary(c => c.Id);
            // An empty IRPF chart (before the first account or import) gives level 0 and an empty
            // code index.
            var maiorGrau = contas.Select(c => c.Grau).DefaultIfEmpty().Max();
            // Example: accounts at Grau 1, 2 and 3 put only the Grau 3 accounts with
            // CodigoReduzido > 0 in the index. ToDictionary throws if two of them share a code.
            ContasPorCodigo = contas.Where(c => c.Grau == maiorGrau && c.CodigoReduzido > 0).ToDictionary(c => c.CodigoReduzido);
            calculaVersao();
        }

        public void Atualiza(ContaIRPFBO conta)
        {
            // Replacement by Id, with the new account appended at the end of the list.
            var existente = Contas.FirstOrDefault(c => c.Id == conta.Id);
            if (existente != null)
                Contas.Remove(existente);
            Contas.Add(conta);
            if (ContasPorId.ContainsKey(conta.Id))
                ContasPorId[conta.Id] = conta;
            else
                ContasPorId.Add(conta.Id, conta);
            // Any account with a positive code is indexed here, whatever its Grau. A code of 0 or
            // less leaves the index unchanged.
            if (conta.CodigoReduzido > 0)
            {
                if (ContasPorCodigo.ContainsKey(conta.CodigoReduzido))
                    ContasPorCodigo[conta.CodigoReduzido] = conta;
                else
                    ContasPorCodigo.Add(conta.CodigoReduzido, conta);
            }
            calculaVersao();
        }

        public void Exclui(int idConta)
        {
            var existente = Contas.FirstOrDefault(c => c.Id == idConta);
            if (existente != null)
                Contas.Remove(existente);
            if (ContasPorId.ContainsKey(idConta))
                ContasPorId.Remove(idConta);
            // The code key is removed only when the account was found in the list, because its
            // code is read from that existing entry.
            if (existente != null && existente.CodigoReduzido > 0 && ContasPorCodigo.ContainsKey(existente.CodigoReduzido))
                ContasPorCodigo.Remove(existente.CodigoReduzido);
            CacheInfo.Versao = Int64.MaxValue;
        }

        protected sealed override void calculaVersao()
        {
            CacheInfo.Versao = Contas.Any() ? Contas.OrderByDescending(e => e.TimeStamp.ConvertToInt()).Select(e => e.TimeStamp.ConvertToInt()).First() : 0;
        }

    }
}

/*
 * Holds ContaContabilBO accounts in memory as a list with two lookups, one by Id and one by
 * CodigoReduzido, and keeps a version derived from record timestamps in CacheInfo. The code index
 * built at construction holds only accounts at the deepest Grau that have a positive
 * CodigoReduzido. Atualiza and Exclui update all three collections; Atualiza recomputes the
 * version while Exclui sets it to Int64.MaxValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.cache
{
    public class ContaContabilCache : CacheBase
    {
        public List<Domain.bo.ContaContabilBO> Contas { get; private set; }
        public Dictionary<int, Domain.bo.ContaContabilBO> ContasPorId { get; private set; }
        public Dictionary<int, Domain.bo.ContaContabilBO> ContasPorCodigo { get; private set; }



        public ContaContabilCache(IEnumerable<Domain.bo.ContaContabilBO> contas)
        {
            Contas = contas.ToList();
            // ToDictionary throws on duplicate Ids, so the constructor needs unique accounts.
            ContasPorId = contas.ToDictionary(c => c.Id);
            // An empty chart of accounts (a new database) gives level 0 and an empty code index.
            int maiorGrau = contas.Select(c => c.Grau).DefaultIfEmpty().Max();
            // With grades 1, 2 and 3 present, only grade-3 accounts with a code above 0 are
            // indexed; a repeated code among those makes ToDictionary throw.
            ContasPorCodigo = contas.Where(c => c.Grau == maiorGrau && c.CodigoReduzido > 0)
                                    .ToDictionary(c => c.CodigoReduzido);

            calculaVersao();
        }

        public void Atualiza(Domain.bo.ContaContabilBO conta)
        {
            // The replaced account leaves the list and the new one is appended at the end.
            Domain.bo.ContaContabilBO contaExistente = Contas.FirstOrDefault(c => c.Id == conta.Id);
            if (contaExistente != null)
                Contas.Remove(contaExistente);

            Contas.Add(conta);
            if (ContasPorId.ContainsKey(conta.Id))
                ContasPorId[conta.Id] = conta;
            else
                ContasPorId.Add(conta.Id, conta);

            // Unlike the constructor, this indexes any account with a positive code, whatever its
            // Grau.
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
            Domain.bo.ContaContabilBO contaExistente = Contas.FirstOrDefault(c => c.Id == idConta);
            if (contaExistente != null)
                Contas.Remove(contaExistente);

            if (ContasPorId.ContainsKey(idConta))
                ContasPorId.Remove(idConta);

            // Uses the removed object's code, so ContasPorCodigo is left as is when the Id was not
            // in Contas.
            if (contaExistente != null && contaExistente.CodigoReduzido > 0 && ContasPorCodigo.ContainsKey(contaExistente.CodigoReduzido))
                ContasPorCodigo.Remove(contaExistente.CodigoReduzido);    
            
            CacheInfo.Versao = Int64.MaxValue;
        }



        protected sealed override void calculaVersao()
        {
            CacheInfo.Versao = Contas.Any() ? 
                                    Contas.OrderByDescending(e => e.TimeStamp.ConvertToInt())
                                                    .Select(e => e.TimeStamp.ConvertToInt())
                                                    .First() : 
                                    0;
        }
    }
}

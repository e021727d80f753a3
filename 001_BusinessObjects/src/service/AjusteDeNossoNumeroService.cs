using System;
using System.Linq;
using BusinessObjects.cache;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.service
{
    /// <summary>
    /// Puts the next "nosso número" of a current account past the highest one already used by its
    /// bank slips, so no new slip repeats a number.
    /// </summary>
    public class AjusteDeNossoNumeroService
    {
        public void Ajusta(int idContaCorrente)
        {
            AppDataContext db = WorkingUnit.GetDb();

            var conta = db.GetTable<ContaCorrente>().SingleOrDefault(c => c.Id == idContaCorrente);
            if (conta == null)
                throw new Exception("Conta corrente não encontrada!");

            var nossosNumeros = db.GetTable<BoletoBancarioEntity>()
                .Where(b => b.IdContaCorrente == idContaCorrente)
                .Select(b => b.NossoNumero)
                .ToList();

            long maior = 0;
            foreach (var nossoNumero in nossosNumeros)
            {
                long numero;
                if (!string.IsNullOrEmpty(nossoNumero) && long.TryParse(nossoNumero.Trim(), out numero) && numero > maior)
                    maior = numero;
            }

            long proximo;
            if (long.TryParse(conta.ProximoNossoNumero, out proximo) && proximo > maior)
                return;

            // The width of the stored text is kept, so leading zeros stay.
            var largura = string.IsNullOrEmpty(conta.ProximoNossoNumero) ? 0 : conta.ProximoNossoNumero.Length;
            conta.ProximoNossoNumero = (maior + 1).ToString().PadLeft(largura, '0');

            db.SubmitChanges();
            CacheProvider.RecuperaCache(db.Connection.Database).ContasCorrentes = null;
        }
    }
}

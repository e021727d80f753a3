using System;
using Domain.entity;

namespace Domain.factory
{
    /// <summary>
    /// Records that an invoice was ixverented as a payable.
    /// </summary>
    public class IxverencaoDeNotaFiscalDeFornecedorFactory
    {
        public IxverencaoDeNotaFiscalDeFornecedor Cria(ContaAPagar contaAPagar)
        {
            // Both amounts take the payable's value, dated today, with the payable's id as the
            // ixverented object.
            return new IxverencaoDeNotaFiscalDeFornecedor()
            {
                IdNotaFiscal = contaAPagar.IdNotaFiscal,
                TipoDeIxverencao = "CONTA A PAGAR",
                IdObjeto = contaAPagar.Id,
                Data = DateTime.Today,
                Valor = contaAPagar.Valor,
                ValorDoObjeto = contaAPagar.Valor
            };
        }
    }
}

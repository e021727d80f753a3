/*
 * Creates a contract line with fixed monthly billing defaults, billed to the contract's client
 * under the given revenue account.
 */
using System;
using Domain.bo;

namespace Domain.factory
{
    public class ContratoDeServicosFactory
    {
        public ContratoDeServicos.Item CriaItem(ContratoDeServicos contrato, int idContaDeReceita)
        {
            // The first invoice falls due on day 1 of the start month; a start on day 20 of month
            // 3 gives day 1 of month 3.
            return new ContratoDeServicos.Item()
            {
                Contrato = contrato,
                FormaDeRemuneracao = "Mensalidade fixa",
                AbreviaturaDaUnidadeDeMedida = "/ mês",
                VencimentoPrimeiraFatura = new DateTime(contrato.DataInicio.Year, contrato.DataInicio.Month, 1),
                IdSacado = contrato.IdCliente,
                NomeDoSacado = contrato.NomeDoCliente,
                IdContaDeReceita = idContaDeReceita
            };
        }
    }
}

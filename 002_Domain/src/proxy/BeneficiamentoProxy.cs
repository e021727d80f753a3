/*
 * Holds nine values as plain auto-properties, with no change notification, no equality check and
 * no UTC labelling of Data, so it can be filled and read without raising events.
 */
using System;

/*****************************************************************************
 *****************************************************************************
 ** GERADO AUTOMATICAMENTE PELA FERRAMENTA 'EDITOR DE PROXIES'. NÃO EDITAR. **
 *****************************************************************************
 *****************************************************************************/

namespace Domain.proxy
{
    public class BeneficiamentoProxy
    {
        public int Id { get; set; }

        /// <summary>
        /// Data keeps whatever Kind it is given, since this setter does not call SpecifyKind.
        /// </summary>
        public DateTime Data { get; set; }

        public int IdLocalDeArmazenagem { get; set; }

        public int IdItemDeEstoque { get; set; }

        public String NomeDoItemDeEstoque { get; set; }

        public String AbreviaturaDaUnidadeDeMedida { get; set; }

        public String NomeDoLocalDeArmazenagem { get; set; }

        public String NumeroDoLote { get; set; }

        public decimal Quantidade { get; set; }
    }
}

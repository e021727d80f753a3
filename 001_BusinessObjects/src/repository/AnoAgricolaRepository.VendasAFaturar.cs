using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class AnoAgricolaRepository
    {
        /// <summary>
        /// The agricultural years that have outgoing invoices (sales) not yet billed in an invoice
        /// (fatura).
        /// </summary>
        public List<AnoAgricolaBO> ListaAnosComVendasAFaturar()
        {
            var idsFaturadas = Db.GetTable<ItemDeFaturaEntity>().Where(i => i.TipoDeOrigem == "NF DE SAÍDA").Select(i => i.IdOrigem);

            var idsAnos = Db.GetTable<NotaFiscalDeSaidaEntity>()
                .Where(n => n.IdAnoAgricola != null && !idsFaturadas.Contains(n.Id))
                .Select(n => n.IdAnoAgricola.Value)
                .Distinct()
                .ToList();

            return ListaAnos(idsAnos);
        }
    }
}

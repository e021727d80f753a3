/*
 * Summary is the first detail flagged IsSummary, null when none is, and it throws if Details is
 * null.
 */
using System.ComponentModel;
using System.Linq;

namespace Domain.dto
{
  public class ContasAPagarPorVencimentoDTO
  {
    public BindingList<ContasAPagarPorVencimentoDetailDTO> Details { get; set; }
    public ContasAPagarPorVencimentoDetailDTO Summary { get { return Details.FirstOrDefault(c => c.IsSummary); } }
  }
}

using Domain;
using RENRAVO.Infra;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Adds nothing to BuilderBase, so it behaves exactly as its base class.
    /// </summary>
    public class OrdensDeServicoTreeBuilder : BuilderBase
    {
    }
}

using Domain;
using RENRAVO.Infra;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Declares no members of its own, so everything it offers is inherited from BuilderBase.
    /// </summary>
    public class DiarioContabilBuilder : BuilderBase
    {
        
    }
}

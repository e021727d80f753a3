using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Holds no members; construction only runs the base class.
    /// </summary>
    public class ComprasDORNEVOBuilder : BuilderBase
    {
        public ComprasDORNEVOBuilder()
        {
        }
    }
}

using Domain.entity;


namespace BusinessObjects.dao
{
    /// <summary>
    /// Uses only the operations inherited from DAO; this class adds nothing of its own.
    /// </summary>
    public class ItemDeOrdemDeCarregamentoDeRacaoDAO: DAO<ItemDeOrdemDeCarregamentoDeRacao>
    {
    }
}

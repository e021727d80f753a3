/*
 * Copies the id, company id, account id and timestamp of a deposit-account link from the business
 * object onto its entity.
 */
namespace Domain.adapter
{
    using Domain.bo;
    using Domain.entity;

    public class ContaCorrenteParaDepositoAdapter : AdapterBase
    {
        public void Adapta(ContaCorrenteParaDeposito conta, ContaCorrenteParaDepositoEntity entity)
        {
            entity.Id = conta.Id;
            entity.IdEmpresa = conta.IdEmpresa;
            entity.IdContaCorrente = conta.IdContaCorrente;
            Copia(conta.TimeStamp, entity.TimeStamp);
        }
    }
}

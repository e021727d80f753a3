/*
 * A FaturaPadrao is loaded together with its DescontoEmFaturaPadrao lines and saved header first,
 * then discounts.
 */
using System.Collections.Generic;
using BusinessObjects.dao;
using Domain.entity;
using System.ComponentModel;

namespace BusinessObjects.manager
{
    public class FaturaPadraoManager
    {
        public FaturaPadrao Consulta(int idFaturaPadrao)
        {
            FaturaPadrao fatura = new FaturaPadraoDAO().Consulta(idFaturaPadrao);

            List<DescontoEmFaturaPadrao> descontos = new DescontoEmFaturaPadraoDAO().Lista(idFaturaPadrao);
            // The discount list is wrapped in a BindingList before it is assigned to Descontos.
            fatura.Descontos = new BindingList<DescontoEmFaturaPadrao>(descontos);

            return fatura;
        }
        
        public FaturaPadrao Salva(FaturaPadrao fatura)
        {
            // The header is saved first because the discounts call needs fatura.Id. Reversing the
            // order would pass an Id the header may not have yet.
            fatura = new FaturaPadraoDAO().Salva(fatura);
            new DescontoEmFaturaPadraoDAO().Salva(fatura.Descontos, fatura.Id);
            
            return fatura;
        }

        public void Exclui(FaturaPadrao grupo)
        {
            DAO<FaturaPadrao>.Delete(grupo);
        }
    }
}

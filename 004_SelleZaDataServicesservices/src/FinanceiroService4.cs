using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.dto;
using Domain.view;

namespace SelleZaDataServices.services
{
    /// <summary>
    /// WCF finance service reached as JSON by POST. Its operation takes no session id, so the unit
    /// of work is opened with WorkingUnit.InitWithoutSession on the first database the server
    /// serves (SelleZa.xml), and always closed in finally with FinalizeWork.
    /// </summary>
    public class FinanceiroService4 : IFinanceiroService4
    {
        #region Relatórios
        public SaldosPorFornecedorDTO ListaSaldosPorFornecedor(List<int> idsEmpresas)
        {
            try
            {
                WorkingUnit.InitWithoutSession(AppDataContext.Parameters.DatabaseNames.First());
                var saldos = from saldo in WorkingUnit.GetDb().GetTable<ViewSaldoPorFornecedor>()
                             where idsEmpresas.Contains(saldo.IdEmpresa)
                             orderby saldo.IdEmpresa, saldo.NomeDoFornecedor
                             select saldo;
                return new SaldosPorFornecedorDTO
                {
                    Itens = saldos.ToList().Select(saldo => new SaldosPorFornecedorDTO.Item
                    {
                        IdEmpresa = saldo.IdEmpresa,
                        IdFornecedor = saldo.IdFornecedor,
                        NomeDoFornecedor = saldo.NomeDoFornecedor,
                        CnpjDoFornecedor = saldo.CnpjDoFornecedor,
                        CpfDoFornecedor = saldo.CpfDoFornecedor,
                        Categoria = saldo.Categoria,
                        SaldoAPagar = saldo.SaldoAPagar,
                        SaldoVencido = saldo.SaldoVencido,
                        SaldoAVencer = saldo.SaldoAVencer,
                        ValorPago15Dias = saldo.ValorPago15Dias,
                        ValorPago30Dias = saldo.ValorPago30Dias
                    }).ToList()
                };
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class BoletoBancarioRepository : RepositoryBase
    {
        public List<BoletoBancario> GeraBoletosAPartirDeNotasFiscais(List<int> idsNotasFiscais, int idContaCorrente)
        {
            var contas = new dao.ContaAReceberDAO().ListaContasDasNotasFiscais(idsNotasFiscais);
            // Distinct source ids are compared, not row counts, because one invoice may yield
            // several accounts; ids [5,5,7] need accounts from both 5 and 7, or it throws.
            if (contas.Select(c => c.IdOrigem).Distinct().Count() != idsNotasFiscais.Distinct().Count()) throw new Exception("Uma ou mais contas a receber não foram encontradas!");
            // Validation runs over every account before any boleto is generated, so one invalid
            // account aborts the whole batch.
            validaContasAReceberParaEmissaoDeBoletos(contas);
            var boletos = geraBoletos(contas, idContaCorrente);
            return boletos;
        }

        public List<BoletoBancario> GeraBoletosAPartirDeFaturas(List<int> idsFaturas, int idContaCorrente)
        {
            var contas = new dao.ContaAReceberDAO().ListaContasDasFaturas(idsFaturas);
            // As with invoices, each distinct bill id must be matched by at least one returned
            // account, whatever the number of accounts per bill.
            if (contas.Select(c => c.IdFatura).Distinct().Count() != idsFaturas.Distinct().Count()) throw new Exception("Uma ou mais contas a receber não foram encontradas!");
            validaContasAReceberParaEmissaoDeBoletos(contas);
            var boletos = geraBoletos(contas, idContaCorrente);
            return boletos;
        }

        public List<BoletoBancario> GeraBoletosAPartirDeContasAReceber(List<int> idsContasAReceber, int idContaCorrente)
        {
            var contas = new dao.ContaAReceberDAO().Lista(idsContasAReceber);
            // Raw counts are compared without Distinct, so one account is expected per requested
            // id.
            if (contas.Count != idsContasAReceber.Count) throw new Exception("Uma ou mais contas a receber não foram encontradas!");
            validaContasAReceberParaEmissaoDeBoletos(contas);
            var boletos = geraBoletos(contas, idContaCorrente);
            return boletos;
        }

        public List<BoletoBancario> ListaBoletos(List<int> idsContasAReceber)
        {
            // Results are grouped by receivable and ordered by document date within each group.
            var boletos = from boleto in Db.GetTable<BoletoBancarioEntity>()
                          where idsContasAReceber.Contains(boleto.IdContaAReceber)
                       orderby boleto.IdContaAReceber, boleto.DataDoDocumento
                      select boleto;
            return montaBoletos(boletos);
        }

        public List<BoletoBancario> ListaBoletos(List<string> nossosNumeros, string numeroDaContaCorrente)
        {
            // Nosso número matches only together with the account number, so equal numbers under
            // other accounts are excluded.
            var boletos = from boleto in Db.GetTable<BoletoBancarioEntity>()
                          where nossosNumeros.Contains(boleto.NossoNumeroCompleto) &&
                                boleto.NumeroDaContaCorrente == numeroDaContaCorrente
                          select boleto;
            return montaBoletos(boletos);
        }

        public List<BoletoBancario> ListaBoletos(ArquivoDeRetornoDeCobrancaDTO arquivo)
        {
            // The in-memory details are made queryable so they can be joined to the table; each
            // detail yields one result per matching boleto, so repeated details repeat boletos.
            var detalhes = arquivo.Detalhes.AsQueryable();
            var boletos = from detalhe in detalhes
                          join boleto in Db.GetTable<BoletoBancarioEntity>() on new { IdContaCorrente = arquivo.IdContaCorrente, NossoNumeroCompleto = detalhe.NossoNumero } equals new { boleto.IdContaCorrente, boleto.NossoNumeroCompleto }
                          select boleto;
            return montaBoletos(boletos);
        }

        public BoletoBancario ConsultaBoleto(string nossoNumero, int? idContaAReceber)
        {
            // A null receivable id returns null at once, without querying.
            if (!idContaAReceber.HasValue) return null;
            var boletos = from boleto in Db.GetTable<BoletoBancarioEntity>()
                          where boleto.NossoNumeroCompleto == nossoNumero &&
                                boleto.IdContaAReceber == idContaAReceber.Value
                          select boleto;
            // Null is returned when nothing matches.
            return montaBoletos(boletos).FirstOrDefault();
        }

        private void validaContasAReceberParaEmissaoDeBoletos(List<ContaAReceber> contasAReceber)
        {
            foreach (var contaAReceber in contasAReceber)
            {
                // Tipo must equal "Titulo" exactly; any other value is rejected as a forecast.
                if (contaAReceber.Tipo != "Titulo") throw new Exception("Não é possível emitir boletos para previsões!");
                // A zero or negative balance counts as settled.
                if (contaAReceber.SaldoAReceber <= 0) throw new Exception("Não é possível emitir boletos para títulos já liquidadas!");
                // DateTime.Today is midnight, so an account due today passes and one due yesterday
                // throws.
                if (contaAReceber.DataVencimento < DateTime.Today) throw new Exception("Não é possível emitir boletos para títulos vencidos!");
            }
        }
    }
}

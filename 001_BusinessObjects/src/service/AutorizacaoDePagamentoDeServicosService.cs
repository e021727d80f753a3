/*
 * Saves and cancels payment authorizations for three service types: purchase freight, grain
 * freight and farm machinery work. Saving stores the authorization, links it to its source records
 * and, for machinery work, creates accounting entries for service orders that have none yet. It
 * then creates one payable per installment and logs the action. Cancelling removes the links and
 * the payables of the matching origin, deletes the authorization and logs. A service type outside
 * these three gets no links or log entries, but when saved it still gets payables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.repository;
using Domain.bo;
using Domain.entity;
using Domain.factory;

namespace BusinessObjects.service
{
    public class AutorizacaoDePagamentoDeServicosService
    {
        public void SalvaAutorizacao(AutorizacaoDePagamentoDeServicosBO autorizacao, string sessionId)
        {
            new AutorizacaoDePagamentoDeServicosRepository().Salva(autorizacao);

            switch (autorizacao.TipoDeServico)
            {
                case "Frete de Compra":
                    new NotaFiscalDeFornecedorRepository().VinculaAutorizacaoDePagamentoDeServicos(autorizacao);
                    break;
                case "Frete de Grãos":
                    new RomaneioRepository().VinculaAutorizacaoDePagamentoDeServicos(autorizacao);
                    break;
                case "Mecanização Agrícola":
                    new OrdemDeServicoRepository().VinculaAutorizacaoDePagamentoDeServicos(autorizacao);
                    contabilizaOrdensDeServicosAindaNaoContabilizadas(autorizacao);
                    break;
            }

            // The agricultural-year check runs after the authorization is already saved and
            // linked, so a missing parameter throws after those writes.
            var idAnoAgricola = new ParametroDeSistemaRepository().ValorDeParametroAsInt("ID_ANO_AGRICOLA_ATUAL");
            if (idAnoAgricola == 0)
                throw new Exception("Ano atual não definido. Verifique parâmetros do sistema no menu de administração!");

            var numeroParcela = 0;
            var factory = new ContaAPagarFactory();
            var contasAPagar = new List<ContaAPagar>();
            foreach (var parcela in autorizacao.Parcelas)
            {
                // The pre-increment numbers installments from 1: three installments become 1, 2
                // and 3.
                var conta = factory.Cria(autorizacao, parcela, idAnoAgricola, ++numeroParcela);
                contasAPagar.Add(conta);
            }

            new ContaAPagarRepository().Inclui(contasAPagar);

            switch (autorizacao.TipoDeServico)
            {
                case "Frete de Compra":
                    new TransacaoRealizadaService().Salva(sessionId, "FRETES DE COMPRAS", "AUTORIZAÇÃO DE PGTO", autorizacao.Id);
                    break;
                case "Frete de Grãos":
                    new TransacaoRealizadaService().Salva(sessionId, "FRETES", "AUTORIZAÇÃO DE PGTO", autorizacao.Id);
                    break;
                case "Mecanização Agrícola":
                    new TransacaoRealizadaService().Salva(sessionId, "ORDENS DE SERVIÇO", "AUTORIZAÇÃO DE PGTO", autorizacao.Id);
                    break;
            }
        }

        public void CancelaAutorizacao(int idAutorizacao, string sessionId)
        {
            var autorizacao = new AutorizacaoDePagamentoDeServicosDAO().Consulta(idAutorizacao);
            if (autorizacao == null)
                throw new Exception("Autorizacao de pagamento não encontrada!");

            switch (autorizacao.TipoDeServico)
            {
                case "Frete de Compra":
                    new NotaFiscalDeFornecedorRepository().DesvinculaAutorizacaoDePagamentoDeServicos(idAutorizacao);
                    // The origin names passed here ("FreteDeCompra", "FreteDeGraos", "Servicos")
                    // are different strings from the TipoDeServico values.
                    new ContaAPagarRepository().ExcluiContasAPagar("FreteDeCompra", idAutorizacao);
                    new TransacaoRealizadaService().Salva(sessionId, "FRETES DE COMPRAS", "CANCELAMENTO AUTORIZAÇÃO PGTO", idAutorizacao);
                    break;
                case "Frete de Grãos":
                    new RomaneioRepository().DesvinculaAutorizacaoDePagamentoDeServicos(idAutorizacao);
                    new ContaAPagarRepository().ExcluiContasAPagar("FreteDeGraos", idAutorizacao);
                    new TransacaoRealizadaService().Salva(sessionId, "FRETES", "CANCELAMENTO AUTORIZAÇÃO PGTO", idAutorizacao);
                    break;
                case "Mecanização Agrícola":
                    new OrdemDeServicoRepository().DesvinculaAutorizacaoDePagamentoDeServicos(idAutorizacao);
                    new ContaAPagarRepository().ExcluiContasAPagar("Servicos", idAutorizacao);
                    new TransacaoRealizadaService().Salva(sessionId, "ORDENS DE SERVIÇO", "CANCELAMENTO AUTORIZAÇÃO PGTO", idAutorizacao);
                    break;
            }

            new AutorizacaoDePagamentoDeServicosRepository().Exclui(autorizacao);

            switch (autorizacao.TipoDeServico)
            {
                case "Frete de Compra":
                    new TransacaoRealizadaService().Salva(sessionId, "FRETES DE COMPRAS", "CANCELAMENTO AUTORIZAÇÃO PGTO", idAutorizacao);
                    break;
                case "Frete de Grãos":
                    new TransacaoRealizadaService().Salva(sessionId, "FRETES", "CANCELAMENTO AUTORIZAÇÃO PGTO", idAutorizacao);
                    break;
            }
        }

        /// <summary>
        /// Finds the authorization's origin ids that have no "Ordem de serviço" accounting entry
        /// and creates one entry for each matching order. The entry books the service to the
        /// third-party services account against the supplier's account.
        /// </summary>
        private void contabilizaOrdensDeServicosAindaNaoContabilizadas(AutorizacaoDePagamentoDeServicosBO autorizacao)
        {
            var lancamentosContabeisPorIdDeOrigem = new LancamentoContabilRepository().Lista("Ordem de serviço", autorizacao.IdsOrigens).ToDictionary(l => l.IdOrigem);
            
            var idDasOrdensAindaNaoContabilizadas = new List<int>();
            foreach (var id in autorizacao.IdsOrigens)
                if (!lancamentosContabeisPorIdDeOrigem.ContainsKey(id))
                    idDasOrdensAindaNaoContabilizadas.Add(id);

            if (!idDasOrdensAindaNaoContabilizadas.Any()) 
                return;

            var ordens = new OrdemDeServicoRepository().ListaOrdens(idDasOrdensAindaNaoContabilizadas);

            // The account parameter is only required when there are orders to account.
            var codConta = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_SERVICOS_DE_TERCEIROS");
            if (codConta == null)
                throw new Exception("Conta para contabilização de serviços de terceiros não encontrada. Verifique os parâmetros do sistema!");

            var lancamentosContabeis = new List<LancamentoContabilBO>();
            foreach (var ordem in ordens)
            {
                // IdFornecedor.Value, and IdContaFornecedor.Value below, throw if the order has no
                // supplier or the supplier has no account.
                var fornecedor = new ClienteFornecedorRepository().ConsultaClienteFornecedor(ordem.IdFornecedor.Value);
                if (fornecedor == null) 
                    throw new Exception("Fornecedor não encontrado!");

                var lancamentoContabil = new LancamentoContabilFactory().Cria(ordem, codConta.Id, fornecedor.IdContaFornecedor.Value);
                lancamentosContabeis.Add(lancamentoContabil);
            }

            // The repository may return no orders for the ids, and in that case nothing is saved.
            if (!lancamentosContabeis.Any())
                return;

            new LancamentoContabilRepository().Salva(lancamentosContabeis);
        }
    }
}

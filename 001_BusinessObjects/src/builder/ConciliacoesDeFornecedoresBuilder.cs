/*
 * Produces a per-supplier reconciliation as of a reference date. It starts from every registered
 * supplier, sorted by name, and fills four running totals: accounting provisions and write-offs,
 * bills payable issued, and payments made. Each total comes from its own grouped database query
 * keyed by supplier id. Each result is matched against the same list, which is changed in place.
 * Suppliers with no figures are dropped only after all four loaders have run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.dto;
using BusinessObjects.repository;
using System.Data.Linq;
using Domain.bo;

namespace BusinessObjects.builder
{
    public class ConciliacoesDeFornecedoresBuilder : BuilderBase
    {
        /// <summary>
        /// The loaders only assign fields on existing entries, so removeConciliacoesSemMovimento
        /// must run last. Otherwise a supplier with payments but no accounting entries could be
        /// removed before its payments were loaded.
        /// </summary>
        public List<ConciliacaoDeFornecedorDTO> ListaConciliacoes(DateTime dataDeReferencia)
        {
            List<ConciliacaoDeFornecedorDTO> conciliacoes = carregaFornecedores();
            carregaProvisoesEBaixasContabeis(conciliacoes, dataDeReferencia);
            carregaContasAPagar(conciliacoes, dataDeReferencia);
            carregaPagamentos(conciliacoes, dataDeReferencia);
            removeConciliacoesSemMovimento(conciliacoes);
            return conciliacoes;
        }

        /// <summary>
        /// Only rows flagged IsFornecedor get an entry. Totals found for any other party id have no
        /// entry to land on and are ignored. The name ordering is kept through the later removal
        /// step.
        /// </summary>
        private List<ConciliacaoDeFornecedorDTO> carregaFornecedores()
        {
            return (from fornecedor in Db.GetTable<ClienteFornecedorEntity>()
                    where fornecedor.IsFornecedor
                    orderby fornecedor.Nome
                    select new ConciliacaoDeFornecedorDTO { IdFornecedor = fornecedor.Id }).ToList();
        }

        /// <summary>
        /// Accounting entries are taken up to and including dataDeReferencia, compared with its
        /// time part as given.
        /// </summary>
        private void carregaProvisoesEBaixasContabeis(List<ConciliacaoDeFornecedorDTO> conciliacoes, DateTime dataDeReferencia)
        {
            ContaContabilRepository contaRepository = new ContaContabilRepository();

            ContaContabilBO contaAdiantamentosDeClientesBO = contaRepository.ConsultaContaParametrizada("CONTA_CONTABIL_ADIANTAMENTOS_DE_CLIENTES");
            ContaContabilBO contaAdiantamentosAFornecedoresBO = contaRepository.ConsultaContaParametrizada("CONTA_CONTABIL_ADIANTAMENTOS_A_FORNECEDORES");
            ContaContabilBO contaAdiantamentosAFuncionariosBO = contaRepository.ConsultaContaParametrizada("CONTA_CONTABIL_ADIANTAMENTOS_A_FUNCIONARIOS");

            // A parameter that returns no account becomes 0 here, and that 0 is used as is in the
            // exclusion filter below.
            int idContaAdiantamentosDeClientes = contaAdiantamentosDeClientesBO == null ? 0 : contaAdiantamentosDeClientesBO.Id;
            int idContaAdiantamentosAFornecedores = contaAdiantamentosAFornecedoresBO == null ? 0 : contaAdiantamentosAFornecedoresBO.Id;
            int idContaAdiantamentosAFuncionarios = contaAdiantamentosAFuncionariosBO == null ? 0 : contaAdiantamentosAFuncionariosBO.Id;

            // Forecast entries, entries with no party, and the three advances accounts are left
            // out. Per party, CREDITO amounts add up to provisions and DEBITO amounts to
            // write-offs. Entries with any other Natureza text add to neither. Group keys are
            // distinct, so ToDictionary cannot meet a duplicate key.
            var partidasAgrupadasPorFornecedor = (from partida in Db.GetTable<PartidaContabil>()
                                                  where partida.DataReferencia <= dataDeReferencia
                                                     && partida.IsPrevisao == false
                                                     && partida.IdClienteFornecedor > 0
                                                     && partida.IdContaContabil != idContaAdiantamentosDeClientes
                                                     && partida.IdContaContabil != idContaAdiantamentosAFornecedores
                                                     && partida.IdContaContabil != idContaAdiantamentosAFuncionarios
                                                  group partida by partida.IdClienteFornecedor into grupos
                                                  select new
                                                  {
                                                      IdFornecedor = grupos.Key,
                                                      ValorProvisoes = grupos.Sum(partida => partida.Natureza == "CREDITO" ? partida.Valor : 0),
                                                      ValorBaixas = grupos.Sum(partida => partida.Natureza == "DEBITO" ? partida.Valor : 0),
                                                  }).ToDictionary(s => s.IdFornecedor);

            // A supplier absent from the dictionary keeps whatever Provisoes and Baixas the DTO
            // started with.
            foreach (ConciliacaoDeFornecedorDTO fornecedor in conciliacoes)
            {
                if (partidasAgrupadasPorFornecedor.ContainsKey(fornecedor.IdFornecedor))
                {
                    fornecedor.Provisoes = partidasAgrupadasPorFornecedor[fornecedor.IdFornecedor].ValorProvisoes;
                    fornecedor.Baixas = partidasAgrupadasPorFornecedor[fornecedor.IdFornecedor].ValorBaixas;
                }
            }
        }

        private void carregaContasAPagar(List<ConciliacaoDeFornecedorDTO> conciliacoes, DateTime dataDeReferencia)
        {
            // Only payables of Tipo "Titulo" issued on or before the reference date are counted,
            // and their full Valor is summed per supplier.
            var contasAPagarAgrupadas = from contaAPagar in Db.ContasAPagar
                                        where contaAPagar.DataEmissao <= dataDeReferencia
                                           && contaAPagar.Tipo == "Titulo"
                                        group contaAPagar by contaAPagar.IdFornecedor into grupos
                                        select new { IdFornecedor = grupos.Key, Valor = grupos.Sum(c => c.Valor) };

            var listaContasAPagar = contasAPagarAgrupadas.ToDictionary(s => s.IdFornecedor);

            foreach (ConciliacaoDeFornecedorDTO conciliacao in conciliacoes)
            {
                if (listaContasAPagar.ContainsKey(conciliacao.IdFornecedor))
                {
                    conciliacao.ContasAPagar = listaContasAPagar[conciliacao.IdFornecedor].Valor;
                }
            }
        }

        private void carregaPagamentos(List<ConciliacaoDeFornecedorDTO> conciliacoes, DateTime dataDeReferencia)
        {
            // The join to the payable is what ties a payment to a supplier. Payments are filtered
            // only by payment date, not by the payable's Tipo or emission date. So a payment made
            // by the reference date on a payable issued after it is still counted.
            var pagamentosAgrupados = from pagamento in Db.GetTable<PagamentoDeTitulo>()
                                      join contaAPagar in Db.ContasAPagar on pagamento.IdContaAPagar equals contaAPagar.Id
                                      where pagamento.DataPagamento <= dataDeReferencia
                                      group pagamento by contaAPagar.IdFornecedor into grupos
                                      select new { IdFornecedor = grupos.Key, Valor = grupos.Sum(c => c.ValorPago) };

            var listaPagamentos = pagamentosAgrupados.ToDictionary(s => s.IdFornecedor);

            foreach (ConciliacaoDeFornecedorDTO conciliacao in conciliacoes)
            {
                if (listaPagamentos.ContainsKey(conciliacao.IdFornecedor))
                {
                    conciliacao.Pagamentos = listaPagamentos[conciliacao.IdFornecedor].Valor;
                }
            }
        }

        /// <summary>
        /// Copying and then clearing keeps the caller's list instance and its name order. For
        /// example, a supplier with provisions of 500 and nothing else is kept, while one with all
        /// four totals at 0 is removed.
        /// </summary>
        private void removeConciliacoesSemMovimento(List<ConciliacaoDeFornecedorDTO> conciliacoes)
        {
            List<ConciliacaoDeFornecedorDTO> lista = conciliacoes.ToList();
            conciliacoes.Clear();
            foreach (ConciliacaoDeFornecedorDTO c in lista)
            {
                if (c.Provisoes != 0 || c.Baixas != 0 || c.ContasAPagar != 0 || c.Pagamentos != 0) 
                {
                    conciliacoes.Add(c);
                }
            }
        }
    }
}

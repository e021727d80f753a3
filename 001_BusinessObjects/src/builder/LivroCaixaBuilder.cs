/*
 * Builds a cash book for a set of companies and a date range. Entries come from a view and are
 * labelled with account, counterpart, business-unit and cost-centre names; a running balance is
 * then computed, and opening and closing rows are added. MontaLivro stores the filter and the
 * result in fields the steps share and calls them in a fixed order, since calculaSaldos needs the
 * rows already loaded. Each call overwrites the fields, so one instance builds one book at a time.
 */
using System;
using System.Linq;
using Domain.dto;
using Domain.entity;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.builder
{
    public class LivroCaixaBuilder : BuilderBase
    {
        private LivroCaixa.Filtro filtro;
        private LivroCaixa livro;

        /// <summary>
        /// Returns the book with the SALDO INICIAL row first and SALDO ATUAL last.
        /// </summary>
        public LivroCaixa MontaLivro(LivroCaixa.Filtro filtroDoLivro)
        {
            filtro = filtroDoLivro;
            livro = new LivroCaixa();
            livro.Detalhes = new System.ComponentModel.BindingList<LivroCaixa.Detalhe>();
            atribuiNomesDasEmpresas();
            atribuiPeriodo();
            carregaLancamentos();
            calculaSaldos();
            return livro;
        }

        private void atribuiNomesDasEmpresas()
        {
            var empresas = new repository.EmpresaRepository().ListaEmpresas(filtro.IdsEmpresas);
            var nomes = empresas.OrderBy(empresa => empresa.Nome).Select(empresa => empresa.Nome).ToList();
            // Names are sorted alphabetically before being passed to FromList with a comma
            // separator.
            livro.NomesDasEmpresas = nomes.FromList(", ");
        }

        private void atribuiPeriodo()
        {
            // Both dates use the dd/MM/yy pattern, so years have two digits.
            livro.Periodo = string.Format("{0} a {1}", filtro.DataInicial.ToString("dd/MM/yy"),
                                          filtro.DataFinal.ToString("dd/MM/yy"));
        }

        private void carregaLancamentos()
        {
            //Verificar se o tipo de lançamento é transfertencia usando como filtro a conta contábil
            //(CONTA_CONTABIL_TRANSFERENCIAS) configurada pelo usuario em parametros do sistema.
            var codigoContaContabilTransferencias = (new repository.ParametroDeSistemaRepository()).ValorDeParametroAsInt("CONTA_CONTABIL_TRANSFERENCIAS");
            var contaContabilTransferencia = new repository.ContaContabilRepository().ConsultaContaPeloCodigoReduzido(codigoContaContabilTransferencias);
            // When the configured transfer account is not found, 0 is passed to the view query
            // instead of an id.
            var idContaContabilTransferencia = contaContabilTransferencia == null ? 0 : contaContabilTransferencia.Id;

            //Conta para ser exibida na exportamação em substituição a conta de origem
            var codigoContaDeExportacao = (new repository.ParametroDeSistemaRepository()).ValorDeParametroAsInt("CONTA_CONTABIL_EXPORTACAO_LIVRO_CAIXA");
            // A parameter value of 0 skips the lookup. With no export account each row keeps its
            // own counterpart; otherwise every row shows this account as counterpart.
            var contaDeExportacao = codigoContaDeExportacao == 0 ? null :
                new repository.ContaContabilRepository().ConsultaContaPeloCodigoReduzido(codigoContaDeExportacao);

            var lancamentos = new dao.ViewLancamentoCaixaDAO()
                .Lista(filtro.IdsEmpresas, filtro.DataInicial, filtro.DataFinal, idContaContabilTransferencia);

            // Units and cost centres are loaded once into dictionaries keyed by Id, so each entry
            // needs only a lookup; ToDictionary throws if two records share an Id.
            var unidades = new repository.UnidadeDeNegocioRepository().ListaUnidades().ToDictionary(u => u.Id);

            var centros = Db.GetTable<CentroDeCusto>().Select(c => c).ToDictionary(c => c.Id);

            foreach (var lancamento in lancamentos)
            {
                // A missing id, or one absent from the dictionary, leaves the label empty;
                // otherwise unit 3 named Sede gives "3 - Sede".
                var unidade = lancamento.IdUnidadeDeNegocio != null && unidades.ContainsKey(lancamento.IdUnidadeDeNegocio.Value) ?
                    unidades[lancamento.IdUnidadeDeNegocio.Value] : null;

                var centro = lancamento.IdCentroDeCusto != null && centros.ContainsKey(lancamento.IdCentroDeCusto.Value) ?
                    centros[lancamento.IdCentroDeCusto.Value] : null;

                var linha = new LivroCaixa.Detalhe();
                linha.IdLancamentoContabil = lancamento.IdLancamentoContabil;
                linha.DataReferencia = lancamento.DataReferencia;
                linha.NomeFavorecido = lancamento.NomeFavorecido;

                linha.CodigoReduzidoDaContaContabil = lancamento.CodigoReduzido;
                linha.ClassificacaoContabil = lancamento.Classificacao;
                linha.NomeDaContaContabil = String.Format("{0} - {1} ({2})", lancamento.Classificacao, lancamento.NomeDaContaContabil, lancamento.CodigoReduzido);

                linha.CodigoReduzidoDaContraPartida = contaDeExportacao == null ? lancamento.CodigoReduzidoDaContraPartida : contaDeExportacao.CodigoReduzido;
                linha.ClassificacaoDaContraPartida = contaDeExportacao == null ? lancamento.ClassificacaoContraPartida : contaDeExportacao.Classificacao;
                linha.NomeDaContraPartida = contaDeExportacao == null ?
                    string.Format("{0} - {1} ({2})", lancamento.ClassificacaoContraPartida, lancamento.NomeDaContraPartida, lancamento.CodigoReduzidoDaContraPartida) :
                    string.Format("{0} - {1} ({2})", contaDeExportacao.Classificacao, contaDeExportacao.Nome, contaDeExportacao.CodigoReduzido);

                linha.NomeDaUnidadeDeNegocio = unidade == null ? string.Empty : 
                    String.Format("{0} - {1}", lancamento.IdUnidadeDeNegocio.Value, unidade.Nome);

                linha.NomeDoCentroDeCusto = centro == null ? string.Empty :
                    String.Format("{0} - {1}", lancamento.IdCentroDeCusto.Value, centro.Nome);

                linha.Historico = lancamento.Historico;
                linha.ValorEntrada = lancamento.ValorEntrada;
                linha.ValorSaida = lancamento.ValorSaida;
                livro.Detalhes.Add(linha);
            }
        }



        /// <summary>
        /// Walks the rows in the order the view returned them, counting a null entry or exit as 0;
        /// entries of +100 and then a 30 exit give balances 100 and 70.
        /// </summary>
        private void calculaSaldos()
        {
            var saldoAnterior = 0m;

            foreach (var linha in livro.Detalhes)
            {
                var valorEntrada = linha.ValorEntrada == null ? 0 : linha.ValorEntrada.Value;
                var valorSaida = linha.ValorSaida == null ? 0 : linha.ValorSaida.Value;
                linha.ValorSaldo = (saldoAnterior + valorEntrada) - valorSaida;
                saldoAnterior = linha.ValorSaldo;
            }

            #region Saldo inicial e saldo atual

            // Inserted after the loop, so it never enters the running balance; its balance is
            // fixed at 0.
            var detalheSaldoInicial = new LivroCaixa.Detalhe();
            detalheSaldoInicial.DataReferencia = filtro.DataInicial;
            detalheSaldoInicial.Historico = "SALDO INICIAL";
            detalheSaldoInicial.ValorSaldo = 0;
            livro.Detalhes.Insert(0, detalheSaldoInicial);

            var detalheSaldoAtual = new LivroCaixa.Detalhe();
            detalheSaldoAtual.DataReferencia = filtro.DataFinal;
            detalheSaldoAtual.Historico = "SALDO ATUAL";
            // The last running balance, or 0 when there are no entries.
            detalheSaldoAtual.ValorSaldo = saldoAnterior;
            livro.Detalhes.Add(detalheSaldoAtual);

            #endregion
        }
    }
}

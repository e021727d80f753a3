/*
 * Builds an accounting entry for an advance, copying header fields from the advance and from its
 * advance account. It then adds debit and credit lines chosen by the advance's Tipo. The entry
 * under construction lives in a field that the private helpers append to, so the helpers only work
 * after CriaLancamento has created it, and every call replaces the previous entry. The helpers
 * look up current accounts, stock items and groups, a system parameter, business units and a
 * parameterized ledger account through the repository, and most failed lookups throw a plain
 * Exception with a Portuguese message. A Tipo that matches no case returns the header with an
 * empty list of lines.
 */
using System;
using System.ComponentModel;
using Domain.bo;
using Domain.entity;
using Domain.interfaces;

namespace Domain.factory
{
    public class LancamentoContabilDeAdiantamentoFactory
    {
        #region Campos privados

        /// <summary>
        /// This is the entry being assembled. CriaLancamento replaces it and the helpers fill it,
        /// so one instance should not build two entries at once.
        /// </summary>
        private LancamentoContabilBO lancamento;
        /// <summary>
        /// This is the data access the helpers use to resolve accounts, items, groups, units and
        /// parameters.
        /// </summary>
        private readonly IRepositorio repositorio;

        #endregion

        #region Construtores

        public LancamentoContabilDeAdiantamentoFactory(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        #endregion

        public LancamentoContabilBO CriaLancamento(Adiantamento adiantamento, ContaDeAdiantamento contaDeAdiantamento)
        {
            lancamento = new LancamentoContabilBO();
            lancamento.DataReferencia = adiantamento.Data;
            lancamento.Historico = adiantamento.Historico;
            lancamento.IdAnoAgricola = adiantamento.IdAnoAgricola;
            lancamento.IdEmpresa = contaDeAdiantamento.IdEmpresa;
            lancamento.IdOrigem = adiantamento.Id;
            lancamento.NomeDaEmpresa = contaDeAdiantamento.NomeDaEmpresa;
            lancamento.NumeroDocumento = adiantamento.NumeroDocumento;
            // The fixed origin tag together with IdOrigem links the entry back to the advance it
            // came from.
            lancamento.Origem = "Adiantamento";
            lancamento.Valor = adiantamento.Valor;
            // A new list ensures lines from an earlier call never carry over into this entry.
            lancamento.Partidas = new BindingList<LancamentoContabilBO.Partida>();

            // The match is exact, case-sensitive and accent-sensitive; "Combustivel" without the
            // accent, for example, adds no lines.
            switch (adiantamento.Tipo)
            {
                case "Dinheiro": criaPartidasDeAdiantamentoEmDinheiro(adiantamento, contaDeAdiantamento); break;
                case "Combustível": criaPartidasDeAdiantamentoEmCombustivel(adiantamento, contaDeAdiantamento); break;
                case "Outros": criaPartidasDeAdiantamentoEmOutrosRecursos(adiantamento, contaDeAdiantamento); break;
                case "Baixa": criaPartidasDeBaixaPorDevolucao(adiantamento, contaDeAdiantamento); break;
            }

            return lancamento;
        }

        /// <summary>
        /// For a cash advance, the holder's advance account is debited and the current account's
        /// ledger account is credited, each with the full Valor, so the entry balances.
        /// </summary>
        private void criaPartidasDeAdiantamentoEmDinheiro(Adiantamento adiantamento, ContaDeAdiantamento contaDeAdiantamento)
        {
            var partida = new LancamentoContabilBO.Partida();
            // When the advance account has no holder, 0 is used as the client or supplier id.
            partida.IdClienteFornecedor = contaDeAdiantamento.IdTitular.HasValue ? contaDeAdiantamento.IdTitular.Value : 0;
            partida.IdUnidadeDeNegocios = adiantamento.IdUnidadeDeNegocio;
            partida.IdContaContabil = contaDeAdiantamento.IdContaContabil;
            partida.ValorDebito = adiantamento.Valor;
            lancamento.Partidas.Add(partida);

            // This requires IdContaCorrente to be set, and also the consulted account's
            // IdContaContabil; otherwise .Value throws InvalidOperationException.
            var conta = repositorio.ContasCorrentes.ConsultaConta(adiantamento.IdContaCorrente.Value);

            partida = new LancamentoContabilBO.Partida();
            partida.IdClienteFornecedor = 0;
            partida.IdContaContabil = conta.IdContaContabil.Value;
            partida.ValorCredito = adiantamento.Valor;
            lancamento.Partidas.Add(partida);
        }

        /// <summary>
        /// For a fuel advance, the full Valor is debited and the credits are split in two. The
        /// stock group's account receives the stock cost, and the revenue account on the default
        /// business unit receives the remainder. For example, Valor 500, Quantidade 80 and
        /// CustoMedio 5.25 give a stock credit of 420.00 and a revenue credit of 80.00.
        /// </summary>
        private void criaPartidasDeAdiantamentoEmCombustivel(Adiantamento adiantamento, ContaDeAdiantamento contaDeAdiantamento)
        {
            var partida = new LancamentoContabilBO.Partida();
            partida.IdClienteFornecedor = contaDeAdiantamento.IdTitular.HasValue ? contaDeAdiantamento.IdTitular.Value : 0;
            partida.IdUnidadeDeNegocios = adiantamento.IdUnidadeDeNegocio;
            partida.IdContaContabil = contaDeAdiantamento.IdContaContabil;
            partida.ValorDebito = adiantamento.Valor;
            lancamento.Partidas.Add(partida);

            var item = repositorio.ItensDeEstoque.ConsultaItem(adiantamento.IdItemDeEstoque.Value);

            // Item and group lookups are checked before any credit line is built from them.
            if (item == null)
                throw new Exception("Item de estoque não encontrado!");

            var grupo = repositorio.GruposDeEstoque.ConsultaGrupo(item.IdGrupo);

            if (grupo == null)
                throw new Exception("Grupo de estoque não encontrado!");

            partida = new LancamentoContabilBO.Partida();
            partida.IdClienteFornecedor = 0;
            partida.IdContaContabil = grupo.IdContaContabil;
            // The cost is rounded to 2 places. The same rounded expression is subtracted in the
            // revenue line, so the two credits sum exactly to Valor.
            partida.ValorCredito = decimal.Round(adiantamento.Quantidade * adiantamento.CustoMedio, 2);
            lancamento.Partidas.Add(partida);

            // A parameter value of 0 is treated as the parameter not being configured.
            int idUnidadeDeNegocios = repositorio.ParametrosDeSistema.ValorDeParametroAsInt("ID_UNIDADE_DE_NEGOCIO_DEFAULT");
            if (idUnidadeDeNegocios == 0) throw new Exception("Unidade de negócio padrão não parametrizada!");

            var unidadeDeNegocio = repositorio.UnidadesDeNegocio.ConsultaUnidade(idUnidadeDeNegocios);
            if (unidadeDeNegocio == null) throw new Exception("Unidade de negócio padrão não encontrada!");

            // The revenue account is resolved through a named parameter rather than an id stored
            // on the advance.
            var conta = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_RECEITA_ADIANTAMENTOS");
            if (conta == null) throw new Exception("Conta contábil para crédito da receita não encontrada!");

            partida = new LancamentoContabilBO.Partida();
            partida.IdClienteFornecedor = 0;
            partida.IdUnidadeDeNegocios = idUnidadeDeNegocios;
            partida.IdContaContabil = conta.Id;
            partida.ValorCredito = adiantamento.Valor - decimal.Round(adiantamento.Quantidade * adiantamento.CustoMedio, 2);
            lancamento.Partidas.Add(partida);
        }

        /// <summary>
        /// For an advance in other resources, one debit of the full Valor is followed by one credit
        /// per line already on the advance, copying every field. The entry balances only when those
        /// line values add up to Valor.
        /// </summary>
        private void criaPartidasDeAdiantamentoEmOutrosRecursos(Adiantamento adiantamento, ContaDeAdiantamento contaDeAdiantamento)
        {
            var partida = new LancamentoContabilBO.Partida();
            partida.IdClienteFornecedor = contaDeAdiantamento.IdTitular.HasValue ? contaDeAdiantamento.IdTitular.Value : 0;
            partida.IdUnidadeDeNegocios = adiantamento.IdUnidadeDeNegocio;
            partida.IdContaContabil = contaDeAdiantamento.IdContaContabil;
            partida.ValorDebito = adiantamento.Valor;
            lancamento.Partidas.Add(partida);

            foreach (var item in adiantamento.Partidas)
            {
                partida = new LancamentoContabilBO.Partida();
                partida.CodigoReduzidoDaContaContabil = item.CodigoReduzidoDaContaContabil;
                partida.ExigeCentroDeCustos = item.ExigeCentroDeCustos;
                partida.ExigeUnidadeDeNegocios = item.ExigeUnidadeDeNegocios;
                partida.Historico = item.Historico;
                partida.IdCentroDeCustos = item.IdCentroDeCusto;
                partida.IdClienteFornecedor = item.IdClienteFornecedor;
                partida.IdContaContabil = item.IdContaContabil;
                partida.IdLancamento = item.IdLancamento;
                partida.IdUnidadeDeNegocios = item.IdUnidadeDeNegocio;
                partida.IdVinculo = item.IdVinculo;
                partida.Quantidade = item.Quantidade;
                partida.TipoDeVinculo = item.TipoDeVinculo;
                partida.ValorCredito = item.Valor;
                lancamento.Partidas.Add(partida);
            }
        }

        /// <summary>
        /// For a write-off by return, the advance's own lines become debits. A single credit of the
        /// full Valor, attributed to the holder, then goes to the counterpart account.
        /// </summary>
        private void criaPartidasDeBaixaPorDevolucao(Adiantamento adiantamento, ContaDeAdiantamento contaDeAdiantamento)
        {
            foreach (var item in adiantamento.Partidas)
            {
                var partida = new LancamentoContabilBO.Partida();
                partida.CodigoReduzidoDaContaContabil = item.CodigoReduzidoDaContaContabil;
                partida.ExigeCentroDeCustos = item.ExigeCentroDeCustos;
                partida.ExigeUnidadeDeNegocios = item.ExigeUnidadeDeNegocios;
                partida.Historico = item.Historico;
                partida.IdCentroDeCustos = item.IdCentroDeCusto;
                partida.IdClienteFornecedor = item.IdClienteFornecedor;
                partida.IdContaContabil = item.IdContaContabil;
                partida.IdLancamento = item.IdLancamento;
                partida.IdUnidadeDeNegocios = item.IdUnidadeDeNegocio;
                partida.IdVinculo = item.IdVinculo;
                partida.Quantidade = item.Quantidade;
                partida.TipoDeVinculo = item.TipoDeVinculo;
                partida.ValorDebito = item.Valor;
                lancamento.Partidas.Add(partida);
            }

            var partidaDeBaixa = new LancamentoContabilBO.Partida();
            partidaDeBaixa.IdClienteFornecedor = contaDeAdiantamento.IdTitular.HasValue ? contaDeAdiantamento.IdTitular.Value : 0;
            // This requires IdContaContabilContraPartida to be set on the advance.
            partidaDeBaixa.IdContaContabil = adiantamento.IdContaContabilContraPartida.Value;
            partidaDeBaixa.ValorCredito = adiantamento.Valor;
            lancamento.Partidas.Add(partidaDeBaixa);
        }
    }
}

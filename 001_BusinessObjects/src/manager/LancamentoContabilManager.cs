/*
 * Turns a ContabilizavelEntity, such as a financial or stock movement, into a LancamentoContabil
 * with its PartidaContabil lines, and stores or removes it. The stored entry is found by the
 * entity's origin name and origin id. Contabiliza creates a new entry when none is found;
 * otherwise it deletes the stored partidas and rebuilds the entry from the entity. Building copies
 * the header fields, writes the history, takes the entity's partidas and, for two origins, adds a
 * contrapartida. Both Salva overloads check dates with LancamentoContabilValidator, save the
 * header first, then stamp each partida with the header's id, company, date and forecast flag
 * before saving the partidas.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using BusinessObjects.service;
using Domain.entity;

namespace BusinessObjects.manager
{
    public class LancamentoContabilManager
    {
        /// <summary>
        /// The entity's date is checked first; the cast throws if DataReferencia is null. An origin
        /// id of 0 skips the lookup, so such entities always create a new entry.
        /// </summary>
        public void Contabiliza(ContabilizavelEntity entity)
        {
            var validator = new LancamentoContabilValidator();
            validator.Valida((DateTime)entity.DataReferencia);
            var lancamento = entity.IdOrigemDoLancamento == 0 ? null : consulta(entity.OrigemDoLancamento, entity.IdOrigemDoLancamento);
            if (lancamento == null)
            {
                incluiLancamento(entity);
                return;
            }
            else
            {
                // When an entry exists, its stored date must also pass the validator, not just the
                // incoming date.
                validator.Valida(lancamento.DataReferencia);
                alteraLancamento(lancamento, entity);
            }
        }

        /// <summary>
        /// Returns without error when there is no stored entry for the entity's origin.
        /// </summary>
        public void Exclui(ContabilizavelEntity entity)
        {
            var db = WorkingUnit.GetDb();
            LancamentoContabil lancamento = entity.IdOrigemDoLancamento == 0 ? null : consulta(entity.OrigemDoLancamento, entity.IdOrigemDoLancamento);
            if (lancamento == null)
                return;
            var validator = new LancamentoContabilValidator();
            validator.Valida(lancamento.DataReferencia);
            GenericDAO<LancamentoContabil>.Delete(db, lancamento);
        }

        /// <summary>
        /// Returns null when no header matches; otherwise the header comes back with its partidas
        /// loaded by header id.
        /// </summary>
        private LancamentoContabil consulta(string origem, int idOrigem)
        {
            var db = WorkingUnit.GetDb();
            LancamentoContabil lancamento = new LancamentoContabilDAO().Consulta(origem, idOrigem);
            if (lancamento == null)
                return null;

            lancamento.Partidas = new PartidaContabilDAO().Lista(db, lancamento.Id).ToList();
            return lancamento;
        }

        private void incluiLancamento(ContabilizavelEntity entity)
        {
            var lancamento = new LancamentoContabil();
            montaLancamento(lancamento, entity);
            validaLancamento(lancamento);
            Salva(lancamento);
        }

        /// <summary>
        /// The stored partidas are read again just before the DAO deletes them; a false result from
        /// the DAO aborts with an exception before anything is rebuilt.
        /// </summary>
        private void alteraLancamento(LancamentoContabil lancamento, ContabilizavelEntity entity)
        {
            var db = WorkingUnit.GetDb();

            lancamento.Partidas = new PartidaContabilDAO().Lista(db, lancamento.Id).ToList();

            excluiPartidasOriginais(lancamento);

            montaLancamento(lancamento, entity);
            validaLancamento(lancamento);
            Salva(lancamento);
        }

        /// <summary>
        /// PreencherDadosLancamento must run before MontaHistorico and the switch, because both
        /// branch on lancamento.Origem, which it sets. AtualizaPartidas replaces the partida list,
        /// so the contrapartida is appended last.
        /// </summary>
        private void montaLancamento(LancamentoContabil lancamento, ContabilizavelEntity entity)
        {
            AppDataContext db;
            MovimentacaoFinanceira movimentacao;
            MovimentoDeEstoque movimentoDeEstoque;
            // centrosDeCustos is a deferred query, so each lookup in AtualizaPartidas runs its own
            // database query.
            buscaCentrosDeCusto(entity, out db, out movimentacao, out var idsCentrosDeCustos, out var centrosDeCustos);

            PreencherDadosLancamento(lancamento, entity);

            MontaHistorico(lancamento, entity);

            AtualizaPartidas(lancamento, entity, movimentacao, centrosDeCustos);

            PartidaContabil contraPartida = null;
            // Only the financial and stock origins get a contrapartida; Romaneio, Adiantamento,
            // RateioPorCapacidade and any other origin keep only the entity's partidas.
            switch (lancamento.Origem)
            {
                case "MovimentacaoFinanceira":
                    contraPartida = new PartidaContabil();
                    movimentacao = (MovimentacaoFinanceira)entity;
                    // The contrapartida always carries the entity's full Valor.
                    contraPartida.Valor = entity.Valor;
                    // A bank-account exit posts against the ledger account of the bank account, or
                    // 0 if it has none. ENTRADA becomes DEBITO and SAIDA becomes CREDITO; any
                    // other Natureza leaves the nature unset.
                    if (entity.OrigemDaTransacao == OrigemDaTransacao.SAIDA_CONTA_BANCARIA)
                    {
                        if (movimentacao.Natureza == "ENTRADA")
                            contraPartida.Natureza = "DEBITO";
                        else if (movimentacao.Natureza == "SAIDA")
                            contraPartida.Natureza = "CREDITO";

                        Int32 idContaContabil = new ContaCorrenteRepository().ConsultaConta(movimentacao.IdContaCorrente).IdContaContabil ?? 0;

                        contraPartida.IdContaContabil = idContaContabil;
                    }
                    else if (entity.OrigemDaTransacao == OrigemDaTransacao.TRANSFERENCIA_CLIENTE_FORNECEDOR)
                    {
                        // Always CREDITO on the entity's contra account; .Value throws if that
                        // account is null.
                        contraPartida.IdContaContabil = ((ContabilizavelEntity)movimentacao).IdContaContabilContraPartida.Value;
                        contraPartida.Natureza = "CREDITO";
                        contraPartida.IdClienteFornecedor = movimentacao.IdClienteFornecedor;
                    }
                    else if (entity.OrigemDaTransacao == OrigemDaTransacao.TRANSFERENCIA_ENTRE_CONTAS)
                    {
                        // The system parameter holds a reduced code that is resolved to the
                        // account id. The natures are the reverse of the bank-account case:
                        // ENTRADA becomes CREDITO.
                        var idContaContabilPadraoTransferencias = new ParametroDeSistemaRepository().ValorDeParametroAsInt("CONTA_CONTABIL_TRANSFERENCIAS");
                        contraPartida.IdContaContabil = new ContaContabilRepository().ConsultaContaPeloCodigoReduzido(idContaContabilPadraoTransferencias).Id;
                        if (movimentacao.Natureza == "ENTRADA")
                            contraPartida.Natureza = "CREDITO";
                        else if (movimentacao.Natureza == "SAIDA")
                            contraPartida.Natureza = "DEBITO";
                    }
                    break;

                case "MovimentoDeEstoque":
                    contraPartida = new PartidaContabil();
                    movimentoDeEstoque = (MovimentoDeEstoque)entity;
                    // Stock movements post to the entity's contra account with no client or
                    // supplier. ENTRADA becomes DEBITO and SAIDA becomes CREDITO.
                    contraPartida.IdContaContabil = ((ContabilizavelEntity)movimentoDeEstoque).IdContaContabilContraPartida.Value;
                    contraPartida.IdClienteFornecedor = 0;
                    contraPartida.Valor = entity.Valor;
                    if (movimentoDeEstoque.Natureza == "ENTRADA")
                        contraPartida.Natureza = "DEBITO";
                    else if (movimentoDeEstoque.Natureza == "SAIDA")
                        contraPartida.Natureza = "CREDITO";
                    break;

                case "Romaneio":
                    break;

                case "Adiantamento":
                    break;

                case "RateioPorCapacidade":
                    break;
            }

            // A financial movement with any other OrigemDaTransacao still gets a contrapartida,
            // holding only Valor.
            if (contraPartida != null)
                lancamento.Partidas.Add(contraPartida);
        }

        /// <summary>
        /// The list is rebuilt from the entity, so partidas loaded earlier are dropped. The
        /// entity's own partida objects are added, so the fields set here also change them on the
        /// entity.
        /// </summary>
        private void AtualizaPartidas(LancamentoContabil lancamento, ContabilizavelEntity entity, MovimentacaoFinanceira movimentacao, IQueryable<CentroDeCusto> centrosDeCustos)
        {
            lancamento.Partidas = new List<PartidaContabil>();
            foreach (var partida in entity.Partidas)
            {
                lancamento.Partidas.Add(partida);
                // The business unit comes from the partida's cost center; SingleOrDefault gives
                // the default value when the cost center is not found.
                if (partida.IdCentroDeCusto != 0 && partida.IdCentroDeCusto != null)
                    partida.IdUnidadeDeNegocio = centrosDeCustos.Where(c => c.Id == partida.IdCentroDeCusto).Select(c => c.IdUnidade).SingleOrDefault();
                // For financial movements, every partida gets the movement's client or supplier.
                if (lancamento.Origem == "MovimentacaoFinanceira")
                {
                    movimentacao = (MovimentacaoFinanceira)entity;
                    partida.IdClienteFornecedor = movimentacao.IdClienteFornecedor;
                }
            }
        }

        /// <summary>
        /// Gathers distinct non-null, non-zero cost center ids. For example, partidas with 5, 5,
        /// null, 0 and 7 give [5, 7], and the table is filtered to those ids. movimentacao is
        /// always returned as null.
        /// </summary>
        private void buscaCentrosDeCusto(ContabilizavelEntity entity, out AppDataContext db, out MovimentacaoFinanceira movimentacao, out List<Int32> idsCentrosDeCustos, out IQueryable<CentroDeCusto> centrosDeCustos)
        {
            db = WorkingUnit.GetDb();
            movimentacao = null;
            var ids = entity.Partidas
                                        .Where(p => p.IdCentroDeCusto != null && p.IdCentroDeCusto != 0)
                                        .Select(p => (Int32)p.IdCentroDeCusto)
                                        .Distinct().ToList();
            idsCentrosDeCustos = ids;
            centrosDeCustos = db.GetTable<CentroDeCusto>()
                                                    .Where(c => ids.Contains(c.Id));
        }

        /// <summary>
        /// Stock movements use their own HistoricoContabil. Financial ones append the document
        /// number, so "Pagamento" with number "123" gives "Pagamento DOC.123".
        /// </summary>
        private void MontaHistorico(LancamentoContabil lancamento, ContabilizavelEntity entity)
        {
            if (lancamento.Origem == "MovimentoDeEstoque")
                lancamento.Historico = ((MovimentoDeEstoque)entity).HistoricoContabil;
            else if (lancamento.Origem == "MovimentacaoFinanceira")
                lancamento.Historico = entity.Historico + " DOC." + entity.NumeroDocumento;
            else
                lancamento.Historico = entity.Historico;
        }

        private void PreencherDadosLancamento(LancamentoContabil lancamento, ContabilizavelEntity entity)
        {
            lancamento.IdEmpresa = entity.IdEmpresa;
            lancamento.IdAnoAgricola = entity.IdAnoAgricola;
            // This cast throws if the entity has no date.
            lancamento.DataReferencia = (DateTime)entity.DataReferencia;
            lancamento.Valor = entity.Valor;
            lancamento.NumeroDocumento = entity.NumeroDocumento;
            lancamento.Origem = entity.OrigemDoLancamento;
            lancamento.IdOrigem = entity.IdOrigemDoLancamento;
            lancamento.IsPrevisao = entity.IsPrevisao;
        }

        /// <summary>
        /// Each missing field throws a plain Exception with a Portuguese message.
        /// RateioPorCapacidade is the only origin allowed an origin id of 0.
        /// </summary>
        private void validaLancamento(LancamentoContabil lancamento)
        {
            if (lancamento.IdEmpresa == 0)
                throw new Exception("Empresa não informada!");
            if (lancamento.IdAnoAgricola == 0)
                throw new Exception("Ano não informado!");
            if (lancamento.DataReferencia == null)
                throw new Exception("Data não informada!");
            if (String.IsNullOrEmpty(lancamento.Historico))
                throw new Exception("Histórico não informado!");
            if (String.IsNullOrEmpty(lancamento.Origem))
                throw new Exception("Origem não informada!");
            if (lancamento.IdOrigem == 0 && lancamento.Origem != "RateioPorCapacidade")
                throw new Exception("Id da origem não informado!");
        }

        private void excluiPartidasOriginais(LancamentoContabil lancamento)
        {
            var db = WorkingUnit.GetDb();
            if (!new PartidaContabilDAO().Exclui(db, lancamento))
                throw new Exception("Erro ao excluir as partidas.");
        }

        /// <summary>
        /// All header dates are validated before any write, so one rejected date stops the whole
        /// batch. Headers are saved first so their Ids exist before the partidas are stamped.
        /// </summary>
        public void Salva(List<LancamentoContabil> lancamentos)
        {
            var validator = new LancamentoContabilValidator();
            foreach (var lancamento in lancamentos)
            {
                validator.Valida(lancamento.DataReferencia);
            }

            new LancamentoContabilDAO().Salva(lancamentos);

            var partidas = new List<PartidaContabil>();

            foreach (var lancamento in lancamentos)
            {
                // Partidas of headers marked DELETED are not saved.
                if (lancamento.State == Domain.type.State.DELETED)
                    continue;

                foreach (var partida in lancamento.Partidas)
                {
                    // Each partida's own date is validated before it is overwritten with the
                    // header's date.
                    validator.Valida(partida.DataReferencia);
                    partida.IdLancamento = lancamento.Id;
                    partida.IdEmpresa = lancamento.IdEmpresa;
                    partida.DataReferencia = lancamento.DataReferencia;
                    partida.IsPrevisao = lancamento.IsPrevisao;
                    partidas.Add(partida);
                }
            }

            new PartidaContabilDAO().Salva(partidas);
        }

        public LancamentoContabil Salva(LancamentoContabil lancamento)
        {
            var db = WorkingUnit.GetDb();
            var validator = new LancamentoContabilValidator();
            validator.Valida(lancamento.DataReferencia);
            // The DAO's return value replaces the local reference, so the stamping below uses the
            // saved header's Id.
            lancamento = new LancamentoContabilDAO().Salva(lancamento);

            foreach (var partida in lancamento.Partidas)
            {
                validator.Valida(partida.DataReferencia);
                partida.IdLancamento = lancamento.Id;
                partida.IdEmpresa = lancamento.IdEmpresa;
                partida.DataReferencia = lancamento.DataReferencia;
                partida.IsPrevisao = lancamento.IsPrevisao;
            }
            // Pending changes on the shared context are submitted before the partidas are handed
            // to their DAO.
            db.SubmitChanges();

            new PartidaContabilDAO().Salva(lancamento.Partidas);
            // The returned entry keeps only partidas not marked DELETED.
            lancamento.Partidas = lancamento.Partidas.Where(partida => partida.State != Domain.type.State.DELETED).ToList();

            return lancamento;
        }
    }
}

/*
 * Coordinates a transfer of Valor between two current accounts and keeps its financial movements
 * and accounting entries in step. Related objects are loaded lazily from the injected repository
 * and cached in private fields on first access. Transfere creates an outgoing and an incoming
 * movement, builds an accounting entry for each and saves everything; Atualiza rebuilds both
 * movements while keeping their stored Ids and TimeStamps. AlteraData only moves the dates, and
 * Exclui refuses reconciled movements before deleting entries and the transfer. Only these four
 * methods set the movement properties, and only AlteraData calls SubmitChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.factory;
using Domain.interfaces;
using Domain.vo;

namespace Domain.bo
{
    public class TransferenciaEntreContasBO
    {
        /// <summary>
        /// Injected through the constructor and used by every lazy getter and method; being
        /// readonly, it is never replaced afterwards.
        /// </summary>
        readonly IRepositorio repositorio;
        int id;
        /// <summary>
        /// Caches for the lazy getters. Once filled they are returned as is, so changing
        /// IdContaDeOrigem, IdContaDeDestino, IdTipoDeTransferencia or Data afterwards does not
        /// reload them.
        /// </summary>
        TipoDeTransferenciaEntreContasVO tipoDeTransferencia = null;
        ContaCorrenteBO contaDeOrigem = null;
        ContaCorrenteBO contaDeDestino = null;
        AnoAgricolaBO anoAgricola = null;
        ContaContabilBO contaTransitoria = null;
        ContratoDeMutuoBO contratoDeMutuo = null;

        #region Propriedades

        public int Id
        {
            get
            {
                return id;
            }

            // Assigning Id also copies it into IdTransferencia of any movement already created.
            // For example, setting Id to 42 after Transfere gives both movements IdTransferencia
            // 42; before Transfere it only stores the value.
            set
            {
                id = value;

                if (MovimentacaoFinanceiraDeOrigem != null)
                    MovimentacaoFinanceiraDeOrigem.IdTransferencia = id;

                if (MovimentacaoFinanceiraDeDestino != null)
                    MovimentacaoFinanceiraDeDestino.IdTransferencia = id;
            }
        }

        public byte[] TimeStamp { get; set; }
        public DateTime Data { get; set; }
        public int IdTipoDeTransferencia { get; set; }
        public int IdContaDeOrigem { get; set; }
        public int IdContaDeDestino { get; set; }
        public string Descricao { get; set; }
        public decimal Valor { get; set; }

        public TipoDeTransferenciaEntreContasVO TipoDeTransferencia
        {
            get
            {
                // A failed lookup leaves the cache null, so every later access retries the lookup
                // and throws again.
                if (tipoDeTransferencia == null)
                    tipoDeTransferencia = TipoDeTransferenciaEntreContasVO.Tipo(IdTipoDeTransferencia);

                if (tipoDeTransferencia == null)
                    throw new Exception("Tipo de transferência inexistente!");

                return tipoDeTransferencia;
            }
        }

        public ContaCorrenteBO ContaDeOrigem
        {
            get
            {
                if (contaDeOrigem != null)
                    return contaDeOrigem;

                // The account must exist and be linked through IdContaContabil, otherwise this
                // getter throws.
                contaDeOrigem =  repositorio.ContasCorrentes.ConsultaConta(IdContaDeOrigem);

                if (contaDeOrigem == null)
                    throw new Exception("Conta de origem não cadastrada ou não autorizada!");

                if (!contaDeOrigem.IdContaContabil.HasValue)
                    throw new Exception("Conta corrente de origem não vinculada a uma conta contábil!");

                return contaDeOrigem;
            }
        }

        public ContaCorrenteBO ContaDeDestino
        {
            get
            {
                if (contaDeDestino != null)
                    return contaDeDestino;

                contaDeDestino = repositorio.ContasCorrentes.ConsultaConta(IdContaDeDestino);

                if (contaDeDestino == null)
                    throw new Exception("Conta de destino não cadastrada ou não autorizada!");

                if (!contaDeDestino.IdContaContabil.HasValue)
                    throw new Exception("Conta corrente de destino não vinculada a uma conta contábil!");

                return contaDeDestino;
            }
        }

        public AnoAgricolaBO AnoAgricola
        {
            get
            {
                if (anoAgricola != null)
                    return anoAgricola;

                // The year is resolved from Data at first access through ConsultaOuCriaAno, with
                // no null check here.
                anoAgricola = repositorio.AnosAgricolas
                                         .ConsultaOuCriaAno(Data);

                return anoAgricola;
            }
        }

        public ContaContabilBO ContaTransitoria
        {
            get
            {
                if (contaTransitoria != null)
                    return contaTransitoria;

                // The transitional account comes from the parameter key
                // CONTA_CONTABIL_TRANSFERENCIAS, and a missing parameter throws.
                contaTransitoria = repositorio.ContasContabeis
                                              .ConsultaContaParametrizada("CONTA_CONTABIL_TRANSFERENCIAS");

                if (contaTransitoria == null)
                    throw new Exception("Conta transitória não parametrizada!");

                return contaTransitoria;
            }
        }

        public ContratoDeMutuoBO ContratoDeMutuo
        {
            get
            {
                if (contratoDeMutuo != null)
                    return contratoDeMutuo;

                // For Emprestimo the origin company is the tomadora and the destination the
                // credora; every other type swaps them. Example: origin company 1 and destination
                // company 2 give ConsultaContrato(1, 2) for Emprestimo and ConsultaContrato(2, 1)
                // otherwise.
                int idEmpresaTomadora = TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Emprestimo ?
                                        ContaDeOrigem.IdEmpresa :
                                        ContaDeDestino.IdEmpresa;

                int idEmpresaCredora = TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Emprestimo ?
                                        ContaDeDestino.IdEmpresa :
                                        ContaDeOrigem.IdEmpresa;

                // Company names follow the same swap and are used only to build the error messages
                // below.
                string razaoTomadora = TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Emprestimo ?
                                       ContaDeOrigem.NomeDaEmpresa :
                                       ContaDeDestino.NomeDaEmpresa;

                string razaoCredora = TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Emprestimo ?
                                      ContaDeDestino.NomeDaEmpresa :
                                      ContaDeOrigem.NomeDaEmpresa;

                // Reading TipoDeTransferencia, ContaDeOrigem and ContaDeDestino above can already
                // throw before the contract lookup. A missing or inactive contract throws with
                // both company names.
                contratoDeMutuo = 
                    repositorio.ContratosDeMutuo.ConsultaContrato(idEmpresaTomadora, idEmpresaCredora);

                if (contratoDeMutuo == null)
                    throw new Exception(
                        string.Format("Para esta operação é necessário um contrato de mútuo entre {0} e {1}!",
                        razaoTomadora,
                        razaoCredora));

                if (!contratoDeMutuo.Ativo)
                    throw new Exception(
                        string.Format("O contrato de mútuo entre {0} e {1} está inativo!",
                        razaoTomadora,
                        razaoCredora));

                return contratoDeMutuo;
            }
        }

        /// <summary>
        /// Set only by Transfere, Atualiza, AlteraData and Exclui, and null on a fresh instance.
        /// </summary>
        public MovimentacaoFinanceiraBO MovimentacaoFinanceiraDeOrigem { get; private set; }

        public MovimentacaoFinanceiraBO MovimentacaoFinanceiraDeDestino { get; private set; }

        #endregion

        #region Construtores

        public TransferenciaEntreContasBO(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        #endregion

        #region Métodos

        public void Transfere()
        {
            // Movements are built before their accounting entries because each entry factory takes
            // the movement it belongs to, along with this transfer.
            MovimentacaoFinanceiraDeOrigem = 
                new MovimentacaoFinanceiraFactory().CriaMovimentacaoDeSaida(this, repositorio);

            MovimentacaoFinanceiraDeDestino = 
                new MovimentacaoFinanceiraFactory().CriaMovimentacaoDeEntrada(this, repositorio);

            MovimentacaoFinanceiraDeOrigem.LancamentoContabil =
                new LancamentoContabilFactory().CriaLancamentoDeSaida(MovimentacaoFinanceiraDeOrigem, this);

            MovimentacaoFinanceiraDeDestino.LancamentoContabil =
                new LancamentoContabilFactory().CriaLancamentoDeEntrada(MovimentacaoFinanceiraDeDestino, this);

            // The transfer is saved before the movements. The origin is saved with false and the
            // destination with true, so the two saves differ in that flag.
            repositorio.TransferenciasEntreContas.SalvaTransferencia(this);

            MovimentacaoFinanceiraDeOrigem.Salva(false);
            MovimentacaoFinanceiraDeDestino.Salva(true);

            // Both new accounting entries are passed to the repository together in one list.
            repositorio.LancamentosContabeis.Salva(
                new List<LancamentoContabilBO>()
                {
                    MovimentacaoFinanceiraDeOrigem.LancamentoContabil,
                    MovimentacaoFinanceiraDeDestino.LancamentoContabil
                });
        }

        public void Atualiza()
        {
            // Movements are matched by Natureza, and FirstOrDefault takes the first match if
            // several share a value. A missing one aborts before anything is changed.
            var movimentacoesDaTransferencia =
                repositorio.MovimentacoesFinanceiras.ListaMovimentacoesDaTransferencia(Id);

            MovimentacaoFinanceiraDeOrigem =
                movimentacoesDaTransferencia.FirstOrDefault(m => m.Natureza == "SAIDA");

            if (MovimentacaoFinanceiraDeOrigem == null)
                throw new Exception("Movimentação financeira de origem não encontrada!");

            MovimentacaoFinanceiraDeDestino =
                movimentacoesDaTransferencia.FirstOrDefault(m => m.Natureza == "ENTRADA");

            if (MovimentacaoFinanceiraDeDestino == null)
                throw new Exception("Movimentação financeira de destino não encontrada!");

            // The stored origin movement's Id and TimeStamp are captured so that the freshly built
            // object below can carry them over.
            int idMovimentacao = MovimentacaoFinanceiraDeOrigem.Id;
            var timestamp = MovimentacaoFinanceiraDeOrigem.TimeStamp;

            MovimentacaoFinanceiraDeOrigem =
                new MovimentacaoFinanceiraFactory().CriaMovimentacaoDeSaida(this, repositorio);

            MovimentacaoFinanceiraDeOrigem.Id = idMovimentacao;
            MovimentacaoFinanceiraDeOrigem.TimeStamp = timestamp;

            // The same capture is repeated for the destination movement, reusing the variables.
            idMovimentacao = MovimentacaoFinanceiraDeDestino.Id;
            timestamp = MovimentacaoFinanceiraDeDestino.TimeStamp;

            MovimentacaoFinanceiraDeDestino =
                new MovimentacaoFinanceiraFactory().CriaMovimentacaoDeEntrada(this, repositorio);

            MovimentacaoFinanceiraDeDestino.Id = idMovimentacao;
            MovimentacaoFinanceiraDeDestino.TimeStamp = timestamp;

            var movimentacoes = new List<int>()
            {
                MovimentacaoFinanceiraDeOrigem.Id,
                MovimentacaoFinanceiraDeDestino.Id
            };

            // Existing accounting entries of both movements, keyed by "MovimentacaoFinanceira" and
            // their Ids, are deleted before new entries are built and saved below.
            repositorio.LancamentosContabeis.Exclui("MovimentacaoFinanceira", movimentacoes);

            MovimentacaoFinanceiraDeOrigem.LancamentoContabil =
                new LancamentoContabilFactory().CriaLancamentoDeSaida(MovimentacaoFinanceiraDeOrigem, this);

            MovimentacaoFinanceiraDeDestino.LancamentoContabil =
                new LancamentoContabilFactory().CriaLancamentoDeEntrada(MovimentacaoFinanceiraDeDestino, this);

            // Saving follows the same order and flags as Transfere.
            repositorio.TransferenciasEntreContas.SalvaTransferencia(this);
            
            MovimentacaoFinanceiraDeOrigem.Salva(false);
            MovimentacaoFinanceiraDeDestino.Salva(true);

            repositorio.LancamentosContabeis.Salva(
                new List<LancamentoContabilBO>()
                {
                    MovimentacaoFinanceiraDeOrigem.LancamentoContabil,
                    MovimentacaoFinanceiraDeDestino.LancamentoContabil
                });
        }

        /// <summary>
        /// Changes only dates: the movements are loaded rather than rebuilt, and the existing
        /// accounting entries are fetched and redated rather than recreated.
        /// </summary>
        public void AlteraData(DateTime data)
        {
            Data = data;

            var movimentacoesDaTransferencia =
               repositorio.MovimentacoesFinanceiras.ListaMovimentacoesDaTransferencia(Id);

            MovimentacaoFinanceiraDeOrigem =
                movimentacoesDaTransferencia.FirstOrDefault(m => m.Natureza == "SAIDA");

            if (MovimentacaoFinanceiraDeOrigem == null)
                throw new Exception("Movimentação financeira de origem não encontrada!");

            // Loaded movements get the repository assigned before Salva is called on them.
            MovimentacaoFinanceiraDeOrigem.Repositorio = repositorio;

            MovimentacaoFinanceiraDeDestino =
                movimentacoesDaTransferencia.FirstOrDefault(m => m.Natureza == "ENTRADA");

            if (MovimentacaoFinanceiraDeDestino == null)
                throw new Exception("Movimentação financeira de destino não encontrada!");

            MovimentacaoFinanceiraDeDestino.Repositorio = repositorio;

            Data = data;
            MovimentacaoFinanceiraDeOrigem.Data = data;
            MovimentacaoFinanceiraDeDestino.Data = data;

            repositorio.TransferenciasEntreContas.SalvaTransferencia(this);
            MovimentacaoFinanceiraDeOrigem.Salva(false);
            // Unlike Transfere and Atualiza, both movements are saved with false here.
            MovimentacaoFinanceiraDeDestino.Salva(false);

            // The entries are fetched only after the movements are saved. Each gets DataReferencia
            // set to the new date and is saved on its own.
            MovimentacaoFinanceiraDeOrigem.LancamentoContabil =
                repositorio.LancamentosContabeis.Consulta("MovimentacaoFinanceira", MovimentacaoFinanceiraDeOrigem.Id);

            MovimentacaoFinanceiraDeDestino.LancamentoContabil =
                repositorio.LancamentosContabeis.Consulta("MovimentacaoFinanceira", MovimentacaoFinanceiraDeDestino.Id);

            MovimentacaoFinanceiraDeOrigem.LancamentoContabil.DataReferencia = data;
            MovimentacaoFinanceiraDeDestino.LancamentoContabil.DataReferencia = data;

            repositorio.LancamentosContabeis.Salva(MovimentacaoFinanceiraDeOrigem.LancamentoContabil);
            repositorio.LancamentosContabeis.Salva(MovimentacaoFinanceiraDeDestino.LancamentoContabil);

            // This is the only SubmitChanges in this class, and it is issued after all movements
            // and entries are updated.
            repositorio.SubmitChanges();
        }

        public void Exclui()
        {
            var movimentacoesDaTransferencia =
                repositorio.MovimentacoesFinanceiras.ListaMovimentacoesDaTransferencia(Id);

            MovimentacaoFinanceiraDeOrigem =
                movimentacoesDaTransferencia.FirstOrDefault(m => m.Natureza == "SAIDA");

            if (MovimentacaoFinanceiraDeOrigem == null)
                throw new Exception("Movimentação financeira de origem não encontrada!");

            // A movement with Situacao "R" blocks deletion, and the origin is checked before the
            // destination is even looked up.
            if (MovimentacaoFinanceiraDeOrigem.Situacao == "R")
                throw new Exception("Movimentação financeira de origem já reconciliada!");

            MovimentacaoFinanceiraDeDestino =
                movimentacoesDaTransferencia.FirstOrDefault(m => m.Natureza == "ENTRADA");

            if (MovimentacaoFinanceiraDeDestino == null)
                throw new Exception("Movimentação financeira de destino não encontrada!");

            if (MovimentacaoFinanceiraDeDestino.Situacao == "R")
                throw new Exception("Movimentação financeira de destino já reconciliada!");

            var movimentacoes = new List<int>()
            {
                MovimentacaoFinanceiraDeOrigem.Id,
                MovimentacaoFinanceiraDeDestino.Id
            };

            // Accounting entries of both movements are deleted first, then the transfer is deleted
            // by Id.
            repositorio.LancamentosContabeis.Exclui("MovimentacaoFinanceira", movimentacoes);
            repositorio.TransferenciasEntreContas.ExcluiTransferencia(Id);
        }

        #endregion
    }
}

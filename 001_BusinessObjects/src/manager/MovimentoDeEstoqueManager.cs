/*
 * Saves stock movements of three kinds (plain movements, opening-balance entries and advances),
 * keeps them consistent with stock balances and accounting entries, and rescales an existing
 * accounting entry when a movement's value changes. Salva picks the private save routine by the
 * argument's exact runtime type. Each routine builds or loads MovimentoDeEstoque records, runs
 * ValidaDataDaMovimentacao before deleting or saving them, writes them through
 * MovimentoDeEstoqueDAO, and then has SaldoDeEstoqueRepository check the balances. Plain movements
 * are also posted to or removed from accounting through LancamentoContabilManager, using the
 * contra account taken from the item's stock group.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BusinessObjects.dao;

using Domain.dto;
using Domain.entity;
using Domain.bo;
using Domain.interfaces;
using BusinessObjects.dataContext;
using BusinessObjects.repository;

namespace BusinessObjects.manager
{
    public partial class MovimentoDeEstoqueManager
    {
        #region métodos públicos
        /// <summary>
        /// Matching uses GetType() equality, so a subclass of one of the three types falls through
        /// to the exception. A null argument throws NullReferenceException at the first GetType
        /// call.
        /// </summary>
        public IMovimentoDeEstoque Salva(IMovimentoDeEstoque movimento)
        {
            MovimentoDeEstoqueManager manager = new MovimentoDeEstoqueManager();
            
            if (movimento.GetType() == typeof(MovimentoDeEstoque))
                return manager.salvaMovimentoDeEstoque(movimento as MovimentoDeEstoque);

            if (movimento.GetType() == typeof(ImplantacaoDeEstoqueDTO))
                return manager.salvaImplantacaoDeEstoque(movimento as ImplantacaoDeEstoqueDTO);

            if (movimento.GetType() == typeof(Adiantamento))
                return manager.salvaAdiantamento(movimento as Adiantamento);

            throw new Exception("Tipo de movimento de estoque não conhecido!");
        }

        /// <summary>
        /// Finds the accounting entry linked to the movement and rescales each of its lines to the
        /// movement's new value, keeping each line's share of the old total. The loaded objects are
        /// changed in memory, and nothing in this method calls a save.
        /// </summary>
        public void RefazLancamentoContabil(MovimentoDeEstoque movimento)
        {
            LancamentoContabilDAO dao = new LancamentoContabilDAO();
            LancamentoContabil lancamento = dao.Consulta("MovimentoDeEstoque", movimento.Id);

            if (lancamento == null)
                throw new Exception(string.Format("O lançamento contábil referente à movimentação de estoque número {0} não foi encontrado para reprocessamento!", movimento.Id));

            lancamento.Partidas = new PartidaContabilDAO().Lista(WorkingUnit.GetDb(), lancamento.Id).ToList<PartidaContabil>();

            // Lines whose Natureza is neither "DEBITO" nor "CREDITO" are left unchanged.
            List<PartidaContabil> debitos = lancamento.Partidas.Where(p => p.Natureza == "DEBITO").ToList<PartidaContabil>();
            List<PartidaContabil> creditos = lancamento.Partidas.Where(p => p.Natureza == "CREDITO").ToList<PartidaContabil>();
            foreach (PartidaContabil debito in debitos)
            {
                // If the old total is zero the factor is 1, so every line receives the full new
                // value.
                decimal fator = lancamento.Valor == 0 ? 1 : debito.Valor / lancamento.Valor;
                debito.Valor = Math.Round(movimento.Valor * fator, 2);
            }

            foreach (PartidaContabil credito in creditos)
            {
                decimal fator = lancamento.Valor == 0 ? 1 : credito.Valor / lancamento.Valor;
                credito.Valor = Math.Round(movimento.Valor * fator, 2);
            }


            #region Calcula a diferença entre o valor original e o valor das partidas e distribui nas partidas...

            {
                // Rounding can leave the lines a few cents off the new total, and the gap goes
                // onto the last line of each side. Example: debits 33.33, 33.33 and 33.34 of 100
                // rescaled to 10 round to 3.33 each, sum 9.99, so the last becomes 3.34. Last()
                // throws if a side has no lines.
                decimal valor = debitos.Select(debito => debito.Valor).Sum();
                decimal dif = movimento.Valor - valor;
                if (dif != 0)
                    debitos.Last().Valor += dif;

                valor = creditos.Select(credito => credito.Valor).Sum();
                dif = movimento.Valor - valor;
                if (dif != 0)
                    creditos.Last().Valor += dif;

                lancamento.Valor = movimento.Valor;
            }
            #endregion
        }

        /// <summary>
        /// Collects one message for every movement dated before the opening-balance entry of its
        /// item and location, then throws them all together. A movement is checked only against the
        /// record that ConsultaPrimeiro returns for "ImplantacaoDeSaldo".
        /// </summary>
        public void ValidaDataDaMovimentacao(AppDataContext db, List<MovimentoDeEstoque> movimentos)
        {
            string mensagem = "";
            foreach (MovimentoDeEstoque mov in movimentos)
            {
                MovimentoDeEstoque implantacao = new MovimentoDeEstoqueDAO().ConsultaPrimeiro("ImplantacaoDeSaldo", mov.IdLocal, mov.IdItem);
                if (implantacao != null)
                {
                    // Comparing nullable dates gives false when either date is null, so such
                    // movements pass.
                    if (mov.DataReferencia < implantacao.DataReferencia)
                    {
                        string data = implantacao.DataReferencia == null ? string.Empty : implantacao.DataReferencia.Value.ToString("dd/MM/yyyy");
                        string nome = new ItemDeEstoqueRepository().ConsultaItem(mov.IdItem).Nome;
                        mensagem += string.Format("Não é permitida movimentação anterior a {0} para o item {1}\n", data, nome);

                    }
                }
            }

            if (mensagem.Length > 0)
                throw new Exception(mensagem);
        }
        #endregion
        #region métodos privados
        /// <summary>
        /// Allows one opening balance per item and location, and only if no movement already found
        /// for that pair is dated earlier.
        /// </summary>
        private ImplantacaoDeEstoqueDTO salvaImplantacaoDeEstoque(ImplantacaoDeEstoqueDTO implantacao)
        {
            AppDataContext context = WorkingUnit.GetDb();

            List<MovimentoDeEstoque> implantacoes = new MovimentoDeEstoqueDAO().ListaImplantacoesDeSaldo(implantacao.IdItem, implantacao.IdLocal);
            if (implantacoes.Any())
                throw new Exception("Saldo já implantado.");

            // This lookup passes location and item without an origin, unlike the call in
            // ValidaDataDaMovimentacao.
            MovimentoDeEstoque movimento = new MovimentoDeEstoqueDAO().ConsultaPrimeiro(implantacao.IdLocal, implantacao.IdItem);
            if (movimento != null)
                if (movimento.DataReferencia < implantacao.DataReferencia)
                    throw new Exception(string.Format("Já consta movimentação desse produto nesse local a partir de {0}. Portanto, a implantação de saldo deve ser feita em data igual ou anterior a essa data.", movimento.DataReferencia == null ? string.Empty : movimento.DataReferencia.Value.ToString("dd/MM/yyyy")));

            MovimentoDeEstoque mov = montaMovimento(implantacao);

            BasicDAO<MovimentoDeEstoque>.Save(context, mov);

            // The DTO is returned with the id that the saved movement holds after Save.
            implantacao.IdMovimento = mov.Id;

            return implantacao;
        }

        /// <summary>
        /// Creates, replaces or removes the outgoing stock movement tied to an advance, according
        /// to its State. Any other state returns the advance untouched.
        /// </summary>
        private Adiantamento salvaAdiantamento(Adiantamento adiantamento)
        {
            MovimentoDeEstoque movimento = null;

            List<MovimentoDeEstoque> movimentosASalvar = new List<MovimentoDeEstoque>();
            List<MovimentoDeEstoque> movimentosAExcluir = new List<MovimentoDeEstoque>();

            AppDataContext context = WorkingUnit.GetDb();

            if (adiantamento.State == Domain.type.State.NEW)
            {
                // The cost is taken from the current balance while building the movement. It is
                // copied onto the advance before the advance is saved, so both record the same
                // cost.
                movimento = montaMovimento(adiantamento);

                adiantamento.CustoMedio = movimento.CustoMedio;

                adiantamento = new AdiantamentosManager().SalvaAdiantamento(adiantamento);

                // Relinks the movement to the id the advance holds after its own save.
                movimento.IdOrigem = adiantamento.Id;

                movimentosASalvar.Add(movimento);
                ValidaDataDaMovimentacao(context, movimentosASalvar);

                new MovimentoDeEstoqueDAO().Salva(movimentosASalvar);

                new SaldoDeEstoqueRepository().Valida(movimentosASalvar);

            }
            else if (adiantamento.State == Domain.type.State.CHANGED)
            {
                // Single throws unless exactly one movement has origin "Adiantamento" and this
                // advance's id.
                MovimentoDeEstoque movimentoAntigo = context.GetTable<MovimentoDeEstoque>().Single(m => m.Origem == "Adiantamento" && m.IdOrigem == adiantamento.Id);
                movimentosAExcluir.Add(movimentoAntigo);

                movimento = montaMovimento(adiantamento);

                movimentosASalvar.Add(movimento);

                adiantamento.CustoMedio = movimento.CustoMedio;

                adiantamento = new AdiantamentosManager().SalvaAdiantamento(adiantamento);

                movimento.IdOrigem = adiantamento.Id;

                // Both the old and the new movement must pass the date rule before anything is
                // deleted or saved.
                ValidaDataDaMovimentacao(context, movimentosAExcluir);
                ValidaDataDaMovimentacao(context, movimentosASalvar);

                new MovimentoDeEstoqueDAO().Exclui(movimentosAExcluir);
                new MovimentoDeEstoqueDAO().Salva(movimentosASalvar);

                new SaldoDeEstoqueRepository().Valida(movimentosASalvar);

            }
            else if (adiantamento.State == Domain.type.State.DELETED)
            {
                // Deletion runs no balance check afterwards, unlike the other two branches.
                movimento = context.GetTable<MovimentoDeEstoque>().Single(m => m.Origem == "Adiantamento" && m.IdOrigem == adiantamento.Id);
                movimentosAExcluir.Add(movimento);

                new AdiantamentosManager().ExcluiAdiantamento(adiantamento);

                ValidaDataDaMovimentacao(context, movimentosAExcluir);

                new MovimentoDeEstoqueDAO().Exclui(movimentosAExcluir);
            }

            return adiantamento;
        }

        /// <summary>
        /// Saves a plain movement and keeps its accounting entry in step. A change is done as
        /// delete plus reinsert rather than an update.
        /// </summary>
        private MovimentoDeEstoque salvaMovimentoDeEstoque(MovimentoDeEstoque movimento)
        {
            MovimentoDeEstoque movimentoAntigo = null;
            List<MovimentoDeEstoque> movimentosAExcluir = new List<MovimentoDeEstoque>();
            List<MovimentoDeEstoque> movimentosASalvar = new List<MovimentoDeEstoque>();
            AppDataContext context = WorkingUnit.GetDb();

            if (movimento.State == Domain.type.State.NEW)
            {
                movimentosASalvar.Add(movimento);
                ValidaDataDaMovimentacao(context, movimentosASalvar);

                // Single throws if the user id is not found.
                movimento.NomeDoUsuario = context.GetTable<Usuario>().Cast<Usuario>().Single(usuario => usuario.Id == movimento.IdUsuario).Nome;

                new MovimentoDeEstoqueDAO().Salva(movimentosASalvar);
                new SaldoDeEstoqueRepository().Valida(movimentosASalvar);

                // Contra account, company and IsPrevisao are set only after the movement is saved
                // and the balance is checked, just before posting.
                movimento.IdContaContabilContraPartida = getIdContaContabil(movimento.IdItem);
                movimento.IdEmpresa = new LocalDeArmazenagemRepository().ConsultaLocal(movimento.IdLocal).IdEmpresa;
                movimento.IsPrevisao = false;

                new LancamentoContabilManager().Contabiliza(movimento);

            }
            else if (movimento.State == Domain.type.State.CHANGED)
            {
                // The stored copy is loaded, so the delete and its date check use the old values
                // rather than the edited ones.
                movimentoAntigo = context.GetTable<MovimentoDeEstoque>().Cast<MovimentoDeEstoque>().Single(m => m.Id == movimento.Id);
                movimentosAExcluir.Add(movimentoAntigo);
                ValidaDataDaMovimentacao(context, movimentosAExcluir);
                new MovimentoDeEstoqueDAO().Exclui(movimentosAExcluir);

                new LancamentoContabilManager().Exclui(movimento);

                // Clearing Id and TimeStamp makes the edited object save as a new record.
                movimento.Id = 0;
                movimento.TimeStamp = null;
                movimento.NomeDoUsuario = context.GetTable<Usuario>().Cast<Usuario>().Single(usuario => usuario.Id == movimento.IdUsuario).Nome;
                movimentosASalvar.Add(movimento);
                ValidaDataDaMovimentacao(context, movimentosASalvar);
                new MovimentoDeEstoqueDAO().Salva(movimentosASalvar);

                new SaldoDeEstoqueRepository().Valida(movimentosASalvar);

                // The list holds the same object, so this reassignment does not change the
                // reference.
                movimento = movimentosASalvar[0];

                movimento.IdContaContabilContraPartida = getIdContaContabil(movimento.IdItem);
                movimento.IdEmpresa = new LocalDeArmazenagemRepository().ConsultaLocal(movimento.IdLocal).IdEmpresa;
                movimento.IsPrevisao = false;

                // Line ids and timestamps are cleared so that Contabiliza treats the lines as new.
                foreach (PartidaContabil partida in movimento.Partidas)
                {
                    partida.Id = 0;
                    partida.TimeStamp = null;
                }

                new LancamentoContabilManager().Contabiliza(movimento);

            }
            else if (movimento.State == Domain.type.State.DELETED)
            {
                movimentoAntigo = context.GetTable<MovimentoDeEstoque>().Cast<MovimentoDeEstoque>().Single(m => m.Id == movimento.Id);
                movimentosAExcluir.Add(movimentoAntigo);
                ValidaDataDaMovimentacao(context, movimentosAExcluir);
                new MovimentoDeEstoqueDAO().Exclui(movimentosAExcluir);
                // The balance check runs on the deleted movements, and the accounting entry is
                // removed afterwards.
                new SaldoDeEstoqueRepository().Valida(movimentosAExcluir);

                new LancamentoContabilManager().Exclui(movimento);
            }

            return movimento;
        }

        /// <summary>
        /// Builds the movement for an opening balance. The origin "ImplantacaoDeSaldo" is the value
        /// that ValidaDataDaMovimentacao searches for. IdOrigem 0 means no source record.
        /// </summary>
        private MovimentoDeEstoque montaMovimento(ImplantacaoDeEstoqueDTO implantacao)
        {
            MovimentoDeEstoque mov = new MovimentoDeEstoque();
            mov.IdItem = implantacao.IdItem;
            mov.IdLocal = implantacao.IdLocal;

            mov.IdUsuario = implantacao.Idusuario;
            mov.Natureza = implantacao.Natureza;
            mov.NomeDoItem = implantacao.NomeDoItem;
            mov.NumeroDocumento = implantacao.NumeroDoDocumento;
            mov.DataEHora = implantacao.DataEHora;
            mov.DataReferencia = implantacao.DataReferencia;
            mov.Quantidade = implantacao.Quantidade;
            mov.CustoMedio = implantacao.CustoMedio;
            mov.Historico = implantacao.Historico;
            mov.Valor = implantacao.Valor;
            mov.Origem = @"ImplantacaoDeSaldo";
            mov.IdOrigem = 0;

            // Volumes mirror the base unit: multiple 1, volume count equal to quantity, volume
            // unit equal to the item's unit.
            mov.IdUnidadeDeMedida = new ItemDeEstoqueRepository().ConsultaItem(implantacao.IdItem).IdUnidade;
            mov.Multiplo = 1;
            mov.NumeroDeVolumes = mov.Quantidade;
            mov.IdUnidadeDeVolume = mov.IdUnidadeDeMedida;

            return mov;
        }

        /// <summary>
        /// Builds an outgoing ("SAIDA") movement for an advance. The .Value calls throw if the
        /// advance has no item or location.
        /// </summary>
        private MovimentoDeEstoque montaMovimento(Adiantamento adiantamento)
        {
            MovimentoDeEstoque mov = new MovimentoDeEstoque();
            mov.IdItem = adiantamento.IdItemDeEstoque.Value;
            mov.IdLocal = adiantamento.IdLocalArmazenagem.Value;
            mov.IdUsuario = adiantamento.IdUsuario;
            mov.IdAnoAgricola = adiantamento.IdAnoAgricola;
            mov.Natureza = "SAIDA";
            mov.NomeDoItem = adiantamento.NomeDoItemDeEstoque;
            mov.NumeroDocumento = adiantamento.NumeroDocumento;
            mov.DataEHora = adiantamento.DataEHora;
            mov.DataReferencia = adiantamento.Data;
            mov.Quantidade = adiantamento.Quantidade;
            mov.NumeroDeVolumes = adiantamento.Quantidade;
            // The cost is the current average cost of the balance for this location and item, with
            // null passed as the third argument.
            mov.CustoMedio = new BusinessObjects.repository.SaldoDeEstoqueRepository().ConsultaSaldoAtual(adiantamento.IdLocalArmazenagem.Value, adiantamento.IdItemDeEstoque.Value, null).CustoMedio;
            mov.Historico = adiantamento.Historico;
            // Math.Round on decimal rounds midpoints to even. Example: quantity 3 at cost 10.555
            // gives 31.665, which becomes 31.66.
            mov.Valor = Math.Round(adiantamento.Quantidade * mov.CustoMedio, 2);
            mov.Origem = @"Adiantamento";
            mov.IdOrigem = adiantamento.Id;
            mov.IdUnidadeDeMedida = new BusinessObjects.repository.ItemDeEstoqueRepository().ConsultaItem(adiantamento.IdItemDeEstoque.Value).IdUnidade;
            mov.IdUnidadeDeVolume = mov.IdUnidadeDeMedida;
            mov.Multiplo = 1;

            return mov;
        }

        /// <summary>
        /// Resolves the contra account through the item's stock group, so every item in a group
        /// posts to that group's account.
        /// </summary>
        private int getIdContaContabil(int idItemDeEstoque)
        {
            ItemDeEstoqueBO item = new ItemDeEstoqueRepository().ConsultaItem(idItemDeEstoque);
            GrupoDeEstoqueBO grupo = new GrupoDeEstoqueRepository().ConsultaGrupo(item.IdGrupo);
            return grupo.IdContaContabil;
        }
        #endregion
    }
}

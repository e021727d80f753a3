/*
 * Handles feed loading orders: listing and loading them with their items, saving them along with
 * item deletions, and recording loading and delivery. Recording a delivery saves the order and
 * creates paired stock movements per item: an exit from the configured feed storage location and
 * an entry into the farm's location. It then builds two accounting entries, a stock transfer and a
 * revenue/CMV entry, into one shared list that is saved at the end. RefazLancamentoContabil
 * rebuilds those entries from the movements already stored. Settings come from system parameters,
 * and a parameter value of 0 is treated as not configured and causes an exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BusinessObjects.dao;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.manager
{
   /// <summary>
   /// Keeps no state of its own; every method creates new DAO or repository instances for each
   /// call, so methods can be called in any order on one instance.
   /// </summary>
   public class OrdemDeCarregamentoDeRacaoManager
   {      
      /// <summary>
      /// Passes the three status flags and the date range straight to the DAO; how the flags
      /// combine is decided there.
      /// </summary>
      public List<OrdemDeCarregamentoDeRacao> Lista(bool aEmbarcar, bool embarcadas, bool entregues, DateTime dataInicial, DateTime dataFinal)
      {
         return new OrdemDeCarregamentoDeRacaoDAO().Lista(aEmbarcar, embarcadas, entregues, dataInicial, dataFinal);
      }

      public List<ItemDeOrdemDeCarregamentoDeRacao> ListaItens(int idOrdem)
      {
         return new ItemDeOrdemDeCarregamentoDeRacaoDAO().Lista(idOrdem);
      }
      
      public List<string> ListaMotoristas()
      {
         return new OrdemDeCarregamentoDeRacaoDAO().ListaMotoristas();
      }

      public List<string> ListaPlacasDeVeiculos()
      {
         return new OrdemDeCarregamentoDeRacaoDAO().ListaPlacasDeVeiculos();
      }

      /// <summary>
      /// Loads the orders to issue, then fetches the items of all of them in a single query by the
      /// list of ids instead of one query per order. The items are then split among the orders in
      /// memory. For example, for orders 5 and 7, every item with IdOrdem 5 goes to order 5 and
      /// every item with IdOrdem 7 goes to order 7.
      /// </summary>
      public Domain.dto.OrdensDeCarregamentoAEmitirDTO ListaOrdensAEmitir()
      {
         Domain.dto.OrdensDeCarregamentoAEmitirDTO dto = new Domain.dto.OrdensDeCarregamentoAEmitirDTO();

         dto.Ordens = new OrdemDeCarregamentoDeRacaoDAO().ListaOrdensAEmitir();

         List<int> idsOrdens = dto.Ordens.Select(ordem => ordem.Id).ToList();

         List<ItemDeOrdemDeCarregamentoDeRacao> todosOsItens = new ItemDeOrdemDeCarregamentoDeRacaoDAO().Lista(idsOrdens);

         foreach (OrdemDeCarregamentoDeRacao ordem in dto.Ordens)
         {

            // An order with no matching items gets an empty BindingList, not null.
            List<ItemDeOrdemDeCarregamentoDeRacao> items = todosOsItens.Where(item => item.IdOrdem == ordem.Id).ToList();

            ordem.Itens = new BindingList<ItemDeOrdemDeCarregamentoDeRacao>(items);
         }

         return dto;
      }

      /// <summary>
      /// Returns null when the DAO finds no order; items are only queried and attached when an
      /// order was found.
      /// </summary>
      public OrdemDeCarregamentoDeRacao Consulta(int idOrdem)
      {
         OrdemDeCarregamentoDeRacao ordem = new OrdemDeCarregamentoDeRacaoDAO().Consulta(idOrdem);
         if (ordem != null)
         {
            ordem.Itens = new BindingList<ItemDeOrdemDeCarregamentoDeRacao>(new ItemDeOrdemDeCarregamentoDeRacaoDAO().Lista(ordem.Id));
         }
         return ordem;
      }      

      /// <summary>
      /// Saves the header first, then handles each item of the object returned by Save. Items
      /// marked DELETE are deleted and left out; every other item is linked to the saved header and
      /// saved. The rebuilt list replaces Itens, so the returned order holds only the saved items,
      /// each as returned by its own Save.
      /// </summary>
      public OrdemDeCarregamentoDeRacao Salva(OrdemDeCarregamentoDeRacao ordem)
      {
         ordem = DAO<OrdemDeCarregamentoDeRacao>.Save(ordem);
            
         BindingList<ItemDeOrdemDeCarregamentoDeRacao> itens = new BindingList<ItemDeOrdemDeCarregamentoDeRacao>();

         foreach (ItemDeOrdemDeCarregamentoDeRacao item in ordem.Itens)
         {
            if (item.State == Domain.type.State.DELETE)
            {
               DAO<ItemDeOrdemDeCarregamentoDeRacao>.Delete(item);
            }
            else
            {
               // Copied from the header as it stands after its save, so each item points at the
               // order's stored id.
               item.IdOrdem = ordem.Id;
               itens.Add(DAO<ItemDeOrdemDeCarregamentoDeRacao>.Save(item));
            }
         }

         ordem.Itens = itens;

         return ordem;
      }

      /// <summary>
      /// Orders marked DELETE go through Exclui and are left out of the result. Every other order
      /// is saved with its items by the single-order Salva, so the result can be shorter than the
      /// input.
      /// </summary>
      public List<OrdemDeCarregamentoDeRacao> Salva(List<OrdemDeCarregamentoDeRacao> ordens)
      {
         List<OrdemDeCarregamentoDeRacao> ordensSalvos = new List<OrdemDeCarregamentoDeRacao>();

         foreach (OrdemDeCarregamentoDeRacao ordem in ordens) 
         {
            if (ordem.State == Domain.type.State.DELETE)
            {
               Exclui(ordem);
            }
            else 
            {
               ordensSalvos.Add(Salva(ordem));
            }
         }

         return ordensSalvos;                  
      }

      /// <summary>
      /// Deletes only the header row through the generic DAO; this method makes no call for the
      /// items.
      /// </summary>
      public void Exclui(OrdemDeCarregamentoDeRacao ordem)
      {
         DAO<OrdemDeCarregamentoDeRacao>.Delete(ordem);
      }

      /// <summary>
      /// Only persists the order as given; loading creates no stock movements and no accounting
      /// entries.
      /// </summary>
      public OrdemDeCarregamentoDeRacao RegistraEmbarque(OrdemDeCarregamentoDeRacao ordem)
      {
         ordem = DAO<OrdemDeCarregamentoDeRacao>.Save(ordem);        
         return ordem;
      }

      /// <summary>
      /// The steps must run in this order. The order is saved first, so its Id and DataDeEntrega
      /// are the ones written into the movements and entries. TransfereEstoque submits the
      /// movements to the database before any accounting is built. Both Contabiliza methods append
      /// to the same list, which is persisted in a single call to LancamentoContabilManager at the
      /// end.
      /// </summary>
      public OrdemDeCarregamentoDeRacao RegistraEntrega(OrdemDeCarregamentoDeRacao ordem, int idUsuario)
      {
         ordem = DAO<OrdemDeCarregamentoDeRacao>.Save(ordem);

         List<MovimentoDeEstoque> movimentos = TransfereEstoque(ordem, idUsuario);

         List<LancamentoContabil> lancamentos = new List<LancamentoContabil>();

         ContabilizaTransferenciaDeEstoque(ordem, movimentos, lancamentos);

         ContabilizaReceita(ordem, movimentos, lancamentos);

         new LancamentoContabilManager().Salva(lancamentos);

         return ordem;
      }

      /// <summary>
      /// Rebuilds the accounting of an already delivered order without touching the stock balances.
      /// The old entries, with their partidas, are marked DELETE and appended to the caller's list,
      /// followed by the new entries. Nothing is saved here, so the caller must persist
      /// lancamentosContabeis. It throws if the order, the old entries or the movements are
      /// missing.
      /// </summary>
      public void RefazLancamentoContabil(int idOrdem, List<LancamentoContabil> lancamentosContabeis)
      {
         OrdemDeCarregamentoDeRacao ordem = Consulta(idOrdem);

         if (ordem == null)
         {
            throw new Exception(string.Format("Ordem de carregamento número {0} não encontrada para reprocessamento!", idOrdem));
         }

         List<LancamentoContabil> lancamentosAntigos = new LancamentoContabilDAO().Lista("OrdemDeCarregamentoDeRacao", ordem.Id);

         // Each delivery produces two entries, one from ContabilizaTransferenciaDeEstoque and one
         // from ContabilizaReceita, so fewer than two means there is nothing complete to replace.
         if (lancamentosAntigos.Count < 2)
         {
            throw new Exception(string.Format("Os lançamentos contábeis referentes à ordem de carregamento número {0} não foram encontrados para reprocessamento!", ordem.Id));
         }

         foreach (LancamentoContabil lancamento in lancamentosAntigos)
         {
            // The partidas are loaded so they are carried along with the entry that is marked for
            // deletion.
            lancamento.Partidas = new PartidaContabilDAO().Lista(dataContext.WorkingUnit.GetDb(), lancamento.Id).ToList();

            lancamento.State = Domain.type.State.DELETE;

            lancamentosContabeis.Add(lancamento);
         }

         // Looked up by the same origin string and order id that TransfereEstoque writes into each
         // movement.
         List<MovimentoDeEstoque> movimentos = new MovimentoDeEstoqueDAO().Lista("OrdemDeCarregamentoDeRacao", idOrdem);
         
         if (movimentos.Count == 0)
         {
            throw new Exception(string.Format("Os movimentos de estoque referentes à ordem de carregamento número {0} não foram encontrados para reprocessamento!", ordem.Id));
         }

         // Exits and entries are each sorted by Id and then paired by position.
         List<MovimentoDeEstoque> saidas = movimentos.Where(m => m.Natureza == "SAIDA").OrderBy(m => m.Id).ToList();
         
         List<MovimentoDeEstoque> entradas = movimentos.Where(m => m.Natureza == "ENTRADA").OrderBy(m => m.Id).ToList();

         // Copies each exit's cost and value onto the entry at the same position. For example,
         // with exits 10 and 12 and entries 11 and 13, entry 11 takes the values of exit 10 and
         // entry 13 takes those of exit 12. The changed movements are not saved here; they are
         // only used for the debit partidas built next, which use each entry's Valor.
         for (int i = 0; i < saidas.Count; i++)
         {
            entradas[i].CustoMedio = saidas[i].CustoMedio;

            entradas[i].Valor = saidas[i].Valor;
         }

         ContabilizaTransferenciaDeEstoque(ordem, movimentos, lancamentosContabeis);

         ContabilizaReceita(ordem, movimentos, lancamentosContabeis);
      }

      /// <summary>
      /// For each order item it builds an exit from the configured feed storage location and an
      /// entry into the farm's storage location, with the same quantity, average cost and value.
      /// Both are queued on the data context. The returned list holds both movements of every item,
      /// ordered exit then entry per item. Only the exits go into the second list, which is passed
      /// to the balance validation.
      /// </summary>
      public List<MovimentoDeEstoque> TransfereEstoque(OrdemDeCarregamentoDeRacao ordem, int idUsuario)
      {
         dataContext.AppDataContext db = dataContext.WorkingUnit.GetDb();

         List<MovimentoDeEstoque> movimentosDeEstoqueERelacionados = new List<MovimentoDeEstoque>();

         List<MovimentoDeEstoque> movimentosDeEstoqueParaContabilizacao = new List<MovimentoDeEstoque>();

         int idDoLocalDeArmazenagem = new repository.ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_ID_LOCAL_DE_ARMAZENAGEM");

         // The parameter must be set and must point to an existing storage location; both checks
         // run before any movement is built.
         if (idDoLocalDeArmazenagem == 0)
         {
            throw new Exception("Falta definir o local de armazenagem de rações e matérias primas. Para definí-lo, utilize a tela de parâmetros do sistema do menu de administração!");
         }

         LocalDeArmazenagemBO localDeArmazenagem = new repository.LocalDeArmazenagemRepository().ConsultaLocal(idDoLocalDeArmazenagem);

         if (localDeArmazenagem == null || localDeArmazenagem.Id == 0)
         {
            throw new Exception("O local de armazenagem de rações e matérias primas definido na tela de parâmetros não consta no cadastro!");
         }

         Granja granja = GranjaDAO.Get(ordem.IdGranja);

         if (granja == null)
         {
            throw new Exception("Cadastro da granja não localizado!");
         }         

         // A farm without a storage location would have no destination for the entry movements, so
         // the delivery is refused.
         if (granja.IdLocalDeArmazenagem == null)
         {
            throw new Exception("Para registrar entregas para esta granja é necessário associá-la a um local de armazenagem. Para isso, utilize a tela de cadastro de granjas!");
         }

         foreach (ItemDeOrdemDeCarregamentoDeRacao itemDeOrdem in ordem.Itens)
         {
            ItemDeEstoqueBO item = new repository.ItemDeEstoqueRepository().ConsultaItem(itemDeOrdem.IdItemDeEstoque);

            if (item == null)
            {
               throw new Exception(string.Format("Cadastro do produto {0} não encontrado!", itemDeOrdem.NomeDoItem));
            }

            UnidadeDeMedidaBO unidade = new repository.UnidadeDeMedidaRepository().ConsultaUnidade(item.IdUnidade);

            if (unidade == null)
            {
               throw new Exception("Unidade de medida não encontrada!");
            }

            // Two balances are read. The current balance supplies the average cost. The balance at
            // the delivery date is only used to see whether this exit consumes all of it. Reading
            // DataDeEntrega.Value throws InvalidOperationException when the order has no delivery
            // date.
            SaldoDeEstoqueBO saldoAtual = new repository.SaldoDeEstoqueRepository().ConsultaSaldoAtual
            (
               localDeArmazenagem.Id
               , item.Id
               , null
            );

            SaldoDeEstoqueBO saldo = new repository.SaldoDeEstoqueRepository().ConsultaSaldo
            (
               localDeArmazenagem.Id
               , item.Id
               , null
               , ordem.DataDeEntrega.Value 
            );

            MovimentoDeEstoque saida = new MovimentoDeEstoque();
            
            saida.IdItem = itemDeOrdem.IdItemDeEstoque;

            saida.IdLocal = localDeArmazenagem.Id;
            
            saida.IdUsuario = idUsuario;
            
            saida.DataEHora = DateTime.Now;
            
            saida.Natureza = "SAIDA";

            saida.NomeDoItem = itemDeOrdem.NomeDoItem;
            
            saida.NumeroDocumento = string.Format("Ordem {0}", ordem.Id.ToString());
            
            saida.DataReferencia = ordem.DataDeEntrega;
            
            saida.Quantidade = (decimal)itemDeOrdem.Quantidade;
            
            saida.NumeroDeVolumes = 1;
            
            // For example, with a balance of 1500 kg worth 1851.80 at the delivery date, an exit
            // of 1500 kg takes 1851.80. An exit of 1000 kg at an average cost of 1.2345 takes
            // Math.Round(1234.50, 2), which is 1234.50.
            saida.Valor = saida.Quantidade == saldo.Quantidade ?
               saldo.Valor // usa o valor total do saldo para evitar diferenças por arredondamento
               : Math.Round((saida.Quantidade * saldoAtual.CustoMedio), 2);

            saida.CustoMedio = saldoAtual.CustoMedio;
            
            saida.Historico = string.Format("Entrega de {0} Kg de {1} em {2}", itemDeOrdem.Quantidade, itemDeOrdem.NomeDoItem, ordem.DataDeEntrega.HasValue ? ordem.DataDeEntrega.Value.ToString("dd/MM/yyyy") : string.Empty);
            
            saida.Origem = "OrdemDeCarregamentoDeRacao";
            
            saida.IdOrigem = ordem.Id;
            
            saida.IdUnidadeDeVolume = item.IdUnidade;
            
            // When the unit has a basic unit, that becomes the measuring unit; otherwise the
            // item's own unit is used for both volume and measure.
            saida.IdUnidadeDeMedida = unidade.IdUnidadeBasica == null ? item.IdUnidade : (int)unidade.IdUnidadeBasica;

            saida.Multiplo = unidade.Multiplo;

            movimentosDeEstoqueERelacionados.Add(saida);
            
            movimentosDeEstoqueParaContabilizacao.Add(saida);

            db.GetTable<MovimentoDeEstoque>().InsertOnSubmit(saida);

            // The entry reuses the exit's value, so the transfer moves cost between locations
            // without changing it. This keeps the debits and credits of
            // ContabilizaTransferenciaDeEstoque equal.
            decimal valorDaMovimentacao = saida.Valor;
            
            MovimentoDeEstoque entrada = new MovimentoDeEstoque();
            
            entrada.IdItem = itemDeOrdem.IdItemDeEstoque;
            
            // This cast relies on the IdLocalDeArmazenagem null check made before the loop.
            entrada.IdLocal = (int)granja.IdLocalDeArmazenagem;
            
            entrada.IdUsuario = idUsuario;
            
            entrada.DataEHora = DateTime.Now;
            
            entrada.Natureza = "ENTRADA";
            
            entrada.NumeroDocumento = string.Format("Ordem {0}", ordem.Id.ToString());
            
            entrada.DataReferencia = ordem.DataDeEntrega;
            
            entrada.Quantidade = (decimal)itemDeOrdem.Quantidade;
            
            entrada.NomeDoItem = itemDeOrdem.NomeDoItem;
            
            entrada.NumeroDeVolumes = 1;

            entrada.CustoMedio = saldoAtual.CustoMedio;
            
            entrada.Valor = valorDaMovimentacao;
            
            entrada.Historico = string.Format("Entrega de {0} Kg de {1} em {2}", itemDeOrdem.Quantidade, itemDeOrdem.NomeDoItem, ordem.DataDeEntrega.HasValue ? ordem.DataDeEntrega.Value.ToString("dd/MM/yyyy") : string.Empty);
            
            entrada.Origem = "OrdemDeCarregamentoDeRacao";
            
            entrada.IdOrigem = ordem.Id;
            
            entrada.IdUnidadeDeVolume = item.IdUnidade;
            
            entrada.IdUnidadeDeMedida = unidade.IdUnidadeBasica == null ? item.IdUnidade : (int)unidade.IdUnidadeBasica;

            entrada.Multiplo = unidade.Multiplo;

            movimentosDeEstoqueERelacionados.Add(entrada);
            
            db.GetTable<MovimentoDeEstoque>().InsertOnSubmit(entrada);
         }
                  
         // All movements queued in the loop go to the database in one SubmitChanges call; an
         // exception thrown inside the loop happens before this call.
         db.SubmitChanges();

         // Runs after the submit, so the validation works with the new exits already stored.
         new repository.SaldoDeEstoqueRepository().Valida(movimentosDeEstoqueParaContabilizacao);

         return movimentosDeEstoqueERelacionados;
      }

      /// <summary>
      /// Builds one entry whose value is the sum of the exit values. There is one credit partida
      /// per exit, on the account of the item's stock group, and one debit partida per entry, on
      /// the farm feed stock account. For example, exits of 1851.75 and 600.00 give an entry of
      /// 2451.75 with two credits and two matching debits. The entry is only appended to the list;
      /// saving it is up to the caller.
      /// </summary>
      public void ContabilizaTransferenciaDeEstoque(OrdemDeCarregamentoDeRacao ordem, List<MovimentoDeEstoque> movimentosDeEstoque, List<LancamentoContabil> lancamentosContabeis)
      {
         int idEmpresa = new repository.ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_ID_EMPRESA");
         
         if (idEmpresa == 0)
         {
            throw new Exception("Falta definir a empresa responsável pela fábrica de rações. Para definí-la, utilize a tela de parâmetros do sistema do menu de administração!");
         }

         EmpresaBO empresa = new repository.EmpresaRepository().ConsultaEmpresa(idEmpresa);

         if (empresa == null)
         {
            throw new Exception("A empresa responsável pela fábrica de rações definida na tela de parâmetros não consta no cadastro!");
         }

         int idAnoAgricolaAtual = new repository.ParametroDeSistemaRepository().ValorDeParametroAsInt("ID_ANO_AGRICOLA_ATUAL");

         if (idAnoAgricolaAtual == 0)
         {
            throw new Exception("Falta definir o ano atual para a contabilidade. Para definí-lo, utilize a tela de parâmetros do sistema do menu de administração!");
         }

         AnoAgricolaBO anoAgricolaAtual = new repository.AnoAgricolaRepository().ConsultaAno(idAnoAgricolaAtual);

         if (anoAgricolaAtual == null || empresa.Id == 0)
         {
            throw new Exception("O ano atual para a contabilidade definido na tela de parâmetros não consta no cadastro!");
         }

         // The parameter holds the account's reduced code, not its id, so the account is looked up
         // by that code, and its Id is what goes into the partidas.
         int idContaDeEstoqueDeRacaoNaGranja = new repository.ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_CONTA_ESTOQUE_GRANJA");

         if (idContaDeEstoqueDeRacaoNaGranja == 0)
         {
            throw new Exception("Falta definir a conta contábil de estoque de rações nas granjas. Para definí-la, utilize a tela de parâmetros do sistema do menu de administração!");
         }

         ContaContabilBO contaDeEstoqueDeRacaoNaGranja = new repository.ContaContabilRepository().ConsultaContaPeloCodigoReduzido(idContaDeEstoqueDeRacaoNaGranja);

         if (contaDeEstoqueDeRacaoNaGranja == null)
         {
            throw new Exception("A conta contábil de estoque de rações nas granjas, cujo código reduzido foi definido na tela de parâmetros do sistema, não consta no plano de contas. É necessário cadastrá-la ou corrigir o código reduzido na tela de parâmetros!");
         }

         LancamentoContabil lancamento = new LancamentoContabil();

         lancamento.IdEmpresa = empresa.Id;
         
         lancamento.IdAnoAgricola = anoAgricolaAtual.Id;
         
         // The cast throws InvalidOperationException when the order has no delivery date.
         lancamento.DataReferencia = (DateTime)ordem.DataDeEntrega;

         lancamento.Historico = string.Format("Entrega de {0} Kg de rações e/ou concentrados a {1} cfme especificado na ordem de carregamento", ordem.QuantidadeTotal, ordem.NomeDaGranja);
         
         // Only exits are summed; adding the entries too would count each transfer twice.
         lancamento.Valor = movimentosDeEstoque.Where(m => m.Natureza == "SAIDA").Select(m => m.Valor).Sum();
         
         lancamento.NumeroDocumento = string.Format("Ordem de carregamento {0}", ordem.Id.ToString());
         
         lancamento.Origem = "OrdemDeCarregamentoDeRacao"; 
         
         lancamento.IdOrigem = ordem.Id;
         
         lancamento.IsPrevisao = false;
         
         lancamento.IsTransferenciaDeSaldo = false;

         lancamento.State = Domain.type.State.INSERT;

         lancamentosContabeis.Add(lancamento);

         // The item and its stock group are read again for each exit, so the credit goes to the
         // account of the group the item belongs to at the time this runs.
         IEnumerable<MovimentoDeEstoque> saidas = movimentosDeEstoque.Where(m => m.Natureza == "SAIDA");

         foreach (MovimentoDeEstoque saida in saidas)
         {
            PartidaContabil partida = new PartidaContabil();

            ItemDeEstoqueBO item = new repository.ItemDeEstoqueRepository().ConsultaItem(saida.IdItem);

            GrupoDeEstoqueBO grupoDeEstoque = new repository.GrupoDeEstoqueRepository().ConsultaGrupo(item.IdGrupo);

            partida.IdLancamento = lancamento.Id;
            
            partida.IdEmpresa = lancamento.IdEmpresa;
            
            partida.DataReferencia = lancamento.DataReferencia;
            
            partida.IsPrevisao = lancamento.IsPrevisao;
            
            partida.IdContaContabil = grupoDeEstoque.IdContaContabil;
            
            partida.IdCentroDeCusto = null;
            
            partida.IdUnidadeDeNegocio = null;
            
            partida.Valor = saida.Valor;
            
            partida.Natureza = "CREDITO";
            
            partida.IdClienteFornecedor = 0;
            
            partida.Quantidade = saida.Quantidade;

            lancamento.Partidas.Add(partida);
         }

         IEnumerable<MovimentoDeEstoque> entradas = movimentosDeEstoque.Where(m => m.Natureza == "ENTRADA");

         // All debits go to one account, whatever the item, but still as one partida per entry,
         // each with its own quantity.
         foreach (MovimentoDeEstoque entrada in entradas)
         {
            PartidaContabil partida = new PartidaContabil();
            
            partida.IdLancamento = lancamento.Id;
            
            partida.IdEmpresa = lancamento.IdEmpresa;
            
            partida.DataReferencia = lancamento.DataReferencia;
            
            partida.IsPrevisao = lancamento.IsPrevisao;
            
            partida.IdContaContabil = contaDeEstoqueDeRacaoNaGranja.Id;
            
            partida.IdCentroDeCusto = null;
            
            partida.IdUnidadeDeNegocio = null;
            
            partida.Valor = entrada.Valor;
            
            partida.Natureza = "DEBITO";
            
            partida.IdClienteFornecedor = 0;
            
            partida.Quantidade = entrada.Quantidade;

            lancamento.Partidas.Add(partida);
         }
      }

      /// <summary>
      /// Builds one entry that credits the factory revenue account and debits the factory CMV
      /// account. Both partidas carry the summed value and quantity of the exits and are tagged
      /// with the factory business unit. Because both sides use the same cost-based total, revenue
      /// equals CMV. For example, exits of 1851.75 and 600.00 give a credit and a debit of 2451.75
      /// each. Like the transfer entry, it is only appended to the list.
      /// </summary>
      public void ContabilizaReceita(OrdemDeCarregamentoDeRacao ordem, List<MovimentoDeEstoque> movimentosDeEstoque, List<LancamentoContabil> lancamentosContabeis)
      {
         int idEmpresa = new repository.ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_ID_EMPRESA");
         
         if (idEmpresa == 0)
         {
            throw new Exception("Falta definir a empresa responsável pela fábrica de rações. Para definí-la, utilize a tela de parâmetros do sistema do menu de administração!");
         }

         EmpresaBO empresa = new repository.EmpresaRepository().ConsultaEmpresa(idEmpresa);

         if (empresa == null)
         {
            throw new Exception("A empresa responsável pela fábrica de rações definida na tela de parâmetros não consta no cadastro!");
         }

         int idAnoAgricolaAtual = new repository.ParametroDeSistemaRepository().ValorDeParametroAsInt("ID_ANO_AGRICOLA_ATUAL");

         if (idAnoAgricolaAtual == 0)
         {
            throw new Exception("Falta definir o ano atual para a contabilidade. Para definí-lo, utilize a tela de parâmetros do sistema do menu de administração!");
         }

         AnoAgricolaBO anoAgricolaAtual = new repository.AnoAgricolaRepository().ConsultaAno(idAnoAgricolaAtual);

         if (anoAgricolaAtual == null || empresa.Id == 0)
         {
            throw new Exception("O ano atual para a contabilidade definido na tela de parâmetros não consta no cadastro!");
         }

         int idDaContaDeReceitaDaFabrica = new repository.ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_CONTA_RECEITA_FABRICA");

         if (idDaContaDeReceitaDaFabrica == 0)
         {
            throw new Exception("Falta definir a conta contábil de receitas da fábrica de rações. Para definí-la, utilize a tela de parâmetros do sistema do menu de administração!");
         }

         ContaContabilBO contaDeReceitaDaFabrica = new repository.ContaContabilRepository().ConsultaContaPeloCodigoReduzido(idDaContaDeReceitaDaFabrica);

         if (contaDeReceitaDaFabrica == null)
         {
            throw new Exception("A conta contábil de receitas da fábrica de rações, cujo código reduzido foi definido na tela de parâmetros do sistema, não consta no plano de contas. É necessário cadastrá-la ou corrigir o código reduzido na tela de parâmetros!");
         }

         // Like the revenue account, the CMV parameter holds a reduced code and is resolved
         // through the chart of accounts.
         int idDaContaDeCmvDaFabrica = new repository.ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_CONTA_CMV_FABRICA");

         if (idDaContaDeCmvDaFabrica == 0)
         {
            throw new Exception("Falta definir a conta contábil de CMV da fábrica de rações. Para definí-la, utilize a tela de parâmetros do sistema do menu de administração!");
         }

         ContaContabilBO contaDeCmvDaFabrica = new repository.ContaContabilRepository().ConsultaContaPeloCodigoReduzido(idDaContaDeCmvDaFabrica);

         if (contaDeCmvDaFabrica == null)
         {
            throw new Exception("A conta contábil de CMV da fábrica de rações, cujo código reduzido foi definido na tela de parâmetros do sistema, não consta no plano de contas. É necessário cadastrá-la ou corrigir o código reduzido na tela de parâmetros!");
         }

         
         // Unlike the account parameters, this one holds the business unit's Id directly.
         int idDaUnidadeDeNegocioParaFabrica = new repository.ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_ID_UNIDADE_DE_NEGOCIO_FABRICA");

         if (idDaUnidadeDeNegocioParaFabrica == 0)
         {
            throw new Exception("Falta definir a unidade de negócios que representa a fábrica de rações. Para definí-la, utilize a tela de parâmetros do sistema do menu de administração!");
         }

         UnidadeDeNegocioBO unidadeDeNegocioParaFabrica = new repository.UnidadeDeNegocioRepository().ConsultaUnidade(idDaUnidadeDeNegocioParaFabrica);         

         if (unidadeDeNegocioParaFabrica == null)
         {
            throw new Exception("A unidade de negócio que representa a fábrica de rações, cujo Id foi definido na tela de parâmetros do sistema, não consta no cadastro. É necessário cadastrá-la ou corrigir o Id na tela de parâmetros!");
         }


         // Only exits count, so the paired entry movements do not double the revenue or the
         // quantity.
         decimal totalParaAReceita = movimentosDeEstoque.Where(movimento => movimento.Natureza == "SAIDA").Select(movimento => movimento.Valor).Sum();

         decimal totalDeQuantidade = movimentosDeEstoque.Where(movimento => movimento.Natureza == "SAIDA").Select(movimento => movimento.Quantidade).Sum();

         LancamentoContabil lancamento = new LancamentoContabil();

         lancamento.IdEmpresa = empresa.Id;
         
         lancamento.IdAnoAgricola = anoAgricolaAtual.Id;
         
         lancamento.DataReferencia = (DateTime)ordem.DataDeEntrega;

         lancamento.Historico = string.Format("Receita ref. {0} Kg de rações e/ou concentrados entregues a {1} cfme especificado na ordem de carregamento", ordem.QuantidadeTotal, ordem.NomeDaGranja);

         lancamento.Valor = totalParaAReceita;
         
         lancamento.NumeroDocumento = string.Format("Ordem de carregamento {0}", ordem.Id);
         
         lancamento.Origem = "OrdemDeCarregamentoDeRacao";
         
         lancamento.IdOrigem = ordem.Id;
         
         lancamento.IsPrevisao = false;
         
         lancamento.IsTransferenciaDeSaldo = false;

         lancamento.State = Domain.type.State.INSERT;

         lancamentosContabeis.Add(lancamento);

         // Unlike the transfer partidas, these are aggregated into one credit and one debit for
         // the whole order rather than one per item.
         PartidaContabil partida = new PartidaContabil();

         partida.IdLancamento = lancamento.Id;
         
         partida.IdEmpresa = lancamento.IdEmpresa;
         
         partida.DataReferencia = lancamento.DataReferencia;
         
         partida.IsPrevisao = lancamento.IsPrevisao;
         
         partida.IdContaContabil = contaDeReceitaDaFabrica.Id;
         
         partida.IdCentroDeCusto = null;
         
         partida.IdUnidadeDeNegocio = unidadeDeNegocioParaFabrica.Id;
         
         partida.Valor = totalParaAReceita;
         
         partida.Natureza = "CREDITO";
         
         partida.IdClienteFornecedor = 0;
         
         partida.Quantidade = totalDeQuantidade;

         lancamento.Partidas.Add(partida);

         partida = new PartidaContabil();
         
         partida.IdLancamento = lancamento.Id;
         
         partida.IdEmpresa = lancamento.IdEmpresa;
         
         partida.DataReferencia = lancamento.DataReferencia;
         
         partida.IsPrevisao = lancamento.IsPrevisao;
         
         partida.IdContaContabil = contaDeCmvDaFabrica.Id;
         
         partida.IdCentroDeCusto = null;
         
         partida.IdUnidadeDeNegocio = unidadeDeNegocioParaFabrica.Id;
         
         partida.Valor = totalParaAReceita;
         
         partida.Natureza = "DEBITO";
         
         partida.IdClienteFornecedor = 0;
         
         partida.Quantidade = totalDeQuantidade;

         lancamento.Partidas.Add(partida);
      }
   }
}

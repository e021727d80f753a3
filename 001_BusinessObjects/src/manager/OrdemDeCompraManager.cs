/*
 * Reads and writes the e-mail settings for purchase orders as system parameters. It also approves
 * an order by changing its status and saving it, and builds orders with their items, deliveries
 * and received quantities. Both Consulta and ListaOrdensComSaldo fill each item's Entregas before
 * they call CalculaQuantidadeRecebida, which relies on that order. ListaSaldos reads rows from a
 * balance view for one order.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using Domain.entity;
using BusinessObjects.repository;
using RENRAVO.Infra;
using RENRAVO.Infra.TypeExtension;
using System.Net.Mail;
using Domain.dto;
using System.Data;
using BusinessObjects.dataContext;
using Domain.view;

namespace BusinessObjects.manager
{
    public class OrdemDeCompraManager
    {
        /// <summary>
        /// The account id stored in a parameter selects the e-mail account, and its SMTP fields are
        /// copied over. Remetente and NomeDoUsuario both take the account's Usuario. Subject and
        /// body come from two further parameters.
        /// </summary>
        public ParametrosParaEMailDTO ConsultaParametrosParaEmail()
        {
            var parametro = new ParametroDeSistemaRepository();

            int idContaEmail = parametro.ValorDeParametroAsInt("ID_CONTA_EMAIL_ORDENS_DE_COMPRA");

            var conta = new ContaDeEmailDAO().Consulta(idContaEmail);

            ParametrosParaEMailDTO parametros = new ParametrosParaEMailDTO
            {
                Remetente = conta.Usuario
                , Host = conta.ServidorSMTP
                , Porta = conta.Porta
                , NomeDoUsuario = conta.Usuario
                , Senha = conta.Senha
                , Dominio = conta.Dominio
                , Assunto = new ParametroDeSistemaRepository().ValorDeParametro("ASSUNTO_DE_EMAIL_DE_ORDEM_DE_COMPRA")
                , Texto = new ParametroDeSistemaRepository().ValorDeParametro("EMAIL_TEXT")
            };
            return parametros;
        }

        /// <summary>
        /// Only the sender and the body text are stored here. Host, port, credentials and subject
        /// in the DTO are not written.
        /// </summary>
        public void SalvaParametrosParaEmail(ParametrosParaEMailDTO parametros)
        {
            var paramRep = new ParametroDeSistemaRepository();
            paramRep.AtualizaParametro("REMETENTE_ORDENS_DE_COMPRA", parametros.Remetente, true);            
            paramRep.AtualizaParametro("EMAIL_TEXT", parametros.Texto, true);                        
        }

        public PreferenciasOrdensDeCompraDTO ConsultaPreferencias()
        {
            PreferenciasOrdensDeCompraDTO pref = new PreferenciasOrdensDeCompraDTO
            {
                IdContaEmail = new ParametroDeSistemaRepository().ValorDeParametroAsInt("ID_CONTA_EMAIL_ORDENS_DE_COMPRA")
                ,
                AssuntoEmail = new ParametroDeSistemaRepository().ValorDeParametro("ASSUNTO_DE_EMAIL_DE_ORDEM_DE_COMPRA")
                ,
                TextoRodape = new ParametroDeSistemaRepository().ValorDeParametro("TEXTO_RODAPE_ORDENS_DE_COMPRA")
            };
            return pref;
        }

        /// <summary>
        /// The account id saved here is the parameter that ConsultaParametrosParaEmail reads to
        /// choose the account.
        /// </summary>
        public void SalvaPreferencias(PreferenciasOrdensDeCompraDTO preferencias)
        {
            var paramRep = new ParametroDeSistemaRepository();

            paramRep.AtualizaParametro("ID_CONTA_EMAIL_ORDENS_DE_COMPRA", preferencias.IdContaEmail, true);
            paramRep.AtualizaParametro("TEXTO_RODAPE_ORDENS_DE_COMPRA", preferencias.TextoRodape, true);
            paramRep.AtualizaParametro("ASSUNTO_DE_EMAIL_DE_ORDEM_DE_COMPRA", preferencias.AssuntoEmail, true);
        }

        public bool Aprova(int idOrdem)
        {
            var ordemRep = new OrdemDeCompraDAO();
            var ordem = ordemRep.Consulta(idOrdem);
            // Sets the status to APROVADA on the loaded entity and saves it through the shared
            // data context. The method returns true when the save result reports no errors.
            ordem.Situacao = (int)Domain.enumeration.SituacaoDeOrdemDeCompra.APROVADA;
            var resultado = GenericDAO<OrdemDeCompra>.Save(WorkingUnit.GetDb(), ordem);
            var hasErrors = resultado.HasErrors;
            return !hasErrors;
        }

        public OrdemDeCompra Consulta(int id)
        {
            var ordemRep = new OrdemDeCompraDAO();
            var ordem = ordemRep.Consulta(id);
            var itensRep = new ItemDeOrdemDeCompraDAO();
            // Items are loaded first and then each item's deliveries, one query per item. Received
            // quantities can only be summed after that.
            ordem.Itens = itensRep.Lista(id);
            var entregasRep = new EntregaDeCompraDAO();
            foreach (var item in ordem.Itens)
            {
                item.Entregas = entregasRep.ListaEntregasDoItemDaOrdem(item.Id);                
            }
            CalculaQuantidadeRecebida(ordem);
            // Non-empty fleet codes are de-duplicated before they are joined. For example, items
            // with codes "A", "A" and "" yield only "A". An order without codes gets an empty
            // string.
            var codigosFrota = (from item in ordem.Itens
                                    where !string.IsNullOrEmpty(item.CodigoDeFrota)
                                    select item.CodigoDeFrota).Distinct().ToList();
            if (codigosFrota.Any())
                ordem.DescricaoImobilizado = MyString.FromList(codigosFrota);
            else
                ordem.DescricaoImobilizado = string.Empty;

            var dataContext = WorkingUnit.GetDb();
            var itemDeOrdems = dataContext.GetTable<ItemDeOrdemDeCompra>();

            var itensDeRequisicoes = dataContext.GetTable<ItemDeRequisicaoDeCompra>();

            // Joins every order item to the requisition items whose IdItemDeOrdem points at it.
            // The query is deferred, so the filter by order id below is part of the same query,
            // and it runs only at ToList.
            var itens = from itemDeOrdem in itemDeOrdems
                        join itemDeRequisicao in itensDeRequisicoes on
                            itemDeOrdem.Id equals itemDeRequisicao.IdItemDeOrdem
                        select new
                                   {
                                       itemDeOrdem,
                                       itemDeRequisicao
                                   };

            var itemsDaOrdem = from result in itens
                               where result.itemDeOrdem.IdOrdem == ordem.Id
                               select result.itemDeRequisicao.IdRequisicaoDeCompra.ToString();

            // Each linked requisition id appears once, as a string. For example, items linked to
            // requisitions 7, 7 and 9 give two entries, which are joined one per line.
            var requisicoes = itemsDaOrdem.Distinct().ToList();

            ordem.NumerosDasRequisicoesVinculadas = requisicoes.Any() ? MyString.FromList(requisicoes, "\n") : string.Empty;

            return ordem;
        }

        /// <summary>
        /// Sets each item's QuantidadeRecebida to the sum of its deliveries' Quantidade. An item
        /// with an empty Entregas list gets 0, since Sum over an empty sequence is zero.
        /// </summary>
        public void CalculaQuantidadeRecebida(OrdemDeCompra ordem)
        {
            foreach (var item in ordem.Itens)
            {
                item.QuantidadeRecebida = item.Entregas.Select(entrega => entrega.Quantidade).Sum();
            }
        }

        public List<View_SaldoDeOrdemDeCompra> ListaSaldos(int idOrdem)
        {
            var dataContext = WorkingUnit.GetDb();

            // Only balance rows of the given order are returned, sorted by Nome.
            var saldos = from saldo in dataContext.GetTable<View_SaldoDeOrdemDeCompra>()
                         where saldo.IdOrdem == idOrdem
                         orderby saldo.Nome
                         select saldo;

            return saldos.ToList();
        }

        public List<OrdemDeCompra> ListaOrdensComSaldo(int idFornecedor)
        {
            var ordemRepositorio = new OrdemDeCompraDAO();            
            var ordens = ordemRepositorio.ListaOrdensComSaldoAReceber(idFornecedor);
            var queryableOrdens = ordens.AsQueryable();

            // Items and deliveries for all the orders are fetched in one call each and grouped in
            // memory by lookup, instead of being queried per order.
            var itens = (new ItemDeOrdemDeCompraDAO()).Lista(queryableOrdens).ToLookup(i => i.IdOrdem);
            // Deliveries are keyed by item id so that the inner loop can attach them to matching
            // items.
            var entregas = (new EntregaDeCompraDAO()).ListaEntregasDasOrdens(queryableOrdens).ToLookup(e => e.IdItemDeOrdemDeCompra);
            foreach (var ordem in ordens)
            {
                // A lookup returns an empty sequence for a missing key, so an order or item with
                // no rows gets an empty list rather than null.
                ordem.Itens = itens[ordem.Id].ToList();
                foreach (var item in ordem.Itens)
                    item.Entregas = entregas[item.Id].ToList();

                CalculaQuantidadeRecebida(ordem);
            }
            return ordens;
        }
    }
}

/*
 * Reads purchase orders and the invoice items billed against them, inserts new orders with their
 * items and installments, and changes an order's status or paid flag or deletes it. ListaOrdens
 * builds the order list first, then fills each order's fleet codes and requisition numbers from a
 * lookup keyed by order id. The two billing queries join invoice items to order items and group by
 * order and stock item, summing gross, discount and net values. IncluiOrdens saves orders, items
 * and installments in three SubmitChanges rounds, so the ids filled in by one round can be copied
 * into the next level's objects before those are adapted. Insert and delete errors are turned into
 * short Portuguese messages by searching the error text for constraint names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.adapter;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.service;
using RENRAVO.Infra.TypeExtension;
using System.Data.Linq;
using System.Linq.Expressions;

namespace BusinessObjects.repository
{
   public partial class OrdemDeCompraRepository : RepositoryBase
    {
        /// <summary>
        /// One destination row for an order; several rows can share the same IdOrdem, and
        /// carregaDestinacoes groups them by that key.
        /// </summary>
        private class Destinacao
        {
            public int IdOrdem { get; set; }
            public string CodigoDeFrota { get; set; }
            public string Descricao { get; set; }
            public int? IdRequisicao { get; set; }
        }

        /// <summary>
        /// Orders are materialized with ToList before destinations are loaded, because
        /// carregaDestinacoes loops over the Ordens list and sets fields on each order; the
        /// destination query is passed unevaluated and runs once inside carregaDestinacoes.
        /// </summary>
        public OrdensDeComprasDTO ListaOrdens(DateTime dataInicial, DateTime dataFinal)
        {
            var consulta = new OrdensDeComprasDTO();
            consulta.Ordens = recuperaOrdens(dataInicial, dataFinal).ToList();
            var destinacoes = recuperaDestinacoes(dataInicial, dataFinal);
            carregaDestinacoes(destinacoes, consulta);
            return consulta;
        }

        /// <summary>
        /// Lista todas as ordens de compras que contenham ao menos um item vinculado a uma nota fiscal de fornecedor,
        /// para cada uma contendo a soma dos itens das notas que compõem, para fornecer os percentuais de quantas notas foram feitas 
        /// de uma determinada ordem
        /// </summary>
        public List<FaturamentoPorOrdemDeCompraDTO> ListaFaturamentoPorOrdemDeCompra(IQueryable<OrdemDeCompraJMKDTO> queryBase)
        {
            var itensDeNotas = Db.GetTable<ItemDeNotaFiscalDeFornecedorEntity>();
            var itensDeOrdem = Db.GetTable<ItemDeOrdemDeCompra>();

            // Inner join on the invoice item's nullable IdItemDeOrdemDeCompra, so invoice items
            // with no order item drop out; the order item id is cast to int? so both keys have the
            // same type. Rows without a stock item are filtered before grouping, so
            // IdItemDeEstoque.Value never meets null. Example: two invoice items with Valor 100
            // and 50 and ValorLiquido 90 and 50 give bruto 150, descontos 10 and liquido 140.
            var query = itensDeNotas
                .Join(itensDeOrdem, itemDeNota => itemDeNota.IdItemDeOrdemDeCompra, itemDeOrdem => (int?)itemDeOrdem.Id, (itemDeNota,itemDeOrdem) 
                    => new { itemDeNota, itemDeOrdem})
                .Where(h => h.itemDeOrdem.IdItemDeEstoque != null)
                .GroupBy(h => new { h.itemDeOrdem.IdOrdem, h.itemDeOrdem.IdItemDeEstoque }, h => h.itemDeNota)
                .Select(grupos => new FaturamentoPorOrdemDeCompraDTO
                {
                    IdOrdem = grupos.Key.IdOrdem,
                    IdItemDeEstoque = grupos.Key.IdItemDeEstoque.Value,
                    ValorTotalBruto = grupos.Sum(i => i.Valor),
                    ValorTotalDosDescontos = grupos.Sum(i => i.Valor - i.ValorLiquido),
                    ValorTotalLiquido = grupos.Sum(i => i.ValorLiquido)
                });


            // The query is only sent to the database here, by ToList.
            return query.ToList();
        }

        /// <summary>
        /// Lista todas as ordens de compras que contenham ao menos um item vinculado a uma nota fiscal de fornecedor,
        /// para cada uma contendo a soma dos itens das notas que compõem, para fornecer os percentuais de quantas notas foram feitas 
        /// de uma determinada ordem
        /// </summary>
        public List<FaturamentoPorOrdemDeCompraDTO> ListaFaturamentoPorOrdemDeCompra(List<int> idsOrdens)
        {
            var itensDeOrdem = Db.GetTable<ItemDeOrdemDeCompra>();
            var itensDeNotas = Db.GetTable<ItemDeNotaFiscalDeFornecedorEntity>();
            
            // Same grouping and sums as the overload above, limited to the given order ids; an
            // empty idsOrdens list matches no order and returns an empty list.
            var query = itensDeOrdem.Join(itensDeNotas, itemDeOrdem => (int?)itemDeOrdem.Id, itemDeNota => itemDeNota.IdItemDeOrdemDeCompra
                , (itemDeOrdem, itemDeNota)
                    => new { itemDeOrdem, itemDeNota })
                .Where(h => idsOrdens.Contains(h.itemDeOrdem.IdOrdem) &&
                    h.itemDeOrdem.IdItemDeEstoque != null)
                .GroupBy(h => new { h.itemDeOrdem.IdOrdem, h.itemDeOrdem.IdItemDeEstoque }, h => h.itemDeNota)
                .Select(grupos => new FaturamentoPorOrdemDeCompraDTO
                {
                    IdOrdem = grupos.Key.IdOrdem,
                    IdItemDeEstoque = grupos.Key.IdItemDeEstoque.Value,
                    ValorTotalBruto = grupos.Sum(i => i.Valor),
                    ValorTotalDosDescontos = grupos.Sum(i => i.Valor - i.ValorLiquido),
                    ValorTotalLiquido = grupos.Sum(i => i.ValorLiquido),
                });


            return query.ToList();
        }

        public bool PossuiNotasVinculadas(int idOrdemDeCompra)
        {
            var itensDeOrdem = Db.GetTable<ItemDeOrdemDeCompra>();
            var itensDeNota = Db.GetTable<ItemDeNotaFiscalDeFornecedorEntity>();

            // Inner join, so only order items with at least one invoice item pointing at them
            // remain.
            var consulta = itensDeOrdem
                .Join(itensDeNota, itemDeOrdem => (int?) itemDeOrdem.Id, itemDeNota => itemDeNota.IdItemDeOrdemDeCompra,
                      (itemDeOrdem, itemDeNota) => new {itemDeOrdem, itemDeNota});
            
            var queryItens = from h in consulta
                               where h.itemDeOrdem.IdOrdem == idOrdemDeCompra
                               select h.itemDeOrdem;
            // Any stops at the first match, so the result is true as soon as one item of the order
            // has been invoiced.
            return queryItens.Any();
        }

		public void IncluiOrdens(IEnumerable<OrdemDeCompraBO> ordens)
		{
			try
			{
				var tabelaDasOrdens = Db.GetTable<OrdemDeCompra>();
				var tabelaDosItens = Db.GetTable<ItemDeOrdemDeCompra>();
				var tabelaDasParcelas = Db.GetTable<ParcelaDeOrdemDeCompra>();

                //insere ordens
                var pares = new List<Par>();
			    // Each business object is paired with its new entity so the Id and TimeStamp
			    // filled in by the submit can be read back afterwards.
			    foreach (OrdemDeCompraBO ordemBo in ordens)
			    {
			       var ordemEntity = new OrdemDeCompra();
			       new OrdemDeCompraAdapter().Adapta(ordemBo, ordemEntity);
			       tabelaDasOrdens.InsertOnSubmit(ordemEntity);
			       pares.Add(new Par(ordemBo, ordemEntity));
			    }
				// First submit writes only the orders, because items and installments need the
				// order ids it produces.
				Db.SubmitChanges();
                
                foreach (Par par in pares)
                {
                    var ordemBo = par.Objeto1 as OrdemDeCompraBO;
                    var ordemEntity = par.Objeto2 as OrdemDeCompra;
                    // The new Id and TimeStamp go back to the caller's object, and every item and
                    // installment gets the order id; this has to happen before the next loops
                    // adapt them into entities.
                    ordemBo.Id = ordemEntity.Id;
                    ordemBo.TimeStamp = ordemEntity.TimeStamp;
                    foreach (var item in ordemBo.Itens)
                    {
                        item.IdOrdem = ordemBo.Id;
                    }
                    foreach (var parcela in ordemBo.Parcelas)
                    {
                        parcela.IdOrdem = ordemBo.Id;
                    }
                }

                //insere itens
                pares.Clear();
                // ordens is enumerated again here and in the installment loop, so it must yield
                // the same objects each time for the ids copied above to be present.
                foreach (OrdemDeCompraBO ordemBo in ordens)
			    {
			        foreach (OrdemDeCompraBO.Item itemBo in ordemBo.Itens)
			        {
                        var itemEntity = new ItemDeOrdemDeCompra();
                        new OrdemDeCompraAdapter().Adapta(itemBo, itemEntity);
			            tabelaDosItens.InsertOnSubmit(itemEntity);
                        pares.Add(new Par(itemBo, itemEntity));
			        }
			    }
				// Second submit writes the items; their ids are then copied back to each item
				// object.
				Db.SubmitChanges();

                foreach (Par par in pares)
                {
                    var itemBo = par.Objeto1 as OrdemDeCompraBO.Item;
                    var itemEntity = par.Objeto2 as ItemDeOrdemDeCompra;
                    itemBo.Id = itemEntity.Id;
                }

                //insere parcelas
                pares.Clear();
                foreach (OrdemDeCompraBO ordemBo in ordens)
                {
                    foreach (OrdemDeCompraBO.Parcela parcelaBo in ordemBo.Parcelas)
                    {
                        var parcelaEntity = new ParcelaDeOrdemDeCompra();
                        new OrdemDeCompraAdapter().Adapta(parcelaBo, parcelaEntity);
                        tabelaDasParcelas.InsertOnSubmit(parcelaEntity);
                        pares.Add(new Par(parcelaBo, parcelaEntity));
                    }
                }
                // Third submit writes the installments, which already carry IdOrdem from the first
                // round.
                Db.SubmitChanges();

                foreach (Par par in pares)
                {
                    var parcelaBo = par.Objeto1 as OrdemDeCompraBO.Parcela;
                    var parcelaEntity = par.Objeto2 as ParcelaDeOrdemDeCompra;
                    parcelaBo.Id = parcelaEntity.Id;
                }
			}
			catch (Exception ex)
            {
                // Constraint names are searched in the upper-cased message, so case doesn't
                // matter; checks run in this order and the first name contained wins. Example: a
                // message naming ItemDeOrdemDeCompra_FK01 becomes "Ordem de compra inexistente!".
                // An error naming none of these is rethrown unchanged.
                if (ex.Message.ToUpper().Contains("ORDEMDECOMPRA_FK02"))
                    throw new Exception("Fornecedor inexistente!");
                if( ex.Message.ToUpper().Contains("ORDEMDECOMPRA_FK03") )
                    throw new Exception("Empresa inexistente!");
                if (ex.Message.ToUpper().Contains("ORDEMDECOMPRA_FK05"))
                    throw new Exception("Cultura inexistente!");
                if (ex.Message.ToUpper().Contains("ORDEMDECOMPRA_FK07"))
                    throw new Exception("Unidade de negócio inexistente!");
                if (ex.Message.ToUpper().Contains("ORDEMDECOMPRA_FK08"))
                    throw new Exception("Classificação extra contábil inexistente!");
                if (ex.Message.ToUpper().Contains("ORDEMDECOMPRA_FK09"))
                    throw new Exception("Moeda inexistente!");
                if (ex.Message.ToUpper().Contains("ITEMDEORDEMDECOMPRA_FK01"))
                    throw new Exception("Ordem de compra inexistente!");
                if (ex.Message.ToUpper().Contains("ITEMDEORDEMDECOMPRA_FK02"))
                    throw new Exception("Unidade de medida inexistente!");
                if (ex.Message.ToUpper().Contains("ITEMDEORDEMDECOMPRA_FK03"))
                    throw new Exception("Imobilizado inexistente!");
                if (ex.Message.ToUpper().Contains("PARCELADEORDEMDECOMPRA_FK01"))
                    throw new Exception("Ordem de compra inexistente!");
                throw;
            }
		}

        /// <summary>
        /// ToLookup runs the destination query once; looking up an order with no rows gives an
        /// empty sequence, so every order still gets a value. Example: rows with fleet codes "A",
        /// "A", "" and requisitions 7, 7, 9 produce the lists ["A"] and ["7", "9"] before they are
        /// joined.
        /// </summary>
        private void carregaDestinacoes(IQueryable<Destinacao> queryItens, OrdensDeComprasDTO ordens)
	    {
	        var dicionario = queryItens.ToLookup(i => i.IdOrdem);
	        foreach (OrdensDeComprasDTO.Ordem ordem in ordens.Ordens)
	        {
	            IEnumerable<Destinacao> destinacoes = dicionario[ordem.Id];
				var listaFrotas = destinacoes
					.Where(item => !string.IsNullOrEmpty(item.CodigoDeFrota))
					.Select(item => item.CodigoDeFrota)
					.Distinct()
					.ToList();
				// Empty fleet codes are skipped and duplicates removed; an order with none gets an
				// empty string.
				ordem.Destinacao = listaFrotas.Any() ? MyString.FromList(listaFrotas, ", ") : string.Empty;

				List<string> listaRequisicoes = destinacoes
					.Where(item => item.IdRequisicao != null)
					.Select(item => item.IdRequisicao.Value.ToString())
					.Distinct()
					.ToList();

				// Unlike Destinacao, an order with no linked requisition gets null here, and
				// several requisitions are separated by line breaks.
				ordem.NumerosDasRequisicoesVinculadas = listaRequisicoes.Any() ? MyString.FromList(listaRequisicoes, "\n") : null;
	        }
	    }

        /// <summary>
        /// The option label must match one of the cases exactly, accents included; any other label
        /// returns an empty list. Name and trade-name searches trim and upper-case the argument and
        /// do a substring test on the upper-cased supplier field, so "  silva" finds "JOSE SILVA
        /// LTDA".
        /// </summary>
        private List<int> extraiIdsFornecedores(String opcaoDeBusca, String argumentoBusca)
	    {
	        switch (opcaoDeBusca)
	        {
				case "Razão Social do Fornecedor":
					String razaoSocial = argumentoBusca.Trim().ToUpper();
					return new ClienteFornecedorRepository().
                        ListaFornecedores().
                        Where(f => f.Nome.ToUpper().Contains(razaoSocial)).
                        Select(f => f.Id).ToList();
				case "Nome Fantasia do Fornecedor":
					String nomeFantasia = argumentoBusca.Trim().ToUpper();
					return new ClienteFornecedorRepository().
                        ListaFornecedores().
                        Where(f => f.NomeFantasia.ToUpper().Contains(nomeFantasia)).
                        Select(f => f.Id).ToList();
				case "CNPJ do Fornecedor":
					// Formatting is removed from the argument before the substring test against
					// the stored Cnpj.
					string cnpj = new FormatadorDeCnpjCpf().RemoveFormatacao(argumentoBusca);
					return new ClienteFornecedorRepository().
                        ListaFornecedores().
                        Where(f => f.Cnpj.Contains(cnpj)).
                        Select(f => f.Id).ToList();
	        }
            return new List<int>();
	    }

        /// <summary>
        /// Loads the order by id and deletes it in a single submit; a missing order raises "não
        /// encontrada".
        /// </summary>
        public void ExcluiOrdem(int idOrdem)
        {
            try
            {
                var ordem = Db.OrdensDeCompra.Cast<OrdemDeCompra>().Where(o => o.Id == idOrdem).FirstOrDefault();
                if (ordem == null) throw new Exception(String.Format("Ordem {0} não encontrada!", idOrdem));
                Db.GetTable<OrdemDeCompra>().DeleteOnSubmit(ordem);
                Db.SubmitChanges();
            }
            catch (Exception ex)
            {
                // Any error whose message contains "_FK", such as a row that still references the
                // order, becomes "Exclusão não permitida!"; the not-found message has no "_FK" and
                // is rethrown as is.
                if (ex.Message.ToUpper().Contains("_FK"))
                    throw new Exception("Exclusão não permitida!");
                throw;
            }
        }

        /// <summary>
        /// Loads all matching orders in one query and sets each to Aprovada in a single submit; ids
        /// with no order are ignored, and the current status is not checked.
        /// </summary>
        public void AprovaOrdens(IEnumerable<int> idsOrdens)
        {
            List<OrdemDeCompra> ordens = Db.OrdensDeCompra.Where(o => idsOrdens.Contains(o.Id)).ToList();
            foreach (OrdemDeCompra ordem in ordens)
            {
                ordem.Situacao = (int) OrdemDeCompraBO.Situacoes.Aprovada;
            }
            Db.SubmitChanges();
        }

        /// <summary>
        /// Sets Cancelada without checking the current status; DesfazCancelamentoDeOrdem sets the
        /// status back to Nova.
        /// </summary>
        public void CancelaOrdem(int idOrdem)
        {
            var ordem = Db.OrdensDeCompra.Cast<OrdemDeCompra>().Where(o => o.Id == idOrdem).FirstOrDefault();
            if (ordem == null) throw new Exception(String.Format("Ordem {0} não encontrada!", idOrdem));
            ordem.Situacao = (int) OrdemDeCompraBO.Situacoes.Cancelada;
            Db.SubmitChanges();
        }

        /// <summary>
        /// Sets the order to Nova whatever its current status, not only when it is Cancelada.
        /// </summary>
        public void DesfazCancelamentoDeOrdem(int idOrdem)
        {
            var ordem = Db.OrdensDeCompra.Cast<OrdemDeCompra>().Where(o => o.Id == idOrdem).FirstOrDefault();
            if (ordem == null) throw new Exception(String.Format("Ordem {0} não encontrada!", idOrdem));
            ordem.Situacao = (int) OrdemDeCompraBO.Situacoes.Nova;
            Db.SubmitChanges();
        }

	    /// <summary>
	    /// Sets or clears the Paga flag, so passing false undoes an earlier payment mark; a missing
	    /// order raises the same error as the status methods.
	    /// </summary>
	    public void RegistraPagamentoDeOrdem(int idOrdem, bool paga)
	    {
            var ordem = Db.OrdensDeCompra.Cast<OrdemDeCompra>().FirstOrDefault(ordemDeCompra => ordemDeCompra.Id == idOrdem);
            if (ordem == null) throw new Exception(String.Format("Ordem {0} não encontrada!", idOrdem));
            ordem.Paga = paga;
            Db.SubmitChanges();
	    }
    }
}

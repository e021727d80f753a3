/*
 * Reads and writes beneficiamento headers and their product lines through the inherited Db
 * context, using LINQ to SQL table calls. Listing filters headers by an optional date range and
 * passes them to montaBeneficiamentosProxy, while a single lookup builds the header with
 * montaBeneficiamentos and then attaches its products. Saving writes the header first, which gives
 * a new record its Id, and then syncs the product rows against that Id, so the two steps must keep
 * that order. Database foreign-key failures are turned into readable messages by matching
 * constraint names in the exception text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.proxy;
using Domain.entity;
using Domain.bo;
using System.Data.SqlTypes;
using Domain.adapter;

namespace BusinessObjects.repository
{
    public partial class BeneficiamentoRepository : RepositoryBase
    {
        #region "Repositorio"

        #region "Selecao"

        public List<BeneficiamentoProxy> ListaBeneficiamentos(DateTime? dataInicial, DateTime? dataFinal)
        {
            // A null bound switches off that side of the filter, and both bounds are inclusive;
            // with only dataFinal set, every record dated up to and including it is returned.
            var queryBase =
                from b in Db.GetTable<Beneficiamento>()
                where
                (dataInicial == null || b.Data >= dataInicial) &&
                (dataFinal == null || b.Data <= dataFinal)
                select b;
            return montaBeneficiamentosProxy(queryBase);
        }

        /// <summary>
        /// Returns null when no header has the given Id, and products are never loaded in that
        /// case.
        /// </summary>
        public BeneficiamentoBO ConsultaBeneficiamento(int idBeneficiamento)
        {
            // Busca o header do beneficiamento
            var queryBase = 
                from b in Db.GetTable<Beneficiamento>().Cast<Beneficiamento>()
                where b.Id == idBeneficiamento
                select b;

            // Busca os produtos deste beneficiamento
            var queryProdutos = from p in Db.GetTable<ProdutoDeBeneficiamento>()
                                where p.IdBeneficiamento == idBeneficiamento
                                orderby p.Id
                                select p;

            // Monta o resultado 
            var resultado = montaBeneficiamentos(queryBase).FirstOrDefault();
            // queryProdutos is deferred, so returning here means the product query is never sent
            // to the database.
            if (resultado == null)
                return null;
            // Products come back ordered by Id, which gives a stable order that callers can rely
            // on when they match lines by position.
            resultado.Produtos = montaProdutos(queryProdutos);            
            return resultado;
        }

        private List<BeneficiamentoBO.Produto> montaProdutos(IQueryable<ProdutoDeBeneficiamento> queryBase)
        {
            // The projection runs in the database when ToList executes, and it carries TimeStamp
            // so a later save can detect concurrent edits.
            return (
                from produto in queryBase
                select
                    new BeneficiamentoBO.Produto
                    {
                        Id = produto.Id,
                        IdItemDeEstoque = produto.IdItemDeEstoque,
                        IdLocalDeArmazenagem = produto.IdLocalDeArmazenagem,
                        NumeroDoLote = produto.NumeroDoLote,
                        Quantidade = produto.Quantidade,
                        QuantidadeEmUnidadesBasicas = produto.QuantidadeEmUnidadesBasicas,
                        Rendimento = produto.Rendimento,
                        TimeStamp = produto.TimeStamp

                    }
                ).ToList();
            
        }        
        #endregion "Selecao"

        #region "Insercao e Alteracao"

        /// <summary>
        /// Each helper calls SubmitChanges on its own, so header changes are already stored if the
        /// product step throws afterward.
        /// </summary>
        public void SalvaBeneficiamento(BeneficiamentoBO beneficiamento)
        {
            salvaBeneficiamento(beneficiamento);
            salvaProdutos(beneficiamento);
        }

        #endregion "Insercao e Alteracao"

        #region "Exclusao"

        /// <summary>
        /// Throws when the Id does not exist, so deleting a missing record is reported rather than
        /// ignored; only the header entity is queued for deletion here.
        /// </summary>
        public void ExcluiBeneficiamento(int idBeneficiamento)
        {
            var queryBase =
                from b in Db.GetTable<Beneficiamento>().Cast<Beneficiamento>()
                where b.Id == idBeneficiamento
                select b;
            var consulta = queryBase.FirstOrDefault();
            if(consulta == null)
                throw new Exception("Beneficiamento não encontrado!");
            Db.GetTable<Beneficiamento>().DeleteOnSubmit(consulta);
            Db.SubmitChanges();
        }

        #endregion "Exclusao"

        #endregion "Repositorio"

        #region "Montagem e desmontagem"
        private void salvaBeneficiamento(BeneficiamentoBO beneficiamento)
        {
            try
            {
                // An Id of 0 marks a new record; any other value must match an existing row, or
                // the update branch throws.
                if (beneficiamento.Id == 0)
                {
                    // INCLUSÃO
                    var beneficiamentoRaiz = new Beneficiamento();
                    // ADAPTA O BENEFICIAMENTO RECEBIDO PARA O NOVO OBJETO A SER INSERIDO
                    new BeneficiamentoAdapter().Adapta(beneficiamento, beneficiamentoRaiz);
                    // INSERE O OBJETO 
                    Db.GetTable<Beneficiamento>().InsertOnSubmit(beneficiamentoRaiz);
                    // GRAVA A INCLUSAO NO BANCO DE DADOS
                    Db.SubmitChanges();
                    // DEVOLVE O ID DO BENEFICIAMENTO
                    beneficiamento.Id = beneficiamentoRaiz.Id;
                    // DEVOLVE O TIMESTAMP DO BENEFICIAMENTO
                    beneficiamento.TimeStamp = beneficiamentoRaiz.TimeStamp;
                }
                else
                {
                    // ALTERACÃO
                    var queryBase =
                        from b in Db.GetTable<Beneficiamento>().Cast<Beneficiamento>()
                        where b.Id == beneficiamento.Id
                        select b;
                    // BUSCA O BENEFICIAMENTO ORIGINAL 
                    var beneficiamentoRaiz = queryBase.FirstOrDefault();
                    // SE NÃO ENCONTROU, GERA EXCEÇÃO
                    if (beneficiamentoRaiz == null)
                    {
                        throw new Exception(string.Format("Beneficiamento não encontrado!"));
                    }
                    // ADAPTA O BENEFICIAMENTO RECEBIDO PARA O NOVO OBJETO A SER ALTERADO
                    // FORÇA O BLOQUEIO PELO TIMESTAMP E EXECUTA O UPDATE
                    new BeneficiamentoAdapter().Adapta(beneficiamento, beneficiamentoRaiz);
                    // GRAVA A ALTERACAO NO BANCO DE DADOS
                    Db.SubmitChanges();
                    // DEVOLVE O TIMESTAMP DO BENEFICIAMENTO
                    beneficiamento.TimeStamp = beneficiamentoRaiz.TimeStamp;
                }
            }
            catch (Exception e)
            {
                // The constraint name is found anywhere in the upper-cased message, and any other
                // error is rethrown unchanged with its original stack.
                if (e.Message.ToUpper().Contains("BENEFICIAMENTO_FK01"))
                    throw new Exception("Matéria prima não encontrada no cadastro de itens de estoque!");
                if (e.Message.ToUpper().Contains("BENEFICIAMENTO_FK02"))
                    throw new Exception("Local de armazenagem não encontrado!");

                throw;
            }
        }

        /// <summary>
        /// Makes the stored product rows match the incoming list, handling updates, inserts and
        /// deletions in a single SubmitChanges.
        /// </summary>
        private void salvaProdutos(BeneficiamentoBO beneficiamento)
        {
            try
            {
                var queryBase = from p in Db.GetTable<ProdutoDeBeneficiamento>()
                                where p.IdBeneficiamento == beneficiamento.Id
                                select p;
                // Indexing the current rows by Id lets each incoming product claim its row, and
                // each claim removes the row from the dictionary.
                var produtosBanco = queryBase.ToDictionary(i => i.Id);

                var idsAgravar = new List<ProdutoDeBeneficiamento>();
                foreach (var produtoNovo in beneficiamento.Produtos)
                {
                    ProdutoDeBeneficiamento produtoBanco;
                    // An incoming Id that is 0, unknown, or already claimed by an earlier
                    // duplicate gets a new row queued for insert. For example, with stored rows 5,
                    // 6 and 7 and incoming products 6 and 0, row 6 is updated, a new row is
                    // inserted, and rows 5 and 7 are deleted.
                    if (produtosBanco.ContainsKey(produtoNovo.Id))
                    {
                        produtoBanco = produtosBanco[produtoNovo.Id];
                        produtosBanco.Remove(produtoNovo.Id);
                    }
                    else
                    {
                        produtoBanco = new ProdutoDeBeneficiamento();
                        Db.GetTable<ProdutoDeBeneficiamento>().InsertOnSubmit(produtoBanco);
                    }

                    // The header Id is passed because, for a new header, it was only just assigned
                    // by salvaBeneficiamento.
                    new BeneficiamentoAdapter().Adapta(beneficiamento.Id, produtoNovo, produtoBanco);
                    // Entities are kept in the same order as beneficiamento.Produtos, so index i
                    // still points to the matching product after the submit.
                    idsAgravar.Add(produtoBanco);
                }

                // Rows still left in the dictionary were not claimed by any incoming product, so
                // they are the lines that were removed.
                if (produtosBanco.Any())
                {
                    Db.GetTable<ProdutoDeBeneficiamento>().DeleteAllOnSubmit(produtosBanco.Values);
                }
                Db.SubmitChanges();

                // Copies the Ids and TimeStamps set by the database back onto the caller's
                // objects, so a later save updates these rows instead of inserting them again.
                for (int i = 0; i < beneficiamento.Produtos.Count; i++)
                {
                    beneficiamento.Produtos[i].Id = idsAgravar[i].Id;
                    beneficiamento.Produtos[i].TimeStamp = idsAgravar[i].TimeStamp;
                }
            }
            catch (Exception e)
            {
                // Uses the same message matching as the header save, mapping each product foreign
                // key to its own readable message.
                if (e.Message.ToUpper().Contains("PRODUTODEBENEFICIAMENTO_FK01"))
                    throw new Exception("Beneficiamento inexistente!");
                if (e.Message.ToUpper().Contains("PRODUTODEBENEFICIAMENTO_FK02"))
                    throw new Exception("Item de estoque inexistente!");
                if (e.Message.ToUpper().Contains("PRODUTODEBENEFICIAMENTO_FK03"))
                    throw new Exception("Local de armazenagem inexistente!");

                throw;
            }
        }
        #endregion "Montagem e desmontagem"
    }
}

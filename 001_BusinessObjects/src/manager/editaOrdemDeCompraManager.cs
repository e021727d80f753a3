/*
 * Loads a purchase order, its items and its installments into an edit-form DTO, and writes an
 * edited form back to the database. Consulta fills the DTO in a fixed order: header, items,
 * installments, then a synthetic TOTAL item row. Both lists end with a row flagged IsTotal, which
 * Salva and salvaParcelas skip. Salva copies the header onto the stored order, merges item rows by
 * id and records a version for each item whose tracked values changed, then saves installments,
 * optionally approves the order and saves the versions last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using BusinessObjects.repository;
using Domain.entity;
using Domain.bo;
using Domain.type;
using BusinessObjects.dao;
using BusinessObjects.dataContext;

namespace BusinessObjects.manager
{
    public class EditaOrdemDeCompraManager
    {
        /// <summary>
        /// Builds the form for order idOrdem, where 0 yields a blank new order. The calls must stay
        /// in this order: inicializaOrdem creates dto.OrdemDeCompra, which the other three write
        /// into, and inicializaParcelas reads the IdOrdem it set. calculaTotal must run after the
        /// items are loaded, because it sums them and appends the TOTAL row at the end of the list.
        /// </summary>
        public EditaOrdemDeCompraDTO Consulta(int idOrdem, int idUsuario)
        {
            EditaOrdemDeCompraDTO dto = new EditaOrdemDeCompraDTO();

            inicializaOrdem(dto, idOrdem);
            inicializaItensDeOrdemDeCompra(dto, idOrdem);
            inicializaParcelas(dto);
            calculaTotal(dto);           

            return dto;
        }

        /// <summary>
        /// Persists an edited form. ordemDto.Itens may still hold the TOTAL row from calculaTotal;
        /// it is filtered out by IsTotal. Every non-total item needs a PrecoUnitario and every
        /// non-total installment a DataVencimento, because both are read with .Value and throw when
        /// null. The same DTO instance is returned, with IdOrdem set to the saved order's id.
        /// </summary>
        public EditaOrdemDeCompraDTO.OrdemDeCompraDTO Salva(EditaOrdemDeCompraDTO.OrdemDeCompraDTO ordemDto, Usuario usuario)
        {
            AppDataContext db = WorkingUnit.GetDb();

            OrdemDeCompra ordem = GenericDAO<OrdemDeCompra>.Get(db, ordemDto.IdOrdem);

            ordem.DataDeElaboracao = ordemDto.Data;
            ordem.IdFornecedor = ordemDto.IdFornecedor;
            ordem.EnderecoDeEntrega = ordemDto.Logradouro;
            ordem.NumeroDeEntrega = ordemDto.Numero;
            ordem.ComplementoDeEntrega = ordemDto.Complemento;
            ordem.BairroDeEntrega = ordemDto.Bairro;
            ordem.CidadeDeEntrega = ordemDto.Cidade;
            ordem.EstadoDeEntrega = ordemDto.Estado;
            ordem.CepDeEntrega = ordemDto.Cep;
            ordem.RoteiroDeEntrega = ordemDto.Roteiro;
            ordem.EnderecoDeFaturamento = ordemDto.LogradouroFaturamento;
            ordem.NumeroDeFaturamento = ordemDto.NumeroFaturamento;
            ordem.ComplementoDeFaturamento = ordemDto.ComplementoFaturamento;
            ordem.BairroDeFaturamento = ordemDto.BairroFaturamento;
            ordem.CidadeDeFaturamento = ordemDto.CidadeFaturamento;
            ordem.EstadoDeFaturamento = ordemDto.EstadoFaturamento;
            ordem.CepDeFaturamento = ordemDto.CepFaturamento;
            ordem.EnderecoDeCobranca = ordemDto.LogradouroCobranca;
            ordem.NumeroDeCobranca = ordemDto.NumeroCobranca;
            ordem.ComplementoDeCobranca = ordemDto.ComplementoCobranca;
            ordem.BairroDeCobranca = ordemDto.BairroCobranca;
            ordem.CidadeDeCobranca = ordemDto.CidadeCobranca;
            ordem.EstadoDeCobranca = ordemDto.EstadoCobranca;
            // The collection CEP is stored without hyphens, so "12345-678" becomes "12345678", and
            // null or empty becomes an empty string. The delivery and billing CEPs are copied
            // unchanged.
            ordem.CepDeCobranca = string.IsNullOrEmpty(ordemDto.CepCobranca) ? String.Empty : ordemDto.CepCobranca.Replace("-","");
            ordem.InscricaoEstadual = ordemDto.InscricaoEstadual;
            // A new order (Id 0) starts awaiting approval. An existing order keeps its current
            // situation unless Aprovar overrides it below.
            ordem.Situacao = ordem.Id == 0 ? (int)Domain.enumeration.SituacaoDeOrdemDeCompra.AGUARDANDO_APROVACAO : ordem.Situacao;
            // Counts only real, surviving rows. Three item rows, one of them marked Deleted, plus
            // the TOTAL row give a count of 2.
            ordem.QuantidadeDeItens = ordemDto.Itens.Count(c => !c.IsTotal && c.State != State.Deleted);
            ordem.IdEmpresa = ordemDto.IdEmpresa;
            ordem.PrazoDeEntrega = ordemDto.PrazoDeEntrega;
            ordem.NumeroDoPedido = ordemDto.NumeroDoPedido;
            ordem.CondicaoDePagamento = ordemDto.CondicaoDePagamento;
            ordem.Observacoes = ordemDto.Observacoes;
            ordem.DadosBancarios = ordemDto.DadosBancarios;
            ordem.FormaDePagamento = ordemDto.FormaDePagamento;
            ordem.Titulo = ordemDto.Titulo;
            ordem.IdCultura = ordemDto.IdCultura;
            ordem.NomeDaCultura = ordemDto.NomeDaCultura;
            ordem.IdUnidadeDeNegocio = ordemDto.IdUnidadeDeNegocio;
            ordem.NomeDaUnidadeDeNegocio = ordemDto.NomeDaUnidadeDeNegocio;
            ordem.Desconto = ordemDto.Desconto;
            ordem.Total = ordemDto.Total;
            ordem.IdClassificacaoExtraContabil = ordemDto.IdClassificacaoExtraContabil;
            ordem.IdMoeda = ordemDto.IdMoeda;
            ordem.ValorLiquidoEmMoedaCorrente = ordemDto.ValorLiquidoEmMoedaCorrente;
            ordem.ValorDaVariacaoCambial = ordemDto.ValorDaVariacaoCambial;
            ordem.ValorAtualEmMoedaCorrente = ordemDto.ValorAtualEmMoedaCorrente;
            ordem.IdCliente = ordemDto.IdCliente;

            // The approved status is written with the header. OrdemDeCompraManager.Aprova is
            // called only at the end, once items and installments are stored.
            if(ordemDto.Aprovar)
            {
                ordem.Situacao = (int)Domain.enumeration.SituacaoDeOrdemDeCompra.APROVADA;
            }

            // A failed header save stops the method before any item, installment or version is
            // written.
            if (GenericDAO<OrdemDeCompra>.Save(db, ordem).HasErrors)
            {
                throw new Exception("Erro ao salvar ordem de compra.");
            }

            
            // Stored items are listed by ordemDto.IdOrdem. New entities created below are appended
            // to this same list, so one ItemDeOrdemDeCompraDAO.Salva call receives new, changed
            // and Deleted-marked items together. versoes collects every version to save, and
            // itensDasVersoes keeps the subset whose item id must be refreshed after that save.
            List<ItemDeOrdemDeCompra> itensSalvos = new ItemDeOrdemDeCompraDAO().Lista(ordemDto.IdOrdem).ToList();
            List<VersaoDeItemDeOrdemDeCompra> versoes = new List<VersaoDeItemDeOrdemDeCompra>();
            List<Tuple<VersaoDeItemDeOrdemDeCompra, ItemDeOrdemDeCompra>> itensDasVersoes = new List<Tuple<VersaoDeItemDeOrdemDeCompra, ItemDeOrdemDeCompra>>();

            foreach (EditaOrdemDeCompraDTO.ItemDeOrdemDeCompraDTO itemDto in ordemDto.Itens.Where(c => !c.IsTotal))
            {
                // A row added and deleted in the same edit was never stored, so it is dropped
                // without a version.
                if (itemDto.Id == 0 && itemDto.State == Domain.type.State.Deleted) continue;

                // The Id > 0 test keeps a new row (Id 0) from matching a new entity appended
                // earlier in this loop, which also has Id 0. Without it, a second new row would
                // overwrite the first one.
                ItemDeOrdemDeCompra item = itensSalvos.Where(i => i.Id > 0 && i.Id == itemDto.Id).FirstOrDefault();

                if(item == null) 
                {
                    item = new ItemDeOrdemDeCompra();
                    itensSalvos.Add(item);
                }

                // A deleted row keeps its stored values and only its State changes. An "Excluído"
                // version is recorded for it without the change check used for other rows.
                if (itemDto.State == State.Deleted)
                {
                    item.State = State.Deleted;
                    versoes.Add(geraVersao(ordem, item, "Excluído", usuario));
                    continue;
                }
                
                item.IdOrdem = ordem.Id;
                item.Quantidade = itemDto.Quantidade;
                item.IdItemDeEstoque = itemDto.IdItemDeEstoque;
                item.NomeDoItem = itemDto.NomeDoItem;
                item.Especificacao = itemDto.Especificacao;
                item.Aplicacao = itemDto.Aplicacao;
                item.IdUnidadeDeMedida = itemDto.IdUnidadeDeMedida;
                item.AbreviaturaDaUnidade = itemDto.AbreviaturaDaUnidade;
                item.Referencia = itemDto.Referencia;
                item.Observacoes = itemDto.Observacoes;
                // Throws InvalidOperationException if the row has no unit price.
                item.PrecoUnitario = itemDto.PrecoUnitario.Value;
                item.ValorBruto = itemDto.ValorBruto;
                item.Desconto = itemDto.Desconto;
                item.ValorDaCompra = itemDto.ValorDaCompra;
                item.ValorRateioDesconto = itemDto.ValorRateioDesconto;
                item.ValorUnitarioMedio = itemDto.ValorUnitarioMedio;
                item.Prioridade = itemDto.Prioridade;
                item.IdItemDeImobilizado = itemDto.IdItemDeImobilizado;
                item.ReferenciaAlternativa = itemDto.ReferenciaAlternativa;
                item.Destino = itemDto.Destino;
                item.State = itemDto.State;
                item.ValorNaoReembolsavel = itemDto.ValorNaoReembolsavel;
                item.ItensDeRequisicoes = itemDto.ItensDeRequisicoes;
                        
                // The label depends on whether the entity is already stored. A new entity still
                // has Id 0 here, so its version also carries IdItemOrdem 0 until the fix-up after
                // the save.
                string operacao = item.Id == 0 ? "Incluído" : "Alterado";
                VersaoDeItemDeOrdemDeCompra versaoAtual = geraVersao(ordem, item, operacao, usuario);
                // The previous version is looked up by order id and item id; for a new item the
                // lookup uses item id 0. A version is kept only when alterouVersao reports a
                // change, so saving an unchanged form adds no history rows.
                VersaoDeItemDeOrdemDeCompra versaoAnterior = VersaoDeItemDeOrdemDeCompraDAO.Consulta(versaoAtual.IdOrdem, versaoAtual.IdItemOrdem);
                if (alterouVersao(versaoAtual, versaoAnterior))
                {
                    versoes.Add(versaoAtual);
                    itensDasVersoes.Add(Tuple.Create(versaoAtual, item));
                }
            }

            // All items are saved before the version ids are refreshed and before requisition
            // items are linked, because both later steps read item.Id.
            new ItemDeOrdemDeCompraDAO().Salva(itensSalvos);

            // Copies each item's id, as it stands after the save, into its version, so versions of
            // newly inserted items refer to their stored row. Versions of deleted items are not in
            // this list and keep the id they were built with.
            foreach (Tuple<VersaoDeItemDeOrdemDeCompra, ItemDeOrdemDeCompra> par in itensDasVersoes)
            {
                par.Item1.IdItemOrdem = par.Item2.Id;
            }
            
            // Each requisition item of a surviving order item gets that item's id. It is attached
            // to the context as modified (Attach with true), so the following SubmitChanges writes
            // the new link.
            foreach(ItemDeOrdemDeCompra item in itensSalvos) 
            {
                if(item.State != State.Deleted) 
                {
                    foreach(ItemDeRequisicaoDeCompra itemDeRequisicao in item.ItensDeRequisicoes) 
                    {
                        itemDeRequisicao.IdItemDeOrdem = item.Id;
                        db.GetTable<ItemDeRequisicaoDeCompra>().Attach(itemDeRequisicao, true);                           
                    }
                }
            }

            db.SubmitChanges();

            // Installments are saved only after the order is stored, because new installments take
            // ordem.Id as their IdOrdemDeCompra.
            salvaParcelas(ordemDto, ordem);

            if(ordemDto.Aprovar)
            {
                OrdemDeCompraManager ordemManager = new OrdemDeCompraManager();
                ordemManager.Aprova(ordem.Id);
            }

            // Versions are saved last, after their item ids were refreshed above.
            DAO<VersaoDeItemDeOrdemDeCompra>.Save(versoes);

            // For a new order, ordemDto.IdOrdem was 0 on entry; this hands the stored id back to
            // the caller.
            ordemDto.IdOrdem = ordem.Id;
            return ordemDto;
        }

        /// <summary>
        /// Prefills the delivery, billing and collection addresses and InscricaoEstadual of a new
        /// order from the last order of the selected company. It needs
        /// formulario.OrdemDeCompra.IdEmpresa to be set beforehand. When the company has no order,
        /// the fields stay as they were. RoteiroDeEntrega is not among the copied fields.
        /// </summary>
        private void carregaUltimoEndereco(EditaOrdemDeCompraDTO formulario) 
        {
            OrdemDeCompra ultimaOrdem = new OrdemDeCompraDAO().ConsultaUltimaOrdem(formulario.OrdemDeCompra.IdEmpresa);

            if(ultimaOrdem == null) 
            {
                return;
            }

            formulario.OrdemDeCompra.Logradouro = ultimaOrdem.EnderecoDeEntrega;
            formulario.OrdemDeCompra.Complemento = ultimaOrdem.ComplementoDeEntrega;
            formulario.OrdemDeCompra.Numero = ultimaOrdem.NumeroDeEntrega;
            formulario.OrdemDeCompra.Bairro = ultimaOrdem.BairroDeEntrega;
            formulario.OrdemDeCompra.Cidade = ultimaOrdem.CidadeDeEntrega;
            formulario.OrdemDeCompra.Estado = ultimaOrdem.EstadoDeEntrega;
            formulario.OrdemDeCompra.Cep = ultimaOrdem.CepDeEntrega;
            formulario.OrdemDeCompra.LogradouroFaturamento = ultimaOrdem.EnderecoDeFaturamento;
            formulario.OrdemDeCompra.NumeroFaturamento = ultimaOrdem.NumeroDeFaturamento;
            formulario.OrdemDeCompra.ComplementoFaturamento = ultimaOrdem.ComplementoDeFaturamento;
            formulario.OrdemDeCompra.BairroFaturamento = ultimaOrdem.BairroDeFaturamento;
            formulario.OrdemDeCompra.CidadeFaturamento = ultimaOrdem.CidadeDeFaturamento;
            formulario.OrdemDeCompra.EstadoFaturamento = ultimaOrdem.EstadoDeFaturamento;
            formulario.OrdemDeCompra.CepFaturamento = ultimaOrdem.CepDeFaturamento;
            formulario.OrdemDeCompra.InscricaoEstadual = ultimaOrdem.InscricaoEstadual;
            formulario.OrdemDeCompra.LogradouroCobranca = ultimaOrdem.EnderecoDeCobranca;
            formulario.OrdemDeCompra.NumeroCobranca = ultimaOrdem.NumeroDeCobranca;
            formulario.OrdemDeCompra.ComplementoCobranca = ultimaOrdem.ComplementoDeCobranca;
            formulario.OrdemDeCompra.BairroCobranca = ultimaOrdem.BairroDeCobranca;
            formulario.OrdemDeCompra.CidadeCobranca = ultimaOrdem.CidadeDeCobranca;
            formulario.OrdemDeCompra.EstadoCobranca = ultimaOrdem.EstadoDeCobranca;
            formulario.OrdemDeCompra.CepCobranca = ultimaOrdem.CepDeCobranca;
        }

        /// <summary>
        /// Synchronises the stored installments with the form in one SubmitChanges. Stored
        /// installments whose id is absent from the form are deleted, known ids are updated and the
        /// rest are inserted. For example, with stored ids 5 and 6 and non-total form rows 5 and 0,
        /// installment 6 is deleted, 5 receives the form's date and value, and a new installment is
        /// inserted for the row with id 0.
        /// </summary>
        private void salvaParcelas(EditaOrdemDeCompraDTO.OrdemDeCompraDTO formulario, OrdemDeCompra ordem) 
        {
            AppDataContext db = WorkingUnit.GetDb();

            Dictionary<int, ParcelaDeOrdemDeCompra> salvas = new ParcelaDeOrdemDeCompraDAO().ListaParcelas(ordem.Id).ToDictionary(p => p.Id);
            List<int> idsParcelasMantidas = formulario.Parcelas.Where(p => p.IdParcela > 0).Select(p => p.IdParcela).ToList();
            List<ParcelaDeOrdemDeCompra> parcelasARemover = salvas.Values.Where(p => !idsParcelasMantidas.Contains(p.Id)).ToList();
            
            db.GetTable<ParcelaDeOrdemDeCompra>().DeleteAllOnSubmit(parcelasARemover);

            foreach (EditaOrdemDeCompraDTO.ParcelaDTO parcelaDto in formulario.Parcelas)
            {
                if (parcelaDto.IsTotal) continue;

                ParcelaDeOrdemDeCompra parcela;

                // A positive id that is not among the stored installments falls through to the
                // insert branch and keeps that id.
                if (parcelaDto.IdParcela > 0 && salvas.ContainsKey(parcelaDto.IdParcela))
                {
                    parcela = salvas[parcelaDto.IdParcela];
                }
                else 
                {
                    parcela = new ParcelaDeOrdemDeCompra();
                    parcela.Id = parcelaDto.IdParcela;
                    parcela.IdOrdemDeCompra = ordem.Id;
                    // A reused installment keeps its stored NumeroParcela; only the due date and
                    // value below are copied onto it.
                    parcela.NumeroParcela = parcelaDto.NumeroParcela;

                    db.GetTable<ParcelaDeOrdemDeCompra>().InsertOnSubmit(parcela);
                }

                // The time part is dropped, so only the date is stored. A null DataVencimento
                // throws here.
                parcela.DataVencimento = parcelaDto.DataVencimento.Value.Date;
                parcela.Valor = parcelaDto.Valor;
            }

            db.SubmitChanges();
        }

        /// <summary>
        /// Fills the header DTO. ordem.Id is read without a null check, so GenericDAO.Get must
        /// return an entity for idOrdem, including 0. The repeated ordem.Id == 0 tests then choose
        /// the defaults for a new order.
        /// </summary>
        private void inicializaOrdem(EditaOrdemDeCompraDTO formulario, int idOrdem) 
        {
            OrdemDeCompra ordem = GenericDAO<OrdemDeCompra>.Get(idOrdem);
            formulario.OrdemDeCompra = new EditaOrdemDeCompraDTO.OrdemDeCompraDTO();
            formulario.OrdemDeCompra.IdOrdem = ordem.Id;
            formulario.OrdemDeCompra.Data = ordem.Id == 0 ? DateTime.Today : ordem.DataDeElaboracao;
            formulario.OrdemDeCompra.IdFornecedor = ordem.IdFornecedor;
            ClienteFornecedorBO fornecedorModel = new ClienteFornecedorRepository().ConsultaClienteFornecedor(ordem.IdFornecedor);
            formulario.OrdemDeCompra.Fornecedor = (fornecedorModel == null ? null : new EditaOrdemDeCompraDTO.FornecedorDTO { IdFornecedor = fornecedorModel.Id, Nome = fornecedorModel.Nome});

            // A new order takes the first active company. With no active company, loading the form
            // fails with an exception.
            if(idOrdem > 0) 
            {
                formulario.OrdemDeCompra.IdEmpresa = ordem.IdEmpresa;
            }
            else
            {
                List<EmpresaBO> empresas = new EmpresaRepository().ListaEmpresasAtivas();
                if(!empresas.Any()) 
                {
                    throw new Exception("Nenhuma empresa autorizada!");
                }
                formulario.OrdemDeCompra.IdEmpresa = empresas.First().Id;
            }

            formulario.OrdemDeCompra.NomeDaEmpresa = ordem.Id == 0 ? string.Empty : new EmpresaRepository().ConsultaEmpresa(ordem.IdEmpresa).RazaoSocial;
            formulario.OrdemDeCompra.IdCultura = ordem.Id == 0 ? (int?)null : ordem.IdCultura;
            formulario.OrdemDeCompra.NomeDaCultura = ordem.IdCultura == null ? string.Empty : CulturaDAO.Get(WorkingUnit.GetDb(), ordem.IdCultura.Value).Nome;
            formulario.OrdemDeCompra.IdUnidadeDeNegocio = ordem.Id == 0 ? (int?)null : ordem.IdUnidadeDeNegocio;
            formulario.OrdemDeCompra.NomeDaUnidadeDeNegocio = ordem.IdUnidadeDeNegocio == null ? string.Empty : new UnidadeDeNegocioRepository().ConsultaUnidade(ordem.IdUnidadeDeNegocio.Value).Nome;
            formulario.OrdemDeCompra.IdClassificacaoExtraContabil = ordem.Id == 0 ? (int?)null : ordem.IdClassificacaoExtraContabil;
            // Currency id 1 is the default for a new order. moeda is read without a null check, so
            // the chosen id must exist.
            formulario.OrdemDeCompra.IdMoeda = ordem.Id == 0 ? 1 : ordem.IdMoeda;
            Moeda moeda = new MoedaRepository().ConsultaMoeda(formulario.OrdemDeCompra.IdMoeda);
            formulario.OrdemDeCompra.NomeDaMoeda = moeda.Nome;
            formulario.OrdemDeCompra.SimboloDaMoeda = moeda.Simbolo;
            formulario.OrdemDeCompra.ValorLiquidoEmMoedaCorrente = ordem.ValorLiquidoEmMoedaCorrente;
            formulario.OrdemDeCompra.ValorDaVariacaoCambial = ordem.ValorDaVariacaoCambial;
            formulario.OrdemDeCompra.ValorAtualEmMoedaCorrente = ordem.ValorAtualEmMoedaCorrente;
            
            // New orders get the company's last address through carregaUltimoEndereco, which
            // depends on the IdEmpresa set above.
            if(ordem.Id == 0) 
            {
                carregaUltimoEndereco(formulario);
            } 
            else 
            {
                formulario.OrdemDeCompra.Logradouro = ordem.EnderecoDeEntrega;
                formulario.OrdemDeCompra.Numero = ordem.NumeroDeEntrega;
                formulario.OrdemDeCompra.Complemento = ordem.ComplementoDeEntrega;
                formulario.OrdemDeCompra.Bairro = ordem.BairroDeEntrega;
                formulario.OrdemDeCompra.Cidade = ordem.CidadeDeEntrega;
                formulario.OrdemDeCompra.Estado = ordem.EstadoDeEntrega;
                formulario.OrdemDeCompra.Cep = ordem.CepDeEntrega;
                formulario.OrdemDeCompra.Roteiro = ordem.RoteiroDeEntrega;
                formulario.OrdemDeCompra.LogradouroFaturamento = ordem.EnderecoDeFaturamento;
                formulario.OrdemDeCompra.InscricaoEstadual = ordem.InscricaoEstadual;
                formulario.OrdemDeCompra.NumeroFaturamento = ordem.NumeroDeFaturamento;
                formulario.OrdemDeCompra.ComplementoFaturamento = ordem.ComplementoDeFaturamento;
                formulario.OrdemDeCompra.BairroFaturamento = ordem.BairroDeFaturamento;
                formulario.OrdemDeCompra.CidadeFaturamento = ordem.CidadeDeFaturamento;
                formulario.OrdemDeCompra.EstadoFaturamento = ordem.EstadoDeFaturamento;
                formulario.OrdemDeCompra.CepFaturamento = ordem.CepDeFaturamento;
                formulario.OrdemDeCompra.LogradouroCobranca = ordem.EnderecoDeCobranca;
                formulario.OrdemDeCompra.NumeroCobranca = ordem.NumeroDeCobranca;
                formulario.OrdemDeCompra.ComplementoCobranca = ordem.ComplementoDeCobranca;
                formulario.OrdemDeCompra.BairroCobranca = ordem.BairroDeCobranca;
                formulario.OrdemDeCompra.CidadeCobranca = ordem.CidadeDeCobranca;
                formulario.OrdemDeCompra.EstadoCobranca = ordem.EstadoDeCobranca;
                formulario.OrdemDeCompra.CepCobranca = ordem.CepDeCobranca;
            }
            
            formulario.OrdemDeCompra.CondicaoDePagamento = ordem.CondicaoDePagamento;
            formulario.OrdemDeCompra.PrazoDeEntrega = ordem.PrazoDeEntrega;
            formulario.OrdemDeCompra.NumeroDoPedido = ordem.NumeroDoPedido;
            formulario.OrdemDeCompra.Observacoes = ordem.Observacoes;
            formulario.OrdemDeCompra.DadosBancarios = ordem.DadosBancarios;
            // A new order shows "Não especificado" as its payment form.
            formulario.OrdemDeCompra.FormaDePagamento = ordem.Id == 0 ? "Não especificado" : ordem.FormaDePagamento;
            formulario.OrdemDeCompra.Titulo = ordem.Titulo;
            formulario.OrdemDeCompra.Desconto = ordem.Desconto;
            formulario.OrdemDeCompra.Total = ordem.Total;
            formulario.OrdemDeCompra.IdCliente = ordem.IdCliente;
            // The foreign-currency document is looked up only when the currency id differs from 1;
            // otherwise the field is null.
            formulario.OrdemDeCompra.DocumentoEmMoedaEstrangeira = formulario.OrdemDeCompra.IdMoeda == 1 ? null : new DocumentoEmMoedaEstrangeiraRepository().ConsultaDocumento("Ordem de Compra",formulario.OrdemDeCompra.IdOrdem);
        }

        /// <summary>
        /// The item list is created even for a new order, so calculaTotal can sum over it; sums
        /// over an empty list are 0.
        /// </summary>
        private void inicializaItensDeOrdemDeCompra(EditaOrdemDeCompraDTO dto, int idOrdem)
        {
            dto.OrdemDeCompra.Itens = new List<EditaOrdemDeCompraDTO.ItemDeOrdemDeCompraDTO>(); 

            if (idOrdem == 0) { return; }

            List<ItemDeOrdemDeCompra> itensOrdem = new ItemDeOrdemDeCompraDAO().Lista(idOrdem).ToList();
            // Requisition items of the whole order are loaded in one query and grouped by
            // IdItemDeOrdem. Each item below takes its own group, and an item with no group gets
            // an empty list.
            var itensDeRequisicoes = new ItemDeRequisicaoDeCompraDAO().ListaItensRelacionadosAOrdem(idOrdem).ToLookup(item => item.IdItemDeOrdem);
            
            foreach (ItemDeOrdemDeCompra itemDeOrdem in itensOrdem)
            {
                EditaOrdemDeCompraDTO.ItemDeOrdemDeCompraDTO item = new EditaOrdemDeCompraDTO.ItemDeOrdemDeCompraDTO();

                item.Id = itemDeOrdem.Id;
                item.IdItemDeEstoque = itemDeOrdem.IdItemDeEstoque;
                item.NomeDoItem = itemDeOrdem.NomeDoItem;
                item.Especificacao = itemDeOrdem.Especificacao;
                item.Observacoes = itemDeOrdem.Observacoes;
                item.PrecoUnitario = itemDeOrdem.PrecoUnitario;
                item.Quantidade = itemDeOrdem.Quantidade;
                item.Referencia = itemDeOrdem.Referencia;
                item.IdUnidadeDeMedida = itemDeOrdem.IdUnidadeDeMedida;
                item.AbreviaturaDaUnidade = itemDeOrdem.AbreviaturaDaUnidade;
                item.ValorBruto = itemDeOrdem.ValorBruto;
                item.Desconto = itemDeOrdem.Desconto;
                item.ValorDaCompra = itemDeOrdem.ValorDaCompra;
                item.ValorRateioDesconto = itemDeOrdem.ValorRateioDesconto;
                item.ValorUnitarioMedio = itemDeOrdem.ValorUnitarioMedio;
                item.Prioridade = itemDeOrdem.Prioridade;
                item.Aplicacao = itemDeOrdem.Aplicacao;
                item.IdItemDeImobilizado = itemDeOrdem.IdItemDeImobilizado;
                item.CodigoDeFrota = itemDeOrdem.CodigoDeFrota;
                item.DescricaoDeItemDeImobilizado = itemDeOrdem.DescricaoDeItemDeImobilizado;
                item.ReferenciaAlternativa = itemDeOrdem.ReferenciaAlternativa;
                item.Destino = itemDeOrdem.Destino;
                item.ValorNaoReembolsavel = itemDeOrdem.ValorNaoReembolsavel;
                dto.OrdemDeCompra.Itens.Add(item);

                item.ItensDeRequisicoes = itensDeRequisicoes.Contains(itemDeOrdem.Id) ? itensDeRequisicoes[itemDeOrdem.Id].ToList() : new List<ItemDeRequisicaoDeCompra>();
                // Composicoes always start as an empty list; nothing here loads them.
                item.Composicoes = new List<EditaOrdemDeCompraDTO.ComposicaoDeOrdemDeCompraDTO>();
            }
        }

        /// <summary>
        /// An existing order lists its stored installments. A new order gets one placeholder
        /// installment, number 1, due today with value 0. A total row is appended last in both
        /// cases.
        /// </summary>
        private void inicializaParcelas(EditaOrdemDeCompraDTO formulario)
        {
            formulario.OrdemDeCompra.Parcelas = new List<EditaOrdemDeCompraDTO.ParcelaDTO>();

            if (formulario.OrdemDeCompra.IdOrdem > 0)
            {
               List<ParcelaDeOrdemDeCompra> parcelas = new ParcelaDeOrdemDeCompraDAO().ListaParcelas(formulario.OrdemDeCompra.IdOrdem);

                foreach (ParcelaDeOrdemDeCompra parcela in parcelas)
                {
                    EditaOrdemDeCompraDTO.ParcelaDTO parcelaDTO = new EditaOrdemDeCompraDTO.ParcelaDTO();

                    parcelaDTO.IdParcela = parcela.Id;
                    parcelaDTO.IdOrdemDeCompra = parcela.IdOrdemDeCompra;
                    parcelaDTO.NumeroParcela = parcela.NumeroParcela;
                    parcelaDTO.DataVencimento = parcela.DataVencimento;
                    parcelaDTO.Valor = parcela.Valor;
                    parcelaDTO.IsTotal = false;

                    formulario.OrdemDeCompra.Parcelas.Add(parcelaDTO);
                }
            }
            else 
            {
                formulario.OrdemDeCompra.Parcelas.Add(new EditaOrdemDeCompraDTO.ParcelaDTO {
                    IdParcela = 0,
                    IdOrdemDeCompra = 0,
                    NumeroParcela = 1,
                    DataVencimento = DateTime.Today,
                    Valor = 0.0M,
                    IsTotal = false
                });
            }

            EditaOrdemDeCompraDTO.ParcelaDTO requisicaoTotalizador = new EditaOrdemDeCompraDTO.ParcelaDTO();
            requisicaoTotalizador.IsTotal = true;
            requisicaoTotalizador.IdOrdemDeCompra = 0;
            // The sum is taken before the total row is added, so it counts only real installments:
            // 100 and 250 give 350.
            requisicaoTotalizador.Valor = formulario.OrdemDeCompra.Parcelas.Sum(c => c.Valor);

            formulario.OrdemDeCompra.Parcelas.Add(requisicaoTotalizador);
        }

        /// <summary>
        /// Appends a TOTAL row that sums quantity, gross value, discount, purchase value and
        /// discount apportionment over all items. The sums run before the row is added, so it does
        /// not count itself. PrecoUnitario stays null because unit prices are not summed. Salva
        /// skips this row by IsTotal.
        /// </summary>
        private void calculaTotal(EditaOrdemDeCompraDTO formulario) 
        {
            EditaOrdemDeCompraDTO.ItemDeOrdemDeCompraDTO item = new EditaOrdemDeCompraDTO.ItemDeOrdemDeCompraDTO();
            item.IsTotal = true;
            item.NomeDoItem = "TOTAL";
            item.Quantidade = formulario.OrdemDeCompra.Itens.Sum(c => c.Quantidade);
            item.PrecoUnitario = null;
            item.ValorBruto = formulario.OrdemDeCompra.Itens.Sum(c => c.ValorBruto);
            item.Desconto = formulario.OrdemDeCompra.Itens.Sum(c => c.Desconto);
            item.ValorDaCompra = formulario.OrdemDeCompra.Itens.Sum(c => c.ValorDaCompra);
            item.ValorRateioDesconto = formulario.OrdemDeCompra.Itens.Sum(c => c.ValorRateioDesconto);
            formulario.OrdemDeCompra.Itens.Add(item);
        }

        /// <summary>
        /// Builds an unsaved snapshot of an item's current values, together with the user, the
        /// operation label and the order's situation description. The ids are copied as they are
        /// now, so a new item's version gets its real id only in Salva's fix-up loop.
        /// </summary>
        private VersaoDeItemDeOrdemDeCompra geraVersao(OrdemDeCompra ordem, ItemDeOrdemDeCompra item, string operacao, Usuario usuario)
        {
            VersaoDeItemDeOrdemDeCompra versao = new VersaoDeItemDeOrdemDeCompra();

            versao.IdOrdem = item.IdOrdem;
            versao.IdItemOrdem = item.Id;
            versao.IdUnidadeDeMedida = item.IdUnidadeDeMedida;
            versao.NomeDaUnidadeDeMedida = item.AbreviaturaDaUnidade;
            versao.NomeDoItem = item.NomeDoItem;
            versao.PrecoUnitario = item.PrecoUnitario;
            versao.Quantidade = item.Quantidade;
            versao.Desconto = item.Desconto;
            versao.ValorBruto = item.ValorBruto;
            versao.ValorDaCompra = item.ValorDaCompra;
            versao.IdUsuario = usuario.Id;
            versao.NomeDoUsuario = usuario.Nome;
            versao.Operacao = operacao;
            versao.situacaoDaOrdem = ordem.DescricaoDaSituacao;
            DateTime agora = DateTime.Now;
            // Seconds and smaller units are dropped, so 14:37:52.4 becomes 14:37:00.
            versao.DataEHora = new DateTime(agora.Year, agora.Month, agora.Day,agora.Hour,agora.Minute,0);
            return versao;
        }

        /// <summary>
        /// Reports a change when there is no previous version or when any of six fields differs:
        /// name, quantity, unit price, discount, gross value or purchase value. The unit of measure
        /// and other item fields are not compared, so changing only those records no version.
        /// </summary>
        private bool alterouVersao(VersaoDeItemDeOrdemDeCompra versao, VersaoDeItemDeOrdemDeCompra versaoAnterior)
        {
            if(versaoAnterior == null)
            {
                return true;
            }
            if(versao.NomeDoItem != versaoAnterior.NomeDoItem)
            {
                return true;
            }
            if(versao.Quantidade != versaoAnterior.Quantidade)
            {
                return true;
            }
            if(versao.PrecoUnitario != versaoAnterior.PrecoUnitario)
            {
                return true;
            }
            if(versao.Desconto != versaoAnterior.Desconto)
            {
                return true;
            }
            if(versao.ValorBruto != versaoAnterior.ValorBruto)
            {
                return true;
            }
            if(versao.ValorDaCompra != versaoAnterior.ValorDaCompra)
            {
                return true;
            }
            return false;
        }
    }
}

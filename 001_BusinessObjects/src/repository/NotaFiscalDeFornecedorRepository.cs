/*
 * Reads and writes supplier invoices (notas fiscais de fornecedor) through the LINQ to SQL context
 * `Db`, together with their items, retentions and their ixverentions against payables. Read paths
 * start from row queries: one row per invoice item, restricted to allowed companies and storage
 * locations. The rows are grouped by invoice id, and each group becomes one proxy or one business
 * object. Accounting entries, retentions, foreign-currency values and weighing data are attached
 * to each invoice afterwards. Saving runs in a fixed order: invoice header, then items, then
 * retentions, because the children need the header's generated id. Database constraint errors are
 * turned into readable messages.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using BusinessObjects.dao;
using Domain.adapter;
using Domain.bo;
using Domain.constants;
using Domain.dto;
using Domain.entity;
using Domain.factory;
using Domain.proxy;
using Domain.service;
using Domain.type;
using Domain;
using Domain.view;

namespace BusinessObjects.repository
{
    public partial class NotaFiscalDeFornecedorRepository : RepositoryBase
    {
        #region Propriedades

        /// <summary>
        /// Each read of this property builds a new `EmpresaRepository` and fetches the list of
        /// permitted company ids again.
        /// </summary>
        private List<int> idsDasEmpresasPermitidas { get { return new EmpresaRepository().ListaIdsDasEmpresasPermitidas(); } }

        /// <summary>
        /// Each read fetches the permitted storage-location ids again from a new
        /// `LocalDeArmazenagemRepository`.
        /// </summary>
        private List<int> idsLocaisDeArmazenagemPermitidos { get { return new LocalDeArmazenagemRepository().ListaIdsDosLocaisPermitidos(); } }

        private IQueryable<ViewItemDeNotaFiscalDeFornecedor> QueryViewItem
        {
            get
            {
                // Rows with no company are excluded. Rows with no storage location are kept, and
                // the location filter applies only to rows that have one.
                var query =
                    Db.GetTable<ViewItemDeNotaFiscalDeFornecedor>()
                        .Where(
                            item =>
                            item.NotaIdEmpresa != null && idsDasEmpresasPermitidas.Contains(item.NotaIdEmpresa.Value) &&
                            (item.ItemIdLocalDeArmazenagem == null || idsLocaisDeArmazenagemPermitidos.Contains(item.ItemIdLocalDeArmazenagem.Value)));
                return query;
            }
        }

        private IQueryable<NotaFiscalDeFornecedorBO.Retencao> QueryNotaFiscalDeFornecedorBORetencao
        {
            get
            {
                // Rows are ordered by retention `Id`, so retentions come back in insertion order
                // of their keys.
                var query =
                    from retencao in Db.GetTable<RetencaoEmNotaFiscalDeFornecedorEntity>()
                    orderby retencao.Id
                    select new NotaFiscalDeFornecedorBO.Retencao
                    {
                        Id = retencao.Id,
                        IdNota = retencao.IdNota,
                        TimeStamp = retencao.TimeStamp,
                        NomeDoImposto = retencao.NomeDoImposto,
                        Percentagem = retencao.Percentagem,
                        Valor = retencao.Valor
                    };

                return query;
            }
        }

        #endregion

        #region Classes auxiliares

        /// <summary>
        /// A flattened row with one invoice item plus its header and supplier data. `carregaNotas`
        /// groups these rows by `Id` into one proxy per invoice.
        /// </summary>
        private class ItemDeNota
        {
            public int Id { get; set; }

            public int IdEmpresa { get; set; }

            public int IdFornecedor { get; set; }

            public DateTime DataDeEmissao { get; set; }

            public DateTime DataDeEntrada { get; set; }

            public DateTime? DataDeVencimento { get; set; }

            public int NumeroNotaFiscal { get; set; }

            public string SerieNotaFiscal { get; set; }

            public decimal ValorBruto { get; set; }

            public decimal ValorLiquido { get; set; }

            public string NomeDoFornecedor { get; set; }

            public string NomeFantasiaDoFornecedor { get; set; }

            /// <summary>
            /// The CNPJ and CPF are write-only here. They can only be read through
            /// `CnpjCpfDoFornecedor`, which formats them.
            /// </summary>
            public string CnpjDoFornecedor { private get; set; }

            public string CpfDoFornecedor { private get; set; }

            /// <summary>
            /// A CNPJ takes precedence over a CPF. When both are null or empty, the result is an
            /// empty string rather than null.
            /// </summary>
            public string CnpjCpfDoFornecedor
            {
                get
                {
                    if (string.IsNullOrEmpty(this.CnpjDoFornecedor) && string.IsNullOrEmpty(this.CpfDoFornecedor))
                        return string.Empty;
                    else
                    {
                        var formatadorDeCnpjCpf = new FormatadorDeCnpjCpf();

                        if (!string.IsNullOrEmpty(this.CnpjDoFornecedor))
                            return formatadorDeCnpjCpf.Formata(this.CnpjDoFornecedor);
                        else
                            return formatadorDeCnpjCpf.Formata(this.CpfDoFornecedor);
                    }
                }
            }

            public string NomeDoLocalDeArmazenagem { get; set; }

            public string NomeDaUnidadeDeNegocio { get; set; }

            public decimal ValorIxverendo { get; set; }

            public decimal SaldoAIxverenrComFinanceiro { get; set; }

            public string Contabilizada { get; set; }

            public string Tag1 { get; set; }

            public int IdOrdemDeCompra { get; set; }

            public string NumeroDoPedido { get; set; }

            public int IdTipoDeEntrada { get; set; }
        }

        #endregion

        #region Nota

        /// <summary>
        /// Both date bounds are inclusive, and each one is applied only when it has a value.
        /// </summary>
        public List<NotaFiscalDeFornecedorProxy> ListaNotas(DateTime? dataDeEmissaoInicial, DateTime? dataDeEmissaoFinal, bool lancadasEmContasAPagar, bool naoLancadasEmContasAPagar)
        {
            var queryItens = this.QueryItemDeNota;

            if (dataDeEmissaoInicial.HasValue)
                queryItens = queryItens.Where(n => n.DataDeEmissao >= dataDeEmissaoInicial);

            if (dataDeEmissaoFinal.HasValue)
                queryItens = queryItens.Where(n => n.DataDeEmissao <= dataDeEmissaoFinal);

            // When both flags are equal, neither is applied, so all notes are listed. A note
            // counts as posted when its ixverented value reaches its net value.
            if (lancadasEmContasAPagar && !naoLancadasEmContasAPagar)
                queryItens = queryItens.Where(n => n.ValorIxverendo >= n.ValorLiquido);

            if (!lancadasEmContasAPagar && naoLancadasEmContasAPagar)
                queryItens = queryItens.Where(n => n.ValorIxverendo < n.ValorLiquido);

            var notas = new List<NotaFiscalDeFornecedorProxy>();
            this.carregaNotas(notas, queryItens);

            return notas;
        }

        /// <summary>
        /// Only the branch whose field matches `argumentos.Campo` adds a filter. A field that
        /// matches no branch leaves the query unfiltered, so every permitted invoice is listed.
        /// </summary>
        public List<NotaFiscalDeFornecedorProxy> ListaNotas(ArgumentosParaBuscaDTO argumentos)
        {
            var queryItens = this.QueryItemDeNota;

            if (argumentos.Campo == CamposDeBuscaDeNotasFiscaisDeFornecedores.NumeroDaNotaFiscal)
                queryItens = queryItens.Where(n => n.NumeroNotaFiscal == argumentos.ConteudoAsNullableInt.Value);

            if (argumentos.Campo == CamposDeBuscaDeNotasFiscaisDeFornecedores.NumeroDaOS)
                queryItens = queryItens.Where(n => n.NumeroDoPedido == argumentos.Conteudo);

            if (argumentos.Campo == CamposDeBuscaDeNotasFiscaisDeFornecedores.NomeDoFornecedor)
            {
                // Suppliers are loaded into memory and matched case-insensitively on either the
                // legal name or the trade name. The matching ids then filter the invoice query.
                var idsFornecedores = new ClienteFornecedorRepository().ListaFornecedores().Where(f => f.Nome.ToUpper().Contains(argumentos.ConteudoEmMaiusculas) || f.NomeFantasia.ToUpper().Contains(argumentos.ConteudoEmMaiusculas)).Select(f => f.Id).ToList();
                queryItens = queryItens.Where(n => idsFornecedores.Contains(n.IdFornecedor));
            }

            if (argumentos.Campo == CamposDeBuscaDeNotasFiscaisDeFornecedores.CNPJDoFornecedor)
            {
                // Separators are stripped before matching against the stored CNPJ. For example,
                // "12.345.678/0001-90" becomes "12345678000190", and a partial input still matches
                // by substring.
                var conteudoSemFormatacao = argumentos.Conteudo.Replace(".", "").Replace("/", "").Replace("-", "").Trim();
                var idsFornecedores = new ClienteFornecedorRepository().ListaFornecedores().Where(f => f.Cnpj.Contains(conteudoSemFormatacao)).Select(f => f.Id).ToList();
                queryItens = queryItens.Where(n => idsFornecedores.Contains(n.IdFornecedor));
            }

            if (argumentos.Campo == CamposDeBuscaDeNotasFiscaisDeFornecedores.CPFDoFornecedor)
            {
                // A CPF has no slash, so only dots and dashes are stripped.
                var conteudoSemFormatacao = argumentos.Conteudo.Replace(".", "").Replace("-", "").Trim();
                var idsFornecedores = new ClienteFornecedorRepository().ListaFornecedores().Where(f => f.Cpf.Contains(conteudoSemFormatacao)).Select(f => f.Id).ToList();
                queryItens = queryItens.Where(n => idsFornecedores.Contains(n.IdFornecedor));
            }

            var notas = new List<NotaFiscalDeFornecedorProxy>();
            this.carregaNotas(notas, queryItens);

            return notas;
        }

        public List<NotaFiscalDeFornecedorProxy> ListaNotasSemelhantes(int idFornecedor, int numeroNotaFiscal)
        {
            // Invoices count as similar when they come from the same supplier and their number is
            // in the set produced by `GeradorDeNumerosSemelhantes` for the given number.
            var numerosSemelhantes = new GeradorDeNumerosSemelhantes().Gera(numeroNotaFiscal);

            var query = this.QueryNotaFiscalDeFornecedorProxy;

            query = query.Where(n => n.IdFornecedor == idFornecedor);
            query = query.Where(n => numerosSemelhantes.Contains(n.NumeroNotaFiscal));

            return query.ToList();
        }

        /// <summary>
        /// Both entry-date bounds are inclusive. Each item gets the debit account and cost centre
        /// of its invoice's accounting entry, where one exists.
        /// </summary>
        public List<ItemDeNotaFiscalDeFornecedorProxy> ListaItensProxy(DateTime dataInicial, DateTime dataFinal)
        {
            IQueryable<ItemDeNotaFiscalDeFornecedorProxy> query;

            query = this.QueryItensProxy.Where(i => i.DataDeEntrada >= dataInicial);
            query = query.Where(i => i.DataDeEntrada <= dataFinal);
            query = query.OrderBy(i => i.DataDeEntrada).ThenBy(i => i.IdNota).ThenBy(i => i.IdItem);

            // This runs the item query once. The joins below reuse `query`, so it is sent again as
            // part of a second, joined query.
            var proxies = query.ToList();

            // Accounting entries are linked to invoices by the origin name
            // "NotaFiscalDeFornecedor" and the invoice id.
            var queryJuncaoComConceitoContabil =
                from item in query
                join lancamento in this.Db.GetTable<LancamentoContabil>() on new { Origem = "NotaFiscalDeFornecedor", IdOrigem = item.IdNota } equals new { Origem = lancamento.Origem, IdOrigem = lancamento.IdOrigem }
                select new { item, lancamento };

            var queryPartidas = this.Db.GetTable<PartidaContabil>();

            // Only the debit postings of each entry are kept. `IdVinculo` is compared with the
            // item id below.
            var queryJuncaoComPartidas =
                from j in queryJuncaoComConceitoContabil
                join partida in queryPartidas on new { IdLancamento = j.lancamento.Id, Natureza = "DEBITO" } equals new { IdLancamento = partida.IdLancamento, Natureza = partida.Natureza }
                select new { j.item.IdNota, partida.IdVinculo, partida.IdContaContabil, partida.IdCentroDeCusto };

            var partidasPorNota = queryJuncaoComPartidas.ToLookup(p => p.IdNota);

            foreach (var item in proxies)
            {
                // Items of invoices without an accounting entry keep the account and cost centre
                // they were loaded with.
                if (!partidasPorNota.Contains(item.IdNota))
                    continue;

                var partidas = partidasPorNota[item.IdNota].ToList();

                // A posting linked to this item is preferred. Otherwise the invoice's first debit
                // posting is used. `First()` cannot fail here, because a key present in the lookup
                // has at least one posting.
                var partida = partidas.FirstOrDefault(p => p.IdVinculo == item.IdItem);
                item.IdContaDebito = partida == null ? partidas.First().IdContaContabil : partida.IdContaContabil;
                item.IdCentroDeCusto = partida == null ? partidas.First().IdCentroDeCusto : partida.IdCentroDeCusto;
            }

            return proxies;
        }

        /// <summary>
        /// Returns null, not an empty list, when none of the ids match a permitted row.
        /// </summary>
        public List<NotaFiscalDeFornecedorBO> ListaNotas(List<int> idsNotas)
        {
            var notasPorId = this.QueryViewItem.Where(n => idsNotas.Contains(n.NotaId)).ToLookup(n => n.NotaId);

            if (!notasPorId.Any())
                return null;

            var notas = new List<NotaFiscalDeFornecedorBO>();

            foreach (var grupo in notasPorId)
            {
                // The factory receives every view row of one invoice and builds the full business
                // object, items included.
                var nota = new NotaFiscalDeFornecedorFactory().Cria(grupo);
                
                notas.Add(nota);
            }

            var lancamentos = new LancamentoContabilRepository().Lista("NotaFiscalDeFornecedor", idsNotas);
            // Entries are keyed by origin id, so two entries with the same `IdOrigem` would make
            // `ToDictionary` throw.
            var dicionarioDeLancamentos = lancamentos.ToDictionary(lancamento => lancamento.IdOrigem);

            this.carregaLancamentosContabeis(notas, dicionarioDeLancamentos);

            // This filter is deferred and is evaluated twice, once by `Any` and once by the loop.
            // Units of measure are loaded only when at least one invoice needs them.
            var notasEmMoedaEstrangeira = notas.Where(n => n.PossuiVinculoComOrdensDeCompraEmMoedaEstrangeira);
            
            if (notasEmMoedaEstrangeira.Any())
            {
                var unidadesDeMedida = new UnidadeDeMedidaRepository().ListaUnidades();
                
                foreach (var nota in notasEmMoedaEstrangeira)                
                    nota.CalculaValorEmMoedaEstrangeira(unidadesDeMedida);
            }

            return notas;
        }

        /// <summary>
        /// Returns null when the invoice does not exist or its rows are outside the permitted
        /// companies and locations.
        /// </summary>
        public NotaFiscalDeFornecedorBO ConsultaNota(int idNota)
        {
            var grupo = this.QueryViewItem.Where(n => n.NotaId == idNota).ToList();

            if (!grupo.Any())
                return null;

            var nota = new NotaFiscalDeFornecedorFactory().Cria(grupo);

            if (nota.PossuiVinculoComOrdensDeCompraEmMoedaEstrangeira)
            {
                var unidadesDeMedida = new UnidadeDeMedidaRepository().ListaUnidades();
                nota.CalculaValorEmMoedaEstrangeira(unidadesDeMedida);
            }

            // When the total retention is zero, the retention table is not queried and the list
            // starts empty.
            if (nota.ValorTotalDasRetencoes == 0)
            {
                nota.Retencoes = new ExtendedBindingList<NotaFiscalDeFornecedorBO.Retencao>();
            }
            else
            {
                var queryRetencoes = this.QueryNotaFiscalDeFornecedorBORetencao.Where(r => r.IdNota == idNota);
                nota.Retencoes = new ExtendedBindingList<NotaFiscalDeFornecedorBO.Retencao>(queryRetencoes.ToList());
            }

            // `MergeRetencoes` receives the list of tax names that carry retentions, so it runs on
            // the list whether or not it was loaded.
            nota.MergeRetencoes(NomeDeImposto.NomesDeImpostosComRetencao);

            // An invoice with no accounting entry gets an empty `LancamentoContabilBO` instead of
            // null.
            nota.LancamentoContabil = new LancamentoContabilRepository().Consulta("NotaFiscalDeFornecedor", nota.Id) ??
                                      new LancamentoContabilBO();

            this.carregaClassificacoesContabeis(new List<NotaFiscalDeFornecedorBO> { nota });

            if (nota.ConhecimentoDeTransporte != null)
            {
                // The freight document's classification comes from the entry with origin
                // "FreteDeCompra" under the same invoice id, using only postings that have a debit
                // value. Without such an entry it gets an empty classification.
                var lancamentoContabil = new LancamentoContabilRepository().Consulta("FreteDeCompra", nota.Id);
                nota.ConhecimentoDeTransporte.ClassificacaoContabil = lancamentoContabil == null
                    ? new ClassificacaoContabilFactory().Cria()
                    : new ClassificacaoContabilFactory().Cria(lancamentoContabil.Partidas.Where(p => p.ValorDebito.HasValue));
            }

            if (nota.IdPesagem != null)
            {
                var pesagem = new PesagemRepository().ConsultaPesagem(nota.IdPesagem.Value);
                // The ticket number is padded to three digits, so 7 becomes "007". The net weight
                // uses thousands grouping, so 12345 becomes "12,345" or "12.345" depending on the
                // current culture. A missing weighing record gives an empty description.
                nota.DescricaoDaPesagem = pesagem == null ? string.Empty : string.Format("{0}/{1} - {2} - {3} - {4} Kg", pesagem.PrefixoDaBalanca, pesagem.NumeroDoTicket.ToString("000"), pesagem.DataEHoraDaEmissaoDoTicket.Value.ToString("dd/MM/yyyy HH:mm"), pesagem.PrimeiraPlaca, pesagem.PesoLiquido.Value.ToString("#,##0"));
            }

            return nota;
        }

        /// <summary>
        /// A row matches by access key when both keys are non-null and equal, or by the combination
        /// of supplier, number and series. Either criterion alone is enough.
        /// </summary>
        public NotaFiscalDeFornecedorBO ConsultaNota(string chaveDeAcesso, int idFornecedor, int numeroDaNota, string serieDaNota)
        {
            var consulta =
                from n in this.QueryViewItem
                where
                    ((chaveDeAcesso != null && n.NotaChaveDeAcesso != null && n.NotaChaveDeAcesso == chaveDeAcesso)
                     || (n.NotaIdFornecedor == idFornecedor && n.NotaNumeroNotaFiscal == numeroDaNota && n.NotaSerieNotaFiscal == serieDaNota))
                select n;

            var grupo = consulta.ToList();

            if (!grupo.Any())
                return null;

            var nota = new NotaFiscalDeFornecedorFactory().Cria(grupo);

            if (nota.PossuiVinculoComOrdensDeCompraEmMoedaEstrangeira)
            {
                var unidadesDeMedida = new UnidadeDeMedidaRepository().ListaUnidades();
                nota.CalculaValorEmMoedaEstrangeira(unidadesDeMedida);
            }

            // Unlike `ConsultaNota(int)`, this always queries retentions, whatever their total.
            var queryRetencoes = this.QueryNotaFiscalDeFornecedorBORetencao.Where(r => r.IdNota == nota.Id);
            nota.Retencoes = new ExtendedBindingList<NotaFiscalDeFornecedorBO.Retencao>(queryRetencoes.ToList());

            nota.MergeRetencoes(NomeDeImposto.NomesDeImpostosComRetencao);

            nota.LancamentoContabil = new LancamentoContabilRepository().Consulta("NotaFiscalDeFornecedor", nota.Id) ??
                                         new LancamentoContabilBO();

            this.carregaClassificacoesContabeis(new List<NotaFiscalDeFornecedorBO> { nota });

            if (nota.ConhecimentoDeTransporte != null)
            {
                var lancamentoContabil = new LancamentoContabilRepository().Consulta("FreteDeCompra", nota.Id);
                nota.ConhecimentoDeTransporte.ClassificacaoContabil = lancamentoContabil == null
                    ? new ClassificacaoContabilFactory().Cria()
                    : new ClassificacaoContabilFactory().Cria(lancamentoContabil.Partidas.Where(p => p.ValorDebito.HasValue));
            }

            return nota;
        }

        /// <summary>
        /// Any exception raised while taking the maximum id makes this return 0.
        /// </summary>
        public int ConsultaIdDaUltimaNota()
        {
            try
            {
                var query = this.Db.NotasFiscaisDeFornecedores;
                var idMaximo = query.Select(nota => nota.Id).Max();

                return idMaximo;
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// The header is saved first so that a new invoice has its generated `Id` before its items
        /// and retentions are written. Each step submits separately.
        /// </summary>
        public void SalvaNota(NotaFiscalDeFornecedorBO nota)
        {
            this.salvaNota(nota);
            this.salvaItens(nota);
            this.salvaRetencoes(nota);
        }

        /// <summary>
        /// Throws when no invoice has this id. Only the invoice row is deleted here.
        /// </summary>
        public void ExcluiNota(int idNota)
        {
            var query = this.Db.NotasFiscaisDeFornecedores.Cast<NotaFiscalDeFornecedor>();
            var nota = query.Where(n => n.Id == idNota).FirstOrDefault();

            if (nota == null)
                throw new Exception("Nota fiscal não encontrada!");

            var table = this.Db.GetTable<NotaFiscalDeFornecedor>();
            table.DeleteOnSubmit(nota);
            this.Db.SubmitChanges();
        }

        public void VinculaGTINs(NotaFiscalDeFornecedorBO nota)
        {
            // Only items linked to a stock item with a positive id and carrying a GTIN take part.
            // This also makes `IdItem.Value` below safe.
            var itens = nota.Itens.Where(i => i.IdItem != null && i.IdItem.Value > 0 && !string.IsNullOrEmpty(i.GTINDoProduto)).AsEnumerable();

            if (!itens.Any())
                return;

            var gtins = itens.Select(i => i.GTINDoProduto).ToArray();
            // Stock items already holding any of these GTINs are fetched in a single call.
            var itensComMesmoGtin = new ItemDeEstoqueRepository().ListaItensPeloGTIN(gtins);

            foreach (var itemDaNota in itens)
            {
                var item = itensComMesmoGtin.Where(i => i.GTIN == itemDaNota.GTINDoProduto).FirstOrDefault();

                if (item != null)
                {
                    // If another stock item holds this GTIN, its GTIN is cleared so the code moves
                    // to the item linked on the invoice.
                    if (item.Id != itemDaNota.IdItem.GetValueOrDefault() || !itemDaNota.IdItem.HasValue)
                        item.GTIN = null;
                }

                // The linked stock item is loaded again from a new repository and receives the
                // invoice's GTIN when it differs.
                item = new ItemDeEstoqueRepository().ConsultaItem(itemDaNota.IdItem.Value);

                if (item != null)
                    if (item.GTIN != itemDaNota.GTINDoProduto)
                        item.GTIN = itemDaNota.GTINDoProduto;
            }

            // A single submit on this repository's context saves all the GTIN changes.
            this.Db.SubmitChanges();
        }

        #endregion

        #region Ixverenções

        /// <summary>
        /// The note and payable objects passed in are updated in memory, and all ixverentions are
        /// inserted in one submit at the end.
        /// </summary>
        public void VinculaContaAPagar(IEnumerable<NotaFiscalDeFornecedorBO> notas, ContaAPagar contaAPagar)
        {
            foreach (var nota in notas)
            {
                // Each note gets one "CONTA A PAGAR" ixverention dated today, with the payable's
                // due date and principal.
                var ixverencao = new IxverencaoDeNotaFiscalDeFornecedor();
                ixverencao.Data = DateTime.Today;
                ixverencao.DataVencimento = contaAPagar.DataVencimento;
                ixverencao.IdNotaFiscal = nota.Id;
                ixverencao.IdObjeto = contaAPagar.Id;
                ixverencao.TipoDeIxverencao = "CONTA A PAGAR";
                // The amount ixverented is the smaller of the note's balance and the payable's
                // remaining balance. Notes later in the sequence see the payable's reduced
                // balance, so the order of notes decides which ones are fully covered.
                ixverencao.Valor = nota.SaldoAIxverenrComFinanceiro > contaAPagar.SaldoAIxverenr ? contaAPagar.SaldoAIxverenr : nota.SaldoAIxverenrComFinanceiro;
                ixverencao.ValorDoObjeto = contaAPagar.ValorPrincipal;

                contaAPagar.ValorIxverendo += ixverencao.Valor;
                contaAPagar.SaldoAIxverenr -= ixverencao.Valor;

                nota.ValorIxverendo += ixverencao.Valor;

                this.Db.GetTable<IxverencaoDeNotaFiscalDeFornecedor>().InsertOnSubmit(ixverencao);
            }

            this.Db.SubmitChanges();
        }

        public void VinculaContasAPagar(IEnumerable<NotaFiscalDeFornecedorBO> notas, IEnumerable<ContaAPagar> contasAPagar)
        {
            // The rateio uses the payables' principal, not their remaining balance. If the
            // principals sum to zero, the decimal division below throws `DivideByZeroException`.
            var valorTotalDasContasParaRateio = contasAPagar.Sum(conta => conta.ValorPrincipal);
            var ixverencoesPorNota = new Dictionary<int, List<IxverencaoDeNotaFiscalDeFornecedor>>();

            foreach (var nota in notas)
            {
                var ixverencoesDaNota = new List<IxverencaoDeNotaFiscalDeFornecedor>();
                // A note id that appears twice in `notas` makes `Dictionary.Add` throw.
                ixverencoesPorNota.Add(nota.Id, ixverencoesDaNota);

                foreach (var conta in contasAPagar)    
                {
                    if (conta.Ixverencoes == null)
                        conta.Ixverencoes = new List<IxverencaoDeNotaFiscalDeFornecedor>();
                        
                    // For example, principals of 300 and 100 give shares of 0.75 and 0.25, so a
                    // note balance of 50.00 is split into 37.50 and 12.50.
                    var proporcao = conta.ValorPrincipal / valorTotalDasContasParaRateio;

                    var ixverencao = new IxverencaoDeNotaFiscalDeFornecedor();
                    ixverencao.Data = DateTime.Today;
                    ixverencao.DataVencimento = conta.DataVencimento;
                    ixverencao.IdNotaFiscal = nota.Id;
                    ixverencao.IdObjeto = conta.Id;
                    ixverencao.TipoDeIxverencao = "CONTA A PAGAR";
                    // Payables are debited here with the rounded share, before the remainder
                    // correction below. The remainder added to the last ixverention is not
                    // reflected in that payable's ValorIxverendo or SaldoAIxverenr.
                    ixverencao.Valor = Math.Round(nota.SaldoAIxverenrComFinanceiro * proporcao, 2);
                    ixverencao.ValorDoObjeto = conta.ValorPrincipal;

                    conta.ValorIxverendo += ixverencao.Valor;
                    conta.SaldoAIxverenr -= ixverencao.Valor;

                    ixverencoesDaNota.Add(ixverencao);
                    conta.Ixverencoes.Add(ixverencao);
                    this.Db.GetTable<IxverencaoDeNotaFiscalDeFornecedor>().InsertOnSubmit(ixverencao);
                }
            }

            // Rounding each share to two decimals can leave the note's total off by a few cents.
            // The difference goes to the note's last ixverention so the note ixverentes exactly
            // its balance. For example, a balance of 100.00 over three equal payables gives 33.33
            // three times, and the last one gets 33.34.
            foreach (var nota in notas)
            {
                // With no payables, the list is empty. A non-zero balance then makes `Last()`
                // throw.
                var ixverencoesDaNota = ixverencoesPorNota[nota.Id];
                var totalDeIxverencoes = ixverencoesDaNota.Sum(ixverencao => ixverencao.Valor);
                var saldo = nota.SaldoAIxverenrComFinanceiro - totalDeIxverencoes;

                if (saldo != 0)
                    ixverencoesDaNota.Last().Valor += saldo;

                // The note's ixverented value grows by its full balance, since the sum of the
                // ixverentions plus the remainder always equals it.
                nota.ValorIxverendo += totalDeIxverencoes + saldo;
            }

            this.Db.SubmitChanges();
        }

        public void ExcluiIxverencao(int idIxverencao)
        {
            // Throws when the id does not exist.
            var query = this.Db.GetTable<IxverencaoDeNotaFiscalDeFornecedor>().Cast<IxverencaoDeNotaFiscalDeFornecedor>();
            var ixverencao = query.Where(i => i.Id == idIxverencao).FirstOrDefault();

            if (ixverencao == null)
                throw new Exception("Ixverenção não encontrada!");

            // Removing an advance write-off also deletes the advance and its accounting entry,
            // before the ixverention itself is removed.
            if (ixverencao.IdObjeto > 0 && ixverencao.TipoDeIxverencao == "BAIXA DE ADIANTAMENTO")
            {
                var adiantamento = BasicDAO<Adiantamento>.Get(this.Db, ixverencao.IdObjeto);

                // The advance is deleted only when the loaded object has a positive `Id`. Its
                // accounting entry with origin "Adiantamento" is removed before the advance
                // itself.
                if (adiantamento.Id > 0)
                {
                    new LancamentoContabilRepository().Exclui("Adiantamento", adiantamento.Id);
                    BasicDAO<Adiantamento>.Delete(this.Db, adiantamento);
                }
            }

            this.Db.GetTable<IxverencaoDeNotaFiscalDeFornecedor>().DeleteOnSubmit(ixverencao);
            this.Db.SubmitChanges();
        }

        /// <summary>
        /// The ixverention is inserted and submitted first, so it stays saved even if the payable
        /// lookup below throws.
        /// </summary>
        public IxverencaoDeNotaFiscalDeFornecedor SalvaIxverencao(IxverencaoDeNotaFiscalDeFornecedor ixverencao)
        {            
            this.Db.GetTable<IxverencaoDeNotaFiscalDeFornecedor>().InsertOnSubmit(ixverencao);
            this.Db.SubmitChanges();

            // Only payable ixverentions have a further effect. Any other type is just inserted.
            if (ixverencao.TipoDeIxverencao != "CONTA A PAGAR")
                return ixverencao;

            var contaARepercutir = new ContaAPagarDAO().Consulta(ixverencao.IdObjeto);

            // A payable `Id` of 0 means the lookup found nothing.
            if (contaARepercutir.Id == 0)
                throw new Exception("Conta a pagar não encontrada!");

            // Linking a note turns a forecast payable ("Previsao") into a bill ("Titulo"). This is
            // a second submit, made after the ixverention has already been saved.
            if (contaARepercutir.Tipo == "Previsao")
            {
                contaARepercutir.Tipo = "Titulo";
                Db.SubmitChanges();
            }

            return ixverencao;
        }

        #endregion

        #region Pagamento de serviço

        /// <summary>
        /// Each invoice whose id is in the authorisation's origin ids gets the authorisation's date
        /// as its freight closing date, plus the authorisation id. One submit saves them all.
        /// </summary>
        public void VinculaAutorizacaoDePagamentoDeServicos(AutorizacaoDePagamentoDeServicosBO autorizacao)
        {
            var notas = new NotaFiscalDeFornecedorDAO().Lista(autorizacao.IdsOrigens);

            foreach (var nota in notas)
            {
                nota.DataFechamentoFrete = autorizacao.Data;
                nota.IdAutorizacaoDePagamentoDoFrete = autorizacao.Id;
            }

            this.Db.SubmitChanges();
        }

        /// <summary>
        /// This reverses `VinculaAutorizacaoDePagamentoDeServicos`: both fields are cleared on
        /// every invoice linked to the authorisation.
        /// </summary>
        public void DesvinculaAutorizacaoDePagamentoDeServicos(int idAutorizacao)
        {
            var notas = new NotaFiscalDeFornecedorDAO().ListaNotasVinculadasAAutorizacaoDePagamentoDeServicos(idAutorizacao);

            foreach (var nota in notas)
            {
                nota.DataFechamentoFrete = null;
                nota.IdAutorizacaoDePagamentoDoFrete = null;
            }

            this.Db.SubmitChanges();
        }

        #endregion

        #region Métodos auxiliares

        /// <summary>
        /// Fills in the purchase-order unit of measure only for items linked to a purchase-order
        /// item that have no unit yet. The changes stay in memory and are not saved here.
        /// </summary>
        public void CarregaUnidadesDeMedidaDaOrdemDeCompra(NotaFiscalDeFornecedorBO nota)
        {
            var itens = nota.Itens.Where(item => item.IdItemDeOrdemDeCompra != null && item.IdUnidadeDeMedidaDaOrdemDeCompra == null).ToList();

            if (!itens.Any())
                return;

            var ids = itens.Select(i => i.IdItemDeOrdemDeCompra.Value).Distinct().ToList();
            // Duplicate order-item ids are removed first, so each order item is read once in a
            // single query.
            var unidades = this.Db.GetTable<ItemDeOrdemDeCompra>().Where(itemDeOrdem =>  ids.Contains(itemDeOrdem.Id)).Select(itemDeOrdem => new { IdItemDeOrdem = itemDeOrdem.Id, IdUnidadeDeMedida = itemDeOrdem.IdUnidadeDeMedida });
            var dicionarioDeDados = unidades.ToDictionary(i => i.IdItemDeOrdem);

            foreach (var itemDaNota in itens)
            {
                // Items whose order item is not found keep a null unit.
                if (dicionarioDeDados.ContainsKey(itemDaNota.IdItemDeOrdemDeCompra.Value))
                    itemDaNota.IdUnidadeDeMedidaDaOrdemDeCompra = dicionarioDeDados[itemDaNota.IdItemDeOrdemDeCompra.Value].IdUnidadeDeMedida;
            }
        }

        /// <summary>
        /// Branches on `Id`: 0 means insert, anything else means update of an existing row.
        /// </summary>
        private void salvaNota(NotaFiscalDeFornecedorBO nota)
        {
            try
            {
                if (nota.Id == 0)
                {
                    var entity = new NotaFiscalDeFornecedor();

                    new NotaFiscalDeFornecedorAdapter().Adapta(nota, entity);

                    this.Db.GetTable<NotaFiscalDeFornecedor>().InsertOnSubmit(entity);
                    this.Db.SubmitChanges();

                    // The id and timestamp are generated by the database. They are copied back
                    // after the submit so that items and retentions can use the new id.
                    nota.Id = entity.Id;
                    nota.TimeStamp = entity.TimeStamp;
                }
                else
                {
                    var query = this.Db.NotasFiscaisDeFornecedores.Cast<NotaFiscalDeFornecedor>();
                    var entity = query.Where(n => n.Id == nota.Id).FirstOrDefault();

                    // This exception is caught below and rethrown unchanged, because its message
                    // matches no constraint name.
                    if (entity == null)
                        throw new Exception("Nota fiscal não encontrada!");

                    new NotaFiscalDeFornecedorAdapter().Adapta(nota, entity);                    
                    this.Db.SubmitChanges();

                    nota.TimeStamp = entity.TimeStamp;
                }
            }
            catch (Exception exception)
            {
                // Constraint violations are recognised by the constraint name appearing in the
                // upper-cased message. Any other error is rethrown with its original stack trace.
                if (exception.Message.ToUpper().Contains("NOTAFISCALDEFORNECEDOR_FK01"))
                    throw new Exception("Emitente não cadastrado!");

                if (exception.Message.ToUpper().Contains("NOTAFISCALDEFORNECEDOR_FK03"))
                    throw new Exception("Usuário não cadastrado!");

                if (exception.Message.ToUpper().Contains("NOTAFISCALDEFORNECEDOR_FK04"))
                    throw new Exception("Destinatário não cadastrado!");

                if (exception.Message.ToUpper().Contains("NOTAFISCALDEFORNECEDOR_FK05"))
                    throw new Exception("Movimentação financeira não encontrada!");

                if (exception.Message.ToUpper().Contains("NOTAFISCALDEFORNECEDOR_FK06"))
                    throw new Exception("Autorização de pagamento de serviços não encontrada!");

                if (exception.Message.ToUpper().Contains("NOTAFISCALDEFORNECEDOR_FK07"))
                    throw new Exception("Unidade de negócios não cadastrada!");

                if (exception.Message.ToUpper().Contains("NOTAFISCALDEFORNECEDOR_FK08"))
                    throw new Exception("Ticket de pesagem não encontrado!");

                if (exception.Message.ToUpper().Contains("NOTAFISCALDEFORNECEDOR_UK01"))
                    throw new Exception("Nota já consta no sistema!");

                throw;
            }
        }

        private void salvaItens(NotaFiscalDeFornecedorBO nota)
        {
            try
            {
                var itensAGravar = new List<NotaFiscalDeFornecedorBO.Item>();
                var entitiesAGravar = new List<ItemDeNotaFiscalDeFornecedorEntity>();

                // The existing items of this invoice are indexed by id, so edits, inserts and
                // deletes can be worked out against them.
                var query = this.Db.GetTable<ItemDeNotaFiscalDeFornecedorEntity>().Where(i => i.IdNota == nota.Id);
                var dicionarioDeEntities = query.ToDictionary(i => i.Id);

                var itensAModificar = nota.Itens.Where(i => i.Id > 0);

                foreach (var item in itensAModificar)
                {
                    // An item with a positive id must belong to this invoice. Otherwise saving
                    // stops before anything is submitted.
                    if (!dicionarioDeEntities.ContainsKey(item.Id))
                        throw new Exception(string.Format("Item {0} não encontrado!", item.Id));

                    var entity = dicionarioDeEntities[item.Id];

                    new NotaFiscalDeFornecedorAdapter().Adapta(item, entity, nota.Id);
                    itensAGravar.Add(item);
                    entitiesAGravar.Add(entity);
                }

                var itensANovos = nota.Itens.Where(i => i.Id == 0);

                foreach (var item in itensANovos)
                {
                    var entity = new ItemDeNotaFiscalDeFornecedorEntity();
                    entity.IdNota = nota.Id;

                    new NotaFiscalDeFornecedorAdapter().Adapta(item, entity, nota.Id);

                    this.Db.GetTable<ItemDeNotaFiscalDeFornecedorEntity>().InsertOnSubmit(entity);

                    itensAGravar.Add(item);
                    entitiesAGravar.Add(entity);
                }

                // Every persisted item missing from the business object's list is deleted. New
                // items have id 0, which matches no persisted row.
                List<int> idsMantidos = nota.Itens.Select(i => i.Id).ToList();

                var entitiesARemover = dicionarioDeEntities.Values.Where(e => !idsMantidos.Contains(e.Id)).ToList();
                this.Db.GetTable<ItemDeNotaFiscalDeFornecedorEntity>().DeleteAllOnSubmit(entitiesARemover);

                this.Db.SubmitChanges();

                // `itensAGravar` and `entitiesAGravar` are filled in the same order, so the same
                // index pairs each business item with its entity. This copies back generated ids
                // and timestamps.
                for (int indice = 0; indice < itensAGravar.Count; indice++)
                {
                    itensAGravar[indice].Id = entitiesAGravar[indice].Id;
                    itensAGravar[indice].TimeStamp = entitiesAGravar[indice].TimeStamp;
                }
            }
            catch (Exception exception)
            {
                if (exception.Message.ToUpper().Contains("ITEMDENOTAFISCALDEFORNECEDOR_FK01"))
                    throw new Exception("Nota fiscal não encontrada!");

                if (exception.Message.ToUpper().Contains("ITEMDENOTAFISCALDEFORNECEDOR_FK02"))
                    throw new Exception("Item de estoque não cadastrado!");

                if (exception.Message.ToUpper().Contains("ITEMDENOTAFISCALDEFORNECEDOR_FK03"))
                    throw new Exception("Unidade de medida não cadastrada!");

                if (exception.Message.ToUpper().Contains("ITEMDENOTAFISCALDEFORNECEDOR_FK04"))
                    throw new Exception("Item de ordem de compra não encontrado!");

                if (exception.Message.ToUpper().Contains("ITEMDENOTAFISCALDEFORNECEDOR_FK05"))
                    throw new Exception("Local de armazenagem não cadastrado!");

                if (exception.Message.ToUpper().Contains("ITEMDENOTAFISCALDEFORNECEDOR_FK06"))
                    throw new Exception("Bem não consta no inventário do imobilizado!");

                if (exception.Message.ToUpper().Contains("ITEMDENOTAFISCALDEFORNECEDOR_FK07"))
                    throw new Exception("CFOP não cadastrado!");

                // FK07 and FK08 both report a missing CFOP.
                if (exception.Message.ToUpper().Contains("ITEMDENOTAFISCALDEFORNECEDOR_FK08"))
                    throw new Exception("CFOP não cadastrado!");

                throw;
            }
        }

        private void salvaRetencoes(NotaFiscalDeFornecedorBO nota)
        {
            try
            {
                var retencoesAGravar = new List<NotaFiscalDeFornecedorBO.Retencao>();
                var entitiesAGravar = new List<RetencaoEmNotaFiscalDeFornecedorEntity>();

                var query = this.Db.GetTable<RetencaoEmNotaFiscalDeFornecedorEntity>().Where(r => r.IdNota == nota.Id);
                var dicionarioDeEntities = query.ToDictionary(i => i.Id);

                // Only retentions with a positive value are written. For an existing one whose
                // value drops to zero, this update is skipped.
                var retencoesAModificar = nota.Retencoes.Where(r => r.Id > 0 && r.Valor > 0);

                foreach (var retencao in retencoesAModificar)
                {
                    if (!dicionarioDeEntities.ContainsKey(retencao.Id))
                        throw new Exception(string.Format("Retenção {0} não encontrada!", retencao.Id));

                    var entity = dicionarioDeEntities[retencao.Id];

                    new NotaFiscalDeFornecedorAdapter().Adapta(retencao, entity, nota.Id);
                    retencoesAGravar.Add(retencao);
                    entitiesAGravar.Add(entity);
                }

                var retencoesNovas = nota.Retencoes.Where(r => r.Id == 0 && r.Valor > 0);

                foreach (var retencao in retencoesNovas)
                {
                    var entity = new RetencaoEmNotaFiscalDeFornecedorEntity();
                    entity.IdNota = nota.Id;

                    new NotaFiscalDeFornecedorAdapter().Adapta(retencao, entity, nota.Id);

                    this.Db.GetTable<RetencaoEmNotaFiscalDeFornecedorEntity>().InsertOnSubmit(entity);

                    retencoesAGravar.Add(retencao);
                    entitiesAGravar.Add(entity);
                }

                // Retentions with value 0 or less are left out of the kept ids. A persisted
                // retention set to zero is therefore deleted, and an unsaved one is never
                // inserted.
                var idsMantidos = nota.Retencoes.Where(r => r.Valor > 0).Select(r => r.Id).ToList();

                var entitiesARemover = dicionarioDeEntities.Values.Where(e => !idsMantidos.Contains(e.Id)).ToList();
                this.Db.GetTable<RetencaoEmNotaFiscalDeFornecedorEntity>().DeleteAllOnSubmit(entitiesARemover);

                this.Db.SubmitChanges();

                // The two lists are built in the same order, so the same index pairs each
                // retention with its entity for copying back ids and timestamps.
                for (int indice = 0; indice < retencoesAGravar.Count; indice++)
                {
                    retencoesAGravar[indice].Id = entitiesAGravar[indice].Id;
                    retencoesAGravar[indice].TimeStamp = entitiesAGravar[indice].TimeStamp;
                }
            }
            catch (Exception exception)
            {
                if (exception.Message.ToUpper().Contains("RETENCAOEMNOTAFISCALDEFORNECEDOR_FK01"))
                    throw new Exception("Nota fiscal não encontrada!");

                throw;
            }
        }

        private void carregaClassificacoesContabeis(IEnumerable<NotaFiscalDeFornecedorBO> notas)
        {
            foreach (var nota in notas)
                nota.CarregaClassificacoesContabeis();
        }

        /// <summary>
        /// Rows are grouped by invoice id. Header fields come from the first row of each group, and
        /// the per-item fields are combined into comma-separated text.
        /// </summary>
        private void carregaNotas(List<NotaFiscalDeFornecedorProxy> notas, IQueryable<ItemDeNota> queryItens)
        {
            var itensAgrupados = queryItens.ToLookup(i => i.Id);

            foreach (var grupo in itensAgrupados)
            {
                var nota = new NotaFiscalDeFornecedorProxy();

                var item = grupo.First();

                nota.CnpjCpfDoFornecedor = item.CnpjCpfDoFornecedor;
                nota.Contabilizada = item.Contabilizada;
                nota.DataDeEmissao = item.DataDeEmissao;
                nota.DataDeEntrada = item.DataDeEntrada;
                nota.DataDeVencimento = item.DataDeVencimento;
                nota.Id = item.Id;
                nota.IdEmpresa = item.IdEmpresa;
                nota.IdFornecedor = item.IdFornecedor;
                nota.NomeDaUnidadeDeNegocio = item.NomeDaUnidadeDeNegocio;
                nota.NomeDoFornecedor = item.NomeDoFornecedor;
                nota.NomeFantasiaDoFornecedor = item.NomeFantasiaDoFornecedor;
                nota.NumeroNotaFiscal = item.NumeroNotaFiscal;                
                nota.SaldoAIxverenrComFinanceiro = item.SaldoAIxverenrComFinanceiro;
                nota.SerieNotaFiscal = item.SerieNotaFiscal;
                nota.Tag1 = item.Tag1;
                nota.ValorBruto = item.ValorBruto;
                nota.ValorIxverendo = item.ValorIxverendo;
                nota.ValorLiquido = item.ValorLiquido;
                nota.IdTipoDeEntrada = item.IdTipoDeEntrada;

                this.carregaNomesDosLocaisDeArmazenagem(nota, grupo);
                this.carregaNumerosDasOrdensDeCompra(nota, grupo);
                this.carregaNumerosDosPedidos(nota, grupo);

                notas.Add(nota);
            }
        }

        private void carregaNomesDosLocaisDeArmazenagem(NotaFiscalDeFornecedorProxy nota, IEnumerable<ItemDeNota> itens)
        {
            nota.NomeDoLocalDeArmazenagem = string.Empty;
            // Null names are skipped and repeated names appear once. For example, rows with "A",
            // "B", "A" give "A, B".
            var nomes = itens.Where(item => item.NomeDoLocalDeArmazenagem != null).Select(item => item.NomeDoLocalDeArmazenagem).Distinct().ToList();

            foreach (var nome in nomes)
            {
                nota.NomeDoLocalDeArmazenagem += nota.NomeDoLocalDeArmazenagem.Length > 0 ? ", " : "";
                nota.NomeDoLocalDeArmazenagem += nome;
            }
        }

        private void carregaNumerosDasOrdensDeCompra(NotaFiscalDeFornecedorProxy nota, IEnumerable<ItemDeNota> itens)
        {
            nota.NumerosDasOrdensDeCompra = string.Empty;
            // Rows with order id 0 are treated as having no purchase order and are skipped.
            var numerosOC = itens.Where(item => item.IdOrdemDeCompra != 0).Select(item => item.IdOrdemDeCompra).Distinct().ToList();

            foreach (var OC in numerosOC)
            {
                nota.NumerosDasOrdensDeCompra += nota.NumerosDasOrdensDeCompra.Length > 0 ? ", " : "";
                nota.NumerosDasOrdensDeCompra += Convert.ToString(OC);
            }
        }

        private void carregaNumerosDosPedidos(NotaFiscalDeFornecedorProxy nota, IEnumerable<ItemDeNota> itens)
        {
            nota.NumerosDosPedidos = string.Empty;
            // Null or empty order numbers are skipped, and repeats are listed once.
            var numerosPedidos = itens.Where(item => !string.IsNullOrEmpty(item.NumeroDoPedido)).Select(item => item.NumeroDoPedido).Distinct().ToList();

            foreach (var numeroPedido in numerosPedidos)
            {
                nota.NumerosDosPedidos += nota.NumerosDosPedidos.Length > 0 ? ", " : "";
                nota.NumerosDosPedidos += numeroPedido;
            }
        }

        /// <summary>
        /// Invoices with no entry in the dictionary get an empty `LancamentoContabilBO`, so
        /// `LancamentoContabil` is never left null.
        /// </summary>
        private void carregaLancamentosContabeis(IEnumerable<NotaFiscalDeFornecedorBO> notas, Dictionary<int, LancamentoContabilBO> lancamentos)
        {
            foreach (var nota in notas)
                nota.LancamentoContabil = lancamentos.ContainsKey(nota.Id) ? lancamentos[nota.Id] : new LancamentoContabilBO();
        }

        #endregion 
    }
}

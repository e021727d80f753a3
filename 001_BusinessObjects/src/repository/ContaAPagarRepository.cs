/*
 * Reads, inserts, updates and deletes payable records through the shared context Db, with some
 * reads going through ContaAPagarDAO instead. Changes are queued with InsertOnSubmit or
 * DeleteOnSubmit and stored only when SubmitChanges runs. Some methods submit at once, some only
 * when submitChanges is true, and ExcluiContasAPagar(string, int) never submits, leaving that to
 * the caller on the same Db. Once CarregaPool has run, ConsultaContaAPagar answers from memory
 * instead of the database. The withheld-tax methods find a note's provisions by six origin strings
 * and refuse to delete any provision that has a paid value.
 */
using Domain.constants;
using Domain.entity;
using Domain.interfaces;
using Domain.proxy;
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using BusinessObjects.dao;
using Domain.bo;
using Domain.factory;

namespace BusinessObjects.repository
{
    public partial class ContaAPagarRepository : RepositoryBase, IContaAPagarRepository
    {
        /// <summary>
        /// Null until CarregaPool sets it. After that, ConsultaContaAPagar reads only this
        /// dictionary, keyed by payable Id.
        /// </summary>
        public Dictionary<int, ContaAPagar> Pool { get; private set; }

        /// <summary>
        /// Replaces the whole pool. Requested ids that are not found are simply absent. An empty id
        /// list gives an empty dictionary rather than null, so every later lookup returns null.
        /// </summary>
        public void CarregaPool(IEnumerable<int> idsContasAPagar)
        {
            Pool = (from c in Db.GetTable<ContaAPagar>()
                    where idsContasAPagar.Contains(c.Id)
                    select c).ToDictionary(c => c.Id);
        }

        public List<ContaAPagar> ListaContasAPagarEntity(IEnumerable<int> idsContasAPagar)
        {
            // Nothing runs until ToList. Ids with no matching payable are skipped silently.
            var lista = from contaAPagar in Db.ContasAPagar
                        where idsContasAPagar.Contains(contaAPagar.Id)
                        select contaAPagar;
            return lista.ToList();
        }

        public List<SubstituicaoDeBaixasDTO.ContaAPagar> ListaContasAPagar(int idFornecedor)
        {
            // Returns every payable of the supplier, whatever its Tipo. It is ordered by due date
            // and then Id, so payables due on the same day keep a fixed order.
            var listaPrev = from contaAPagar in Db.ContasAPagar
                            where contaAPagar.IdFornecedor == idFornecedor
                            orderby contaAPagar.DataVencimento, contaAPagar.Id
                            select new SubstituicaoDeBaixasDTO.ContaAPagar
                            {
                                DataVencimento = contaAPagar.DataVencimento,
                                Id = contaAPagar.Id,
                                NumeroDocumento = contaAPagar.NumeroDocumento,
                                NumeroParcela = contaAPagar.NumeroParcela,
                                Valor = contaAPagar.Valor
                            };
            return listaPrev.ToList();
        }

        public List<SubstituicaoDeBaixasDTO.Baixa> ListaBaixas(int idFornecedor)
        {
            // This is an inner join. A payable with no payment gives no row, and a payable paid in
            // several parts gives one row per payment.
            var listaBaixas = from contaAPagar in Db.ContasAPagar
                              join pagamento in Db.GetTable<PagamentoDeTitulo>() on contaAPagar.Id equals pagamento.IdContaAPagar
                              where contaAPagar.IdFornecedor == idFornecedor
                              select new SubstituicaoDeBaixasDTO.Baixa
                              {
                                  DataPagamento = pagamento.DataPagamento,
                                  Id = pagamento.Id,
                                  IdContaAPagar = pagamento.IdContaAPagar,
                                  IdContaCorrente = pagamento.IdContaCorrente,
                                  IdMovimentacaoFinanceira = pagamento.IdMovimentacaoFinanceira,
                                  ValorPago = pagamento.ValorPago
                              };
            return listaBaixas.ToList();
        }

        public List<PrevisaoDeContaAPagarProxy> ListaPrevisoesDeFornecedor(int idFornecedor)
        {
            // Only payables whose Tipo is "Previsao" are included. The query is handed to
            // montaPrevisoesProxy before it has run.
            var contasAPagar = from contaAPagar in Db.ContasAPagar
                               where contaAPagar.IdFornecedor == idFornecedor && contaAPagar.Tipo == "Previsao"
                               select contaAPagar;
            return montaPrevisoesProxy(contasAPagar);
        }

        public List<ContaAPagar> ListaContasAPagarPorOrigem(List<string> origens, int idOrigem)
        {
            ContaAPagarDAO dao = new ContaAPagarDAO();
            return dao.Lista(origens, idOrigem);
        }

        public ContaAPagar ConsultaContaAPagar(int idContaAPagar)
        {
            if (Pool == null)
            {
                // With no pool loaded, every call reads through a new DAO.
                ContaAPagarDAO dao = new ContaAPagarDAO();
                return dao.Consulta(idContaAPagar);
            }
            else
            {
                // With a pool loaded, the database is never queried. For example, after
                // CarregaPool([5, 7]), asking for 9 returns null even if payable 9 exists.
                if (!Pool.ContainsKey(idContaAPagar))
                    return null;
                else
                    return Pool[idContaAPagar];
            }
        }

        public int ConsultaQuantidadeDePrevisoesVencidas()
        {
            // Counts forecasts due strictly before today. A forecast due today is not counted.
            var lista = from contaAPagar in Db.ContasAPagar
                        where contaAPagar.Tipo == "Previsao" && contaAPagar.DataVencimento < DateTime.Today
                        select contaAPagar.Id;
            return lista.Count();
        }

        /// <summary>
        /// When submitChanges is false, the insert waits for a later SubmitChanges on this Db, so
        /// callers can batch several changes into one submit.
        /// </summary>
        public void SalvaNovaContaAPagar(ContaAPagar contaAPagar, bool submitChanges)
        {
            Db.GetTable<ContaAPagar>().InsertOnSubmit(contaAPagar);
            if (submitChanges)
                Db.SubmitChanges();
        }

        public void SalvaCodigoDeBarras(int idContaAPagar, string codigoDeBarras)
        {
            // An unknown id throws instead of being ignored. The change is submitted at once.
            var contaAPagarEntity = Db.ContasAPagar.Where(c => c.Id == idContaAPagar).FirstOrDefault();
            if (contaAPagarEntity == null)
                throw new Exception("Conta a pagar não encontrada!");
            contaAPagarEntity.CodigoDeBarras = codigoDeBarras;
            Db.SubmitChanges();
        }

        public void Inclui(List<ContaAPagar> contasAPagar)
        {
            // Queues the whole list and stores it in a single submit.
            Db.GetTable<ContaAPagar>().InsertAllOnSubmit(contasAPagar);
            Db.SubmitChanges();
        }

        public void AtualizaProvisoesDeImpostosRetidos(NotaFiscalDeFornecedorBO nota)
        {
            try
            {
                // Each of the six withholding origins can have at most one provision per note.
                // ToDictionary throws if two share an Origem.
                List<string> origens = new List<string>() { "Retenção IR", "Retenção PIS", "Retenção COFINS", "Retenção CSLL", "Retenção ISS", "Retenção INSS" };
                Dictionary<string, ContaAPagar> provisoesRegistradas = new ContaAPagarDAO().Lista(origens, nota.Id).ToDictionary(c => c.Origem);
                ParametrosDasRetencoesDeImpostos parametrosDasRetencoesDeImpostos = new ParametroDeSistemaRepository().ConsultaParametrosDasRetencoesDeImpostos();
                // Uses the agricultural year from the note's accounting entry when that entry
                // exists and its year is nonzero. Otherwise it looks up, or creates, the year for
                // the note's issue date.
                int idAnoAgricolaNota = nota.LancamentoContabil == null || nota.LancamentoContabil.IdAnoAgricola == 0 ? new AnoAgricolaRepository().ConsultaOuCriaAno(nota.DataDeEmissao).Id : nota.LancamentoContabil.IdAnoAgricola;
                foreach (var retencao in nota.Retencoes)
                {
                    ParametrosDasRetencoesDeImpostos.Parametro parametro = parametrosDasRetencoesDeImpostos.ParametroDoImposto(retencao.NomeDoImposto);
                    // The tax name is mapped to an origin, which is the key into the existing
                    // provisions. When no provision exists for that origin, a new one is created
                    // below.
                    string origem = new OrigemDeContaAPagar().OrigemPorNomeDeImpostoRetido(retencao.NomeDoImposto);
                    ContaAPagar contaAPagar = provisoesRegistradas.ContainsKey(origem) ? provisoesRegistradas[origem] : null;
                    // A zero withholding removes the provision. If that provision has any paid
                    // value, the exception stops the method before the final SubmitChanges.
                    if (retencao.Valor == 0)
                    {
                        if (contaAPagar != null)
                        {
                            if (contaAPagar.ValorPago > 0)
                            {
                                throw new Exception(String.Format("Conta a pagar ref. {0} já está paga!", contaAPagar.Origem));
                            }
                            Db.GetTable<ContaAPagar>().DeleteOnSubmit(contaAPagar);
                        }
                    }
                    else
                    {
                        // The supplier comes from the tax parameter, not from the note, and must
                        // exist. Its FormaDeCobranca is passed to the factory.
                        var fornecedor = new ClienteFornecedorRepository().ConsultaClienteFornecedor(parametro.IdFornecedor);
                        if (fornecedor == null)
                        {
                            throw new Exception("Fornecedor não cadastrado!");
                        }
                        if (contaAPagar == null)
                        {
                            contaAPagar = new ContaAPagarFactory().Cria(nota, retencao, parametro, origem, idAnoAgricolaNota, fornecedor.FormaDeCobranca);
                            Db.GetTable<ContaAPagar>().InsertOnSubmit(contaAPagar);
                        }
                        else
                        {
                            // An existing provision is updated in place. Nullable.Value throws if
                            // the note has no IdEmpresa. The notes text is rebuilt, for example
                            // "IR RETIDO NA FONTE <supplier name> - CNPJ <formatted CNPJ>".
                            contaAPagar.DataEmissao = nota.DataDeEmissao;
                            contaAPagar.Valor = retencao.Valor;
                            contaAPagar.ValorPrincipal = retencao.Valor;
                            contaAPagar.IdEmpresa = nota.IdEmpresa.Value;
                            contaAPagar.IdFornecedor = parametro.IdFornecedor;
                            contaAPagar.IdUnidadeDeNegocio = nota.IdUnidadeDeNegocio;
                            contaAPagar.Observacoes = string.Format("{0} RETIDO NA FONTE {1} - CNPJ {2}", retencao.NomeDoImposto, nota.NomeDoFornecedor, nota.CnpjCpfFormatadoDoFornecedor);
                        }
                    }
                }
                // All inserts, updates and deletes queued in the loop are stored together in this
                // one submit.
                Db.SubmitChanges();
            }
            catch (Exception erro)
            {
                // Foreign-key names found in the upper-cased error message become readable
                // messages. Any other error is rethrown unchanged with throw;.
                if (erro.Message.ToUpper().Contains("CONTAAPAGAR_FK01"))
                    throw new Exception("Empresa não cadastrada!");
                if (erro.Message.ToUpper().Contains("CONTAAPAGAR_FK02"))
                    throw new Exception("Fornecedor não cadastrado!");
                if (erro.Message.ToUpper().Contains("CONTAAPAGAR_FK05"))
                    throw new Exception("Ano exercício não cadastrado!");
                if (erro.Message.ToUpper().Contains("CONTAAPAGAR_FK06"))
                    throw new Exception("Unidade de negócio não cadastrada!");
                throw;
            }
        }

        public void ExcluiProvisoesDeImpostosRetidos(NotaFiscalDeFornecedorBO nota)
        {
            // Uses the same six origins. Any paid provision aborts the method before anything is
            // submitted; otherwise all provisions are deleted in one submit.
            List<string> origens = new List<string>() { "Retenção IR", "Retenção PIS", "Retenção COFINS", "Retenção CSLL", "Retenção ISS", "Retenção INSS" };
            List<ContaAPagar> provisoesRegistradas = new ContaAPagarDAO().Lista(origens, nota.Id);
            foreach (ContaAPagar contaAPagar in provisoesRegistradas)
            {
                if (contaAPagar.ValorPago > 0)
                {
                    throw new Exception(String.Format("Conta a pagar ref. {0} já está paga!", contaAPagar.Origem));
                }
                Db.GetTable<ContaAPagar>().DeleteOnSubmit(contaAPagar);
            }
            Db.SubmitChanges();
        }

        public void ExcluiProvisoesDeImpostosRetidos(NotaFiscalDeCompraDTO nota)
        {
            // Does the same as the BO overload, using only nota.Id.
            List<string> origens = new List<string>() { "Retenção IR", "Retenção PIS", "Retenção COFINS", "Retenção CSLL", "Retenção ISS", "Retenção INSS" };
            List<ContaAPagar> provisoesRegistradas = new ContaAPagarDAO().Lista(origens, nota.Id);
            foreach (ContaAPagar contaAPagar in provisoesRegistradas)
            {
                if (contaAPagar.ValorPago > 0)
                {
                    throw new Exception(String.Format("Conta a pagar ref. {0} já está paga!", contaAPagar.Origem));
                }
                Db.GetTable<ContaAPagar>().DeleteOnSubmit(contaAPagar);
            }
            Db.SubmitChanges();
        }

        public void ExcluiContasAPagar(IEnumerable<ContaAPagar> contasAPagar)
        {
            try
            {
                // Deletes every payable in one submit. The catch checks the authorization-item
                // table name before the payment table name.
                Db.GetTable<ContaAPagar>().DeleteAllOnSubmit(contasAPagar);
                Db.SubmitChanges();
            }
            catch (Exception erro)
            {
                if (erro.Message.ToUpper().Contains("ITEMDEAUTORIZACAODEPAGAMENTO"))
                    throw new Exception("Há título(s) com pagamento autorizado!");

                if (erro.Message.ToUpper().Contains("PAGAMENTODETITULO"))
                    throw new Exception("Há título(s) já pagos!");

                throw;
            }
        }

        public void ExcluiContasAPagar(string origem, int idOrigem)
        {
            // Refuses if any payable has a last-payment date. Deletions are only queued, so a
            // caller's later SubmitChanges on this Db stores them.
            List<ContaAPagar> contasAPagar = new ContaAPagarDAO().Lista(origem, idOrigem);
            if (contasAPagar.Any(c => c.DataDoUltimoPagamento != null)) { throw new Exception("Exclusão não permitida porque constam pagamentos!"); }
            Db.GetTable<ContaAPagar>().DeleteAllOnSubmit(contasAPagar);
        }

        public void ExcluiContaAPagar(ContaAPagar contaAPagar, bool submitChanges)
        {
            // When submitChanges is false, the deletion waits for a later SubmitChanges on this
            // Db.
            Db.GetTable<ContaAPagar>().DeleteOnSubmit(contaAPagar);
            if (submitChanges)
                Db.SubmitChanges();
        }

        public void ExcluiIxverencoesDeContasAPagarComNotasFiscaisDeFornecedores(IEnumerable<int> idsContasAPagar)
        {
            // Selects links whose type is "CONTA A PAGAR" and whose IdObjeto is one of the ids.
            // When none match, the method returns without submitting.
            var notasFiscais = from ixverencao in Db.GetTable<IxverencaoDeNotaFiscalDeFornecedor>()
                               where ixverencao.TipoDeIxverencao == "CONTA A PAGAR" && idsContasAPagar.Contains(ixverencao.IdObjeto)
                               select ixverencao;
            List<IxverencaoDeNotaFiscalDeFornecedor> notas = notasFiscais.ToList();
            if (!notas.Any()) { return; }
            Db.GetTable<IxverencaoDeNotaFiscalDeFornecedor>().DeleteAllOnSubmit(notas);
            Db.SubmitChanges();
        }

        public void SalvaTags(Dictionary<int, string> tags1, Dictionary<int, string> tags2)
        {
            // The payables to update are chosen by the keys of both tags1 and tags2.
            var ids = tags1.Keys.Union(tags2.Keys).ToList();
            // Ids with no matching payable are skipped silently. For example, with tags1 {3:"a"}
            // and tags2 {4:"b"}, payable 3 gets only Tag1 "a" and payable 4 gets only Tag2 "b". A
            // null value in either dictionary clears that tag.
            var contas = (from c in Db.ContasAPagar
                          where ids.Contains(c.Id)
                          select c).ToList();
            foreach (ContaAPagar contaAPagar in contas)
            {
                if (tags1.ContainsKey(contaAPagar.Id))
                {
                    contaAPagar.Tag1 = tags1[contaAPagar.Id];
                }
                if (tags2.ContainsKey(contaAPagar.Id))
                {
                    contaAPagar.Tag2 = tags2[contaAPagar.Id];
                }
            }
            Db.SubmitChanges();
        }

        public void VinculaContratoDeFinanciamento(IEnumerable<int> idsContasAPagar, int idContratoDeFinanciamento, bool submitChanges)
        {
            var contasAPagar = from c in Db.GetTable<ContaAPagar>()
                               where idsContasAPagar.Contains(c.Id)
                               select c;
            // Compares the number of matching rows with the number of ids given. A repeated id,
            // such as [1, 1], finds one row against two ids and throws even though the payable
            // exists.
            if (contasAPagar.Count() != idsContasAPagar.Count())
            {
                throw new Exception("Uma ou mais contas a pagar não foram localizadas!");
            }
            foreach (ContaAPagar contaAPagar in contasAPagar)
            {
                contaAPagar.IdContratoDeFinanciamento = idContratoDeFinanciamento;
            }
            // When submitChanges is false, the new links are stored only by a later SubmitChanges
            // on this Db.
            if (submitChanges)
                Db.SubmitChanges();
        }
    }
}

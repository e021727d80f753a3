/*
 * Checks accounting entries and posting dates before they are accepted. Valida for an entry
 * gathers every problem into one text and throws a single exception at the end: same account
 * debited and credited for the full amount, unequal debit and credit totals, missing or
 * non-analytical accounts, cost-center, business-unit and contract rules, and inactive contracts.
 * Repeated messages are kept once by searching the text gathered so far. Valida for a date blocks
 * dates on or before the accounting closing date unless the user's profile holds a given
 * permission.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BusinessObjects.dataContext;
using BusinessObjects.manager;
using BusinessObjects.repository;
using Domain.bo;
using Domain.entity;
using Domain.proxy;
using MySql.Data.MySqlClient;
using BusinessObjects.dao;

namespace BusinessObjects.service
{
    public class LancamentoContabilValidator
    {
        /// <summary>
        /// Used only by the date check, to read the current user's id.
        /// </summary>
        private readonly AppDataContext db = WorkingUnit.GetDb();

        public void Valida(LancamentoContabilBO lancamento)
        {
            // These kinds of entry skip every check below.
            if (lancamento.IsTransferenciaDeSaldo || lancamento.Origem == "EncerramentoDeExercicio" || lancamento.Origem == "Ativação de custos")
            {
                return;
            }

            StringBuilder erros = new StringBuilder();
            // The highest degree in the chart of accounts; only accounts at exactly this degree
            // are accepted as analytical.
            int idGrauAnalisavel = new ContaContabilRepository().ConsultaMaiorGrau();

            // Contract ids are gathered once so that the active contracts are fetched in one query
            // rather than once per line.
            List<int> idsContratos = lancamento.Partidas.Where(p => p.TipoDeVinculo == "Contrato de serviços" && p.IdVinculo.HasValue).Select(p => p.IdVinculo.Value).Distinct().ToList();
            Dictionary<int, ContratoDeServicosProxy> contratosAtivos = idsContratos.Any() ? new ContratoDeServicosRepository().ListaContratosAtivosProxy(idsContratos).ToDictionary(c => c.Id) : new Dictionary<int, ContratoDeServicosProxy>();

            var contaICMSARecuperar = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_ICMS_A_RECUPERAR");
            var contaIPIARecuperar = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_IPI_A_RECUPERAR");

            // An unconfigured parameter gives id 0, so a tax flag is then true only if some line
            // uses account id 0.
            int idContaICMSARecuperar = contaICMSARecuperar == null ? 0 : contaICMSARecuperar.Id;
            int idContaIPIARecuperar = contaIPIARecuperar == null ? 0 : contaIPIARecuperar.Id;

            bool icmsARecuperar = lancamento.Partidas.Any(p => p.IdContaContabil == idContaICMSARecuperar);
            bool ipiARecuperar = lancamento.Partidas.Any(p => p.IdContaContabil == idContaIPIARecuperar);


            // The same-account check is skipped for apportionment, payroll and processing origins,
            // and whenever a recoverable ICMS or IPI account appears.
            if(!lancamento.IsTransferenciaDeSaldo && lancamento.Origem != "Rateio" && lancamento.Origem != "RateioPorCapacidade" &&
               lancamento.Origem != "Folha Pgto" && lancamento.Origem != "Beneficiamento" && !icmsARecuperar && !ipiARecuperar)
            {
                //Se o débito for igual ao crédito, significa que este lançamento não é de baixa.
                //Portanto, é necessário validar a partida dobrada.
                var contasDebitadas = lancamento.Partidas.Where(p => p.ValorDebito.HasValue && p.ValorDebito == lancamento.Valor).Select(p => p.IdContaContabil).Distinct();
                // Only lines whose value equals the whole entry value are compared: for an entry
                // of 100, account 5 debited 100 and credited 100 is flagged, while debited and
                // credited 60 each is not.
                var contasCreditadas = lancamento.Partidas.Where(p => p.ValorCredito.HasValue && p.ValorCredito == lancamento.Valor).Select(p => p.IdContaContabil).Distinct();
                var contasComuns = contasDebitadas.Intersect(contasCreditadas);

                if(contasComuns.Any())
                {
                    erros.AppendLine("Utilização da mesma conta contábil a débito e a crédito!");
                }
            }

            // Null values are ignored, so an entry with no lines gives 0 and 0 and passes.
            decimal debitos = lancamento.Partidas.Where(p => p.ValorDebito.HasValue).Select(p => p.ValorDebito.Value).Sum();
            decimal creditos = lancamento.Partidas.Where(p => p.ValorCredito.HasValue).Select(p => p.ValorCredito.Value).Sum();
            // Opening-balance entries may be unbalanced.
            if (debitos != creditos && lancamento.Origem != "ImplantacaoDeSaldo")
            {
                erros.AppendLine("Total de débitos não corresponde ao total de créditos!");
            }

            ContaContabilRepository contas = new ContaContabilRepository();
            foreach (LancamentoContabilBO.Partida partida in lancamento.Partidas)
            {
                // The account is read once per line, so a long entry makes one call for each of
                // its lines.
                var conta = contas.ConsultaConta(partida.IdContaContabil);
                if (conta == null)
                {
                    string script = String.Format("A conta {0} não existe!", partida.CodigoReduzidoDaContaContabil);
                    // Checking the text gathered so far keeps the message once when several lines
                    // use the same missing account.
                    if (!erros.ToString().Contains(script))
                    {
                        erros.AppendLine(script);
                    }
                }
                else if (conta.Grau != idGrauAnalisavel)
                {
                    string scriptGrau = String.Format("A conta {0} não é analítica!", conta.Nome);
                    if (!erros.ToString().Contains(scriptGrau))
                    {
                        erros.AppendLine(scriptGrau);
                    }
                }
                else
                {
                    // The checks in this branch run in order; the first failure records its
                    // message and continue moves on to the next line, so later checks are not run
                    // for that line.
                    if (!conta.ExigeCentroDeCustos && partida.IdCentroDeCustos != null && partida.IdCentroDeCustos > 0)
                    {
                        string scriptCC = String.Format("A conta {0} não aceita centro de custos!", conta.Nome);
                        if (erros.ToString().Contains(scriptCC))
                        {
                            continue;
                        }
                        erros.AppendLine(scriptCC);
                        continue;
                    }
                    if (!conta.ExigeCentroDeCustos && !conta.ExigeUnidadeDeNegocios && partida.IdVinculo != null && partida.IdVinculo > 0 && partida.TipoDeVinculo == "Contrato de serviços")
                    {
                        string scriptContrato = String.Format("A conta {0} não aceita contrato!", conta.Nome);
                        if (erros.ToString().Contains(scriptContrato))
                        {
                            continue;
                        }
                        erros.AppendLine(scriptContrato);
                        continue;
                    }
                    // A missing cost center is allowed when the line has a nonzero link of any
                    // type other than "Item NF Fornecedor".
                    if (conta.ExigeCentroDeCustos && (partida.IdCentroDeCustos == null || partida.IdCentroDeCustos == 0) && !(partida.TipoDeVinculo != "Item NF Fornecedor" && partida.IdVinculo != null && partida.IdVinculo != 0))
                    {
                        string scriptCC = String.Format("A conta {0} exige centro de custos!", conta.Nome);
                        if (erros.ToString().Contains(scriptCC))
                        {
                            continue;
                        }
                        erros.AppendLine(scriptCC);
                        continue;
                    }

                    // Both parameters are read again for every line that gets this far.
                    var contabilizaAdiantamentosPorRegimeDeCaixa = new ParametroDeSistemaRepository().ValorDeParametroAsBool("INCLUIR_ADIANTAMENTOS_NO_RESULTADO_REGIME_DE_CAIXA");
                    var idContaAdiantamentosAFornecedores = new ParametroDeSistemaRepository().ValorDeParametroAsInt("CONTA_CONTABIL_ADIANTAMENTOS_A_FORNECEDORES");


                    // The parameter value is compared with the line's reduced account code as it
                    // stands.
                    if (conta.ExigeUnidadeDeNegocios ||
                        (contabilizaAdiantamentosPorRegimeDeCaixa && partida.CodigoReduzidoDaContaContabil == idContaAdiantamentosAFornecedores))
                    {
                        // Either a business unit or a cost center satisfies this rule.
                        if ((partida.IdUnidadeDeNegocios == null || partida.IdUnidadeDeNegocios == 0) && (partida.IdCentroDeCustos == null || partida.IdCentroDeCustos == 0))
                        {
                            string scriptUN = String.Format("A conta {0} exige unidade de negócios!", conta.Nome); //Isso pode acontecer quando o título que está sendo pago é de adiantamento, porém não foi informada a unidade de negócios
                            if (erros.ToString().Contains(scriptUN))
                            {
                                continue;
                            }
                            erros.AppendLine(scriptUN);
                            continue;
                        }
                    }
                    if (partida.TipoDeVinculo == "Contrato de serviços" && partida.IdVinculo != null)
                    {
                        // Ids not returned by the active-contract query fail here, whether the
                        // contract is missing or inactive.
                        if (!contratosAtivos.ContainsKey(partida.IdVinculo.Value))
                        {
                            string scriptError = String.Format("O contrato {0} não existe ou está inativo!", partida.IdVinculo.Value);
                            if (!erros.ToString().Contains(scriptError))
                            {
                                erros.AppendLine(scriptError);
                            }
                        }
                    }
                }
            }

            // All collected messages are thrown together, one per line of the exception text.
            if (erros.Length > 0)
            {
                throw new Exception(erros.ToString());
            }
        }

        /// <summary>
        /// DateTime.MinValue counts as no date and passes. Only dates strictly after the closing
        /// date pass freely: with a closing date of 31/01, 01/02 passes while 31/01 itself goes on
        /// to the permission check.
        /// </summary>
        public void Valida(DateTime dataDeReferencia)
        {
            if (DateTime.Compare(dataDeReferencia, DateTime.MinValue) == 0)
            {
                return;
            }

            ParametroDeSistemaBO parametro = new ParametroDeSistemaRepository().ConsultaParametro("DATA_FECHAMENTO_CONTABIL");
            if (parametro == null)
            {
                throw new Exception("Data de encerramento contábil não encontrada!");
            }

            if (DateTime.Compare(dataDeReferencia, parametro.ValorAsDateTime) > 0)
            {
                return;
            }

            // For a closed date the user needs a profile, and that profile needs permission 703;
            // lacking either gives the same "already closed" message.
            int? idPerfil = new UsuarioRepository().ConsultaIdPerfilDeUsuario(db.IdUsuario);
            if (idPerfil == null)
            {
                throw new Exception(String.Format("A contabilidade de {0} já está encerrada!", dataDeReferencia.ToString("dd/MM/yyyy")));
            }

            PermissaoPorFuncionalidadeBO permissao = new PermissaoPorFuncionalidadeRepository().ConsultaPermissao((int)idPerfil, 703);
            if (permissao == null)
            {
                throw new Exception(String.Format("A contabilidade de {0} já está encerrada!", dataDeReferencia.ToString("dd/MM/yyyy")));
            }
        }
    }
}

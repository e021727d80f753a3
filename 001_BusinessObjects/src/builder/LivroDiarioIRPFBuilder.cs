/*
 * Builds the IRPF daily journal DTO from a filter. The opening and closing terms come from stored
 * document templates, with placeholders filled from the single selected company. The header
 * describes the selected companies and the period, and the entries from recuperaPartidas are
 * grouped into per-day movements with debit and credit totals. All three text parts look up the
 * companies separately, and only the entries query loads journal lines.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.dto;
using System.Linq;
using BusinessObjects.repository;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.builder
{
    public partial class LivroDiarioIRPFBuilder : BuilderBase
    { 
        public LivroDiarioIRPFDTO MontaLivroDiario(FiltroDoLivroDiarioIRPFDTO filtro)
        {
            // Raises the command timeout on the shared Db to 300 before any repository or entry
            // query runs in this build.
            Db.CommandTimeout = 300;            

            LivroDiarioIRPFDTO livroDiario = new LivroDiarioIRPFDTO();
            livroDiario.IncluirTermosDeAberturaEEncerramento = filtro.IncluirTermosDeAberturaEEncerramento;
            // Either term may be null, when more than one company is selected or its template is
            // missing.
            livroDiario.TermoDeAbertura = montaTermoDeAbertura(filtro);
            livroDiario.TermoDeEncerramento = montaTermoDeEncerramento(filtro);
            livroDiario.Cabecalho = montaCabecalho(filtro);

            var queryPartidas = recuperaPartidas(filtro);

            carregaMovimentos(livroDiario, queryPartidas);
            return livroDiario;
        }

        private string montaTermoDeAbertura(FiltroDoLivroDiarioIRPFDTO filtro)
        {
            List<EmpresaBO> empresas = new EmpresaRepository().ListaEmpresasDistintas(filtro.IdsEmpresas);
            
            // A term names one taxpayer, so a selection spanning several distinct companies
            // produces no term at all.
            if (empresas.Count > 1)
                return null;

            ModeloDeDocumento modelo = new ModeloDeDocumentoRepository().ConsultaModelo("TERMO DE ABERTURA DIÁRIO IRPF", "TERMO DE ABERTURA DIÁRIO IRPF");

            if (modelo==null)
                return null;

            EmpresaBO empresa = empresas.First();


            // Fails only when the template actually uses the address placeholder; otherwise a
            // missing address is tolerated and that replacement is skipped below.
            if (modelo.Texto.Contains("[Endereço do Contribuinte]") && empresa.EnderecoDaSede == null)
                throw new Exception("Endereço do domicílio (sede) do contribuinte não consta no cadastro!");
            

            string texto = modelo.Texto;
            // Each Replace returns a new string, so every placeholder occurrence is substituted in
            // sequence; placeholders absent from the template are simply left untouched.
            texto = texto.Replace("[CPF do Contribuinte]", empresa.CnpjCpf);
            texto = texto.Replace("[Data de Emissão Por Extenso]", DateTime.Today.ToStringWithMonthName());            
            if (empresa.EnderecoDaSede != null)
                texto = texto.Replace("[Endereço do Contribuinte]", empresa.EnderecoDaSede.EnderecoComMunicipioEEstado);
            texto = texto.Replace("[Nome do Contribuinte]", empresa.RazaoSocial);
            texto = texto.Replace("[Periodo]", new PeriodoDTO(filtro.DataInicial,filtro.DataFinal).Descricao);
            return texto;
        }

        /// <summary>
        /// Same steps as the opening term, but with the closing-term template.
        /// </summary>
        private string montaTermoDeEncerramento(FiltroDoLivroDiarioIRPFDTO filtro)
        {
            List<EmpresaBO> empresas = new EmpresaRepository().ListaEmpresasDistintas(filtro.IdsEmpresas);
            
            if (empresas.Count > 1)
                return null;

            ModeloDeDocumento modelo = new ModeloDeDocumentoRepository().ConsultaModelo("TERMO DE ENCERRAMENTO DIÁRIO IRPF", "TERMO DE ENCERRAMENTO DIÁRIO IRPF");

            if (modelo == null)
                return null;

            EmpresaBO empresa = empresas.First();


            if (modelo.Texto.Contains("[Endereço do Contribuinte]") && empresa.EnderecoDaSede == null)
                throw new Exception("Endereço do domicílio (sede) do contribuinte não consta no cadastro!");


            string texto = modelo.Texto;
            texto = texto.Replace("[CPF do Contribuinte]", empresa.CnpjCpf);
            texto = texto.Replace("[Data de Emissão Por Extenso]", DateTime.Today.ToStringWithMonthName());
            if (empresa.EnderecoDaSede != null)
                texto = texto.Replace("[Endereço do Contribuinte]", empresa.EnderecoDaSede.EnderecoComMunicipioEEstado);
            texto = texto.Replace("[Nome do Contribuinte]", empresa.RazaoSocial);
            texto = texto.Replace("[Periodo]", new PeriodoDTO(filtro.DataInicial, filtro.DataFinal).Descricao);
            return texto;
        }

        private LivroDiarioIRPFDTO.CabecalhoClass montaCabecalho(FiltroDoLivroDiarioIRPFDTO filtro)
        {
            LivroDiarioIRPFDTO.CabecalhoClass cabecalho = new LivroDiarioIRPFDTO.CabecalhoClass();

            List<EmpresaBO> empresas = new EmpresaRepository().ListaEmpresasDistintas(filtro.IdsEmpresas).ToList();

            // Up to three companies are all described as "CnpjCpf - RazaoSocial" and passed to
            // FromList with ", ".
            if (empresas.Count <= 3)
            {
                var empresasDescrita = empresas.Select(e => e.CnpjCpf + " - " + e.RazaoSocial).ToList();
                cabecalho.NomeDaEmpresa = empresasDescrita.FromList(", ");
            }
            else
            {
                // With five companies, only the first description is kept, giving "<CnpjCpf> -
                // <RazaoSocial> e outras".
                string list = empresas.Select(e => e.CnpjCpf + " - " + e.RazaoSocial).FirstOrDefault();

                cabecalho.NomeDaEmpresa = string.Format("{0} e outras", list);
            }

            cabecalho.DataInicial = filtro.DataInicial;
            cabecalho.DataFinal = filtro.DataFinal;

            return cabecalho;
        }


        private void carregaMovimentos(LivroDiarioIRPFDTO livroDiario, IQueryable<LivroDiarioIRPFDTO.Partida> queryPartidas)
        {
            livroDiario.Movimentos = new List<LivroDiarioIRPFDTO.MovimentoDoDia>();
            // ToLookup runs the query once and groups entries by Data, so there is one movement
            // per distinct date, in the order the dates first appear.
            var movimentos = queryPartidas.ToLookup(p => p.Data);

            foreach (var movimentoDoDia in movimentos)
            {
                var movimento = new LivroDiarioIRPFDTO.MovimentoDoDia();
                livroDiario.Movimentos.Add(movimento);
                movimento.Data = movimentoDoDia.Key;
                // Every entry in a group shares the same Data, so ordering by IdLancamentoBaixa is
                // what actually orders the day's entries.
                movimento.Partidas = movimentoDoDia.OrderBy(p => p.Data).ThenBy(p => p.IdLancamentoBaixa).ToList();
                // Null amounts are skipped rather than counted as zero; debits of 100, null and 50
                // total 150.
                movimento.ValorDebito = movimento.Partidas.Where(p => p.ValorDebito.HasValue).Sum(p => p.ValorDebito.Value);
                movimento.ValorCredito = movimento.Partidas.Where(p => p.ValorCredito.HasValue).Sum(p => p.ValorCredito.Value);
            }
        }
    }    
}

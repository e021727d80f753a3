/*
 * Recomputes the stored gross-revenue figures on the tax and fixed-cost rows of one budget version
 * from that version's revenue rows, and saves each row. Taxes take the revenue pooled across all
 * lavouras of the same crop on the same farm. Fixed costs take only their own lavoura's revenue.
 * Both rebuilds return false at the first failed save and leave the rows already saved in place.
 */
using System;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using BusinessObjects.service;
using Domain.bo;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.manager
{
    public partial class OrcamentoAgricolaManager
    {
        private static bool rebuildImpostos(int idVersao)
        {
            var db = WorkingUnit.GetDb();
            var versao = GenericDAO<VersaoDeOrcamentoAgricola>.Get(idVersao);
            
            // Farms are found through talhões, so a lavoura whose talhão is not in this list gets
            // no tax update.
            var lavouras = new LavouraDAO().Lista(db, versao.IdAnoAgricola);
            
            var talhoes = new TalhaoDAO().ListaTalhoesDoAnoAgricola(versao.IdAnoAgricola).ToList();

            var versaoImpostos = ImpostoDeLavouraDAO.GetImpostos(versao.Id).ToList();
            
            var receitas = db.GetTable<ReceitaDeLavoura>().Where(receita => receita.IdVersao == versao.Id).ToList();

            var fazendasPresentes = talhoes.Select(c => c.IdFazenda).Distinct();
            foreach (var idFazenda in fazendasPresentes)
            {
                var talhoesDaFazenda = talhoes.Where(c => c.IdFazenda == idFazenda).ToList();
                var lavourasDaFazenda = lavouras.Where(c => talhoesDaFazenda.Any(t => t.Id == c.IdTalhao)).ToList();
                var culturas = lavourasDaFazenda.Select(c => c.IdCultura).Distinct();
                
                foreach (var idCultura in culturas)
                {
                    var idsLavouras = lavourasDaFazenda.Where(c => c.IdCultura == idCultura).Select(c => c.Id).ToList();
                    // This sum is per farm and crop, not per lavoura: two lavouras of one crop on
                    // one farm with revenues 300 and 700 both get 1000 on their tax rows.
                    var receitaBruta = receitas.Where(c => idsLavouras.Contains(c.IdLavoura)).Sum(c => c.ReceitaBruta);

                    foreach (var idLavoura in idsLavouras)
                    {
                        var impostos = versaoImpostos.Where(c => c.IdLavoura == idLavoura).ToList();
                        foreach (var imposto in impostos)
                        {
                            imposto.ReceitaBruta = receitaBruta;
                            calculaImpostoDeLavoura(imposto);
                            var salvo = GenericDAO<ImpostoDeLavoura>.Save(imposto);
                            if (salvo.HasErrors) return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Dividing by 1,000,000 reads each of the three factors as a percentage: revenue 100000,
        /// rate 2, base 50 and sales 100 give 100000*2*50*100/1000000 = 1000.
        /// </summary>
        private static void calculaImpostoDeLavoura(ImpostoDeLavoura impostoDeLavoura)
        {
            impostoDeLavoura.ValorDoImposto = 
                impostoDeLavoura.ReceitaBruta * impostoDeLavoura.Aliquota * impostoDeLavoura.PercBaseDeCalculo * impostoDeLavoura.PercDasVendas /
                1000000;
        } 
                
        private static bool rebuildCustosFixosDeLavoura(int idVersao)
        {
            var db = WorkingUnit.GetDb();
            var versao = GenericDAO<VersaoDeOrcamentoAgricola>.Get(idVersao);

            // Unlike the tax rebuild, lavouras are not limited to farms found through talhões.
            var lavouras = new LavouraDAO().Lista(db).Where(lavoura => lavoura.IdAnoAgricola == versao.IdAnoAgricola).ToList();
            var versaoCustosFixos = db.GetTable<CustoFixoDeLavoura>()
                .Where(custo => custo.IdVersao == versao.Id).ToList();
            var versaoReceitas = db.GetTable<ReceitaDeLavoura>().Where(receita => receita.IdVersao == versao.Id).ToList();
            
            foreach (var lavoura in lavouras)
            {
                // This sum covers only this lavoura's revenue rows and is 0 when it has none.
                var receitaBruta = versaoReceitas.Where(c => c.IdLavoura == lavoura.Id).Sum(c => c.ReceitaBruta);
                foreach (var custo in versaoCustosFixos.Where(c => c.IdLavoura == lavoura.Id))
                {
                    // Only the revenue field is set here; no cost value is recalculated before
                    // saving.
                    custo.ReceitaBruta = receitaBruta;
                    var salvo = GenericDAO<CustoFixoDeLavoura>.Save(custo);
                    if (salvo.HasErrors) return false;
                }
            } 
            
            return true;
        }
    }
}

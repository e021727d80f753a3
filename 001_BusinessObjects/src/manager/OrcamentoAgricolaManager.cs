/*
 * Builds the option lists and the current selection for the agricultural budget filter. It loads
 * years, companies, farms and crops from repositories and DAOs, and marks each company, farm and
 * crop as checked when its id is in the incoming filter. It echoes the filter back with display
 * names for the year, a single farm and a single crop. The database handle from WorkingUnit is
 * used only for the crop-field and crop queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using System.Data.Linq;
using System.Data;
using Domain.service;
using System.Web;
using BusinessObjects.repository;

namespace BusinessObjects.manager
{
    public partial class OrcamentoAgricolaManager
    {


        /// <summary>
        /// The IdsEmpresas, IdsFazendas and IdsCulturas collections of filtro are read with
        /// Contains and Count, so they must not be null.
        /// </summary>
        public static FiltroOrcamentoAgricolaDTO GetFiltro(FiltroOrcamentoAgricolaDTO.FiltroDTO filtro)
        {
            var db = WorkingUnit.GetDb();
            var dto = new FiltroOrcamentoAgricolaDTO();

            // Years are sorted by their formatted text, newest first when the formats share one
            // layout.
            var listaDeAnosAgricola = new AnoAgricolaRepository().ListaAnos().OrderByDescending(c => c.AnoFormatado).ToList();
            dto.Anos = new List<FiltroOrcamentoAgricolaDTO.AnoDTO>();
            foreach (AnoAgricolaBO ano in listaDeAnosAgricola)
            {
                dto.Anos.Add(new FiltroOrcamentoAgricolaDTO.AnoDTO() { Id = ano.Id, Nome = ano.AnoFormatado });
            }

            dto.Safras = new List<string>();
            // Crop seasons are a fixed list rather than data read from the database; "Todas"
            // stands for all seasons.
            dto.Safras.AddRange(new string[] { "Todas", "VERÃO", "SAFRINHA", "INVERNO" });

            //Empresas
            var listaDeEmpresas = new EmpresaRepository().ListaEmpresas().OrderBy(c => c.Nome).ToList();
            dto.Empresas = new List<FiltroOrcamentoAgricolaDTO.EmpresaDTO>();
            foreach (EmpresaBO emp in listaDeEmpresas)
            {
                dto.Empresas.Add(new FiltroOrcamentoAgricolaDTO.EmpresaDTO()
                {
                    Id = emp.Id,
                    Nome = emp.Nome,
                    IsChecked = filtro.IdsEmpresas.Contains(emp.Id)
                });
            }

            //Fazendas
            var listaDeFazenda = new FazendaDAO().Lista().OrderBy(c => c.Nome).ToList();
            dto.Fazendas = new List<FiltroOrcamentoAgricolaDTO.FazendaDTO>();
            foreach (Fazenda faz in listaDeFazenda)
            {
                dto.Fazendas.Add(new FiltroOrcamentoAgricolaDTO.FazendaDTO()
                {
                    Id = faz.Id,
                    IdEmpresa = faz.IdEmpresa,
                    Nome = faz.Nome,
                    IsChecked = filtro.IdsFazendas.Contains(faz.Id)
                });
            }

            //Lavoura
            var listaDeLavoura = new LavouraDAO().Lista(db);

            var listaDeCulturas = CulturaDAO.GetAll(db).OrderBy(c => c.Nome).ToList();
            dto.Culturas = new List<FiltroOrcamentoAgricolaDTO.CulturaDTO>();
            foreach (Cultura cultura in listaDeCulturas)
            {
                // There is one entry per crop field, so ids can repeat. For example, two fields of
                // the same crop on farm 5 give the list [5, 5].
                var idsFazendas = listaDeLavoura.Where(c => c.IdCultura == cultura.Id).Select(d => d.IdFazenda).ToList();
                var safras = listaDeLavoura.Where(c => c.IdCultura == cultura.Id).Select(d => d.Safra).ToList();
                // "Todas" is appended after the field seasons, so it also counts as a season for
                // every listed crop.
                safras.Add("Todas");
                var idsAno = listaDeLavoura.Where(c => c.IdCultura == cultura.Id).Select(d => d.IdAnoAgricola).ToList();

                // A crop with no crop fields is left out of the options, even if the incoming
                // filter checked it.
                if (idsFazendas.Count > 0)
                {
                    dto.Culturas.Add(new FiltroOrcamentoAgricolaDTO.CulturaDTO()
                    {
                        Id = cultura.Id,
                        IdsFazendas = idsFazendas,
                        Safras = safras,
                        IdsAnos = idsAno,
                        Nome = cultura.Nome,

                        IsChecked = filtro.IdsCulturas.Contains(cultura.Id)
                    });
                }


            }

            dto.Filtro = new FiltroOrcamentoAgricolaDTO.FiltroDTO();
            dto.Filtro.IdAno = filtro.IdAno;
            dto.Filtro.Safra = filtro.Safra;
            dto.Filtro.IdsEmpresas = filtro.IdsEmpresas;
            dto.Filtro.IdsFazendas = filtro.IdsFazendas;
            dto.Filtro.IdsCulturas = filtro.IdsCulturas;
            dto.Filtro.IsOperacional = filtro.IsOperacional;

            //Gerando os NOMES do filtro
            dto.Filtro.NomeAno = dto.Anos.FirstOrDefault(c => c.Id == dto.Filtro.IdAno).Nome;
            // The suffix is added only when exactly one farm is selected. For example, ids [7]
            // give " - " plus farm 7's name, while [7, 9] give an empty string. The farm id must
            // be among the listed farms.
            dto.Filtro.NomeFazenda = dto.Filtro.IdsFazendas.Count == 1 ? " - " + dto.Fazendas.FirstOrDefault(c => c.Id == dto.Filtro.IdsFazendas.First()).Nome : string.Empty;
            // The single crop id must be one of the crops kept above, or reading Nome throws.
            dto.Filtro.NomeCultura = dto.Filtro.IdsCulturas.Count == 1 ? " - " + dto.Culturas.FirstOrDefault(c => c.Id == dto.Filtro.IdsCulturas.First()).Nome : string.Empty;

            return dto;
        }
    }
}

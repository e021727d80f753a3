/*
 * Lists, loads, validates, saves and deletes Lavoura records, and reads and writes the system
 * parameters that control their units and adjustment coefficient. Most methods get their data
 * context from WorkingUnit.GetDb() and read through LavouraDAO, then shape the results into DTOs
 * for a listing or an edit form. Saving copies the form DTO onto the entity and builds or updates
 * a linked CentroDeCusto. The culture must have related stock items, and the cost center is saved
 * before the Lavoura so its Id can be stored on it. Deleting removes the Lavoura and then its cost
 * center. Area checks compare summed Lavoura areas on a Talhao with its AreaUtil.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.repository;
using Domain.entity;
using Domain.adapter;
using BusinessObjects.dataContext;
using Domain.dto;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.manager
{
    /// <summary>
    /// Creates its DAOs and repositories on each call and keeps no fields, so instances hold no
    /// state between calls.
    /// </summary>
    public class LavouraManager
    {
        /// <summary>
        /// Builds the listing rows. An idAnoAgricola of zero or less, or a null or empty safra,
        /// leaves that filter off. Filtering and ordering by CodigoDoTalhao run in memory over the
        /// full list that LavouraDAO returns.
        /// </summary>
        public List<LavouraDTO> Lista(int idAnoAgricola, string safra)
        {
            AppDataContext dataContext = WorkingUnit.GetDb();
            List<LavouraDTO> lavoursDTO = new List<LavouraDTO>();

            IEnumerable<Lavoura> lavouras = (from lavoura in new LavouraDAO().Lista(dataContext)
                                            select lavoura);

            if (idAnoAgricola > 0)
                lavouras = lavouras.Where(c => c.IdAnoAgricola == idAnoAgricola);

            if (!string.IsNullOrEmpty(safra))
                lavouras = lavouras.Where(c => c.Safra == safra);

            lavouras = lavouras.OrderBy(c => c.CodigoDoTalhao);

            foreach (Lavoura lavoura in lavouras)
            {
                LavouraDTO lavDTO = new LavouraDTO();
                lavDTO.IdEmpresa = lavoura.IdEmpresa;
                lavDTO.IdLavoura = lavoura.Id;
                lavDTO.IdTalhao = lavoura.IdTalhao;
                lavDTO.Area = lavoura.Area;
                lavDTO.DataDePlantioInicial = lavoura.DataDePlantioInicial;
                lavDTO.DataDePlantioFinal = lavoura.DataDePlantioFinal;
                lavDTO.DataMedia = lavoura.DataMedia;
                lavDTO.CodigoTalhao = lavoura.CodigoDoTalhao;
                lavDTO.NomeCultura = lavoura.NomeDaCultura;
                lavDTO.NomeVariedade = lavoura.NomeDaVariedade;
                lavDTO.OrdemDePlantio = lavoura.OrdemDePlantio;
                lavDTO.Produtividade = lavoura.Produtividade;
                lavDTO.Producao = lavoura.Producao;
                lavDTO.ProdutividadeEfetiva = lavoura.ProdutividadeEfetiva;
                lavDTO.NomeDaFazenda = lavoura.NomeDaFazenda;
                lavDTO.Situacao = lavoura.Situacao;
                // Shows the code once when code and name match. For example, code "A1" with name
                // "A1" gives "A1", and code "A1" with name "Norte" gives "A1 - Norte".
                lavDTO.CodigoENomeTalhao = lavoura.CodigoDoTalhao == lavoura.NomeDoTalhao ? lavoura.CodigoDoTalhao : lavoura.CodigoDoTalhao + " - " + lavoura.NomeDoTalhao;

                lavDTO.PercentagemColhida = lavoura.PercentagemColhida;

                lavoursDTO.Add(lavDTO);
            }

            return lavoursDTO;
        }

        /// <summary>
        /// Returns every Lavoura from the DAO, unfiltered and unordered.
        /// </summary>
        public List<Lavoura> Lista()
        {
            AppDataContext dataContext = WorkingUnit.GetDb();

            return new LavouraDAO().Lista(dataContext);
        }

        /// <summary>
        /// Passes both ids straight to the DAO overload, without taking a context from WorkingUnit
        /// here.
        /// </summary>
        public List<Lavoura> Lista(int idAnoAgricola, int idFazenda)
        {
            return new LavouraDAO().Lista(idAnoAgricola, idFazenda);
        }

        public Lavoura Consulta(int idLavoura)
        {
            return new LavouraDAO().Consulta(WorkingUnit.GetDb(), idLavoura);
        }

        /// <summary>
        /// Builds the edit form for both new and existing records. lavoura is used without a null
        /// check. When its Id is zero or less it is treated as new, and the form gets default
        /// values instead of stored ones.
        /// </summary>
        public EditaLavouraDTO Consulta(int idLavoura, int idAnoAgricola, string safra)
        {
            EditaLavouraDTO editaLavouraDTO = new EditaLavouraDTO();
            AppDataContext dataContext = WorkingUnit.GetDb();

            List<Lavoura> lavouras = new LavouraDAO().Lista(dataContext);
            Lavoura lavoura = new LavouraDAO().Consulta(dataContext, idLavoura);
            string unidadeDeArea = new ParametroDeSistemaRepository().ValorDeParametro("UNIDADE_DE_AREA");
            List<Talhao> talhoes = new TalhaoDAO().ListaTalhoesDoAnoAgricola(idAnoAgricola)
                                                                  .OrderBy(c => c.Codigo).ToList();

            editaLavouraDTO.Talhoes = new List<EditaLavouraDTO.TalhaoDTO>();
            foreach (var talhao in talhoes) // verifica a disponibilidade de talhao para criacao de uma nova lavoura
            {
                // Sums the area already taken on this plot in the same safra and year, and the
                // Lavoura being edited is counted too. With AreaUtil 100 and Lavouras of 30 and
                // 45, AreaDisponivel is 25. It can go negative if the plot is over-allocated.
                decimal area = lavouras.Where(c => c.IdTalhao == talhao.Id && c.Safra == safra && c.IdAnoAgricola == idAnoAgricola)
                                                                             .Sum(c => c.Area);

                editaLavouraDTO.Talhoes.Add(new EditaLavouraDTO.TalhaoDTO
                {
                    IdTalhao = talhao.Id,
                    Codigo = talhao.Codigo,
                    NomeTalhao = talhao.Nome,
                    Nome = talhao.Codigo + " - " + talhao.Nome + " - " + talhao.AreaUtil.Formatted() + " " + unidadeDeArea,
                    AreaDisponivel = talhao.AreaUtil - area,
                    IdFazenda = talhao.IdFazenda
                });
            }

            // The two crop types are fixed. "COMERCIAL" comes first, so it becomes the default for
            // a new Lavoura.
            editaLavouraDTO.TiposDeCultura = new List<string>();
            editaLavouraDTO.TiposDeCultura.Add("COMERCIAL");
            editaLavouraDTO.TiposDeCultura.Add("COBERTURA");

            List<Cultura> culturas = CulturaDAO.GetAll(dataContext)
                                                .Where(c => c.Ativo)
                                                .OrderBy(c => c.Nome).ToList();

            editaLavouraDTO.Culturas = new List<EditaLavouraDTO.CulturaDTO>();
            foreach (var cul in culturas)
            {
                editaLavouraDTO.Culturas.Add(new EditaLavouraDTO.CulturaDTO
                {
                    IdCultura = cul.Id,
                    Nome = cul.Nome,
                    IsComercial = cul.Comercial == 1,
                    IsCobertura = cul.Cobertura == 1
                });
            }

            // Only active varieties are offered, ordered by name.
            List<Variedade> variedades = BusinessObjects.dao.GenericDAO<Variedade>.GetAll()
                                                                                   .Where(c => c.Ativo)
                                                                                   .OrderBy(c => c.Nome).ToList();
            editaLavouraDTO.Variedades = new List<EditaLavouraDTO.VariedadeDTO>();
            // A blank variety with Id 0 is put at the head of the list. A new Lavoura therefore
            // defaults to no variety, and a stored null IdVariedade also maps to this 0 entry.
            editaLavouraDTO.Variedades.Add(new EditaLavouraDTO.VariedadeDTO
            {
                IdVariedade = 0,
                IdCultura = 0,
                Nome = " ",
            });
            foreach (var variedade in variedades)
            {
                editaLavouraDTO.Variedades.Add(new EditaLavouraDTO.VariedadeDTO
                {
                    IdVariedade = variedade.Id,
                    IdCultura = variedade.IdCultura,
                    Nome = variedade.Nome
                });
            }

            AnoAgricolaBO anoAgricola = new AnoAgricolaRepository().ConsultaAno(idAnoAgricola);
            Fazenda fazenda = new Fazenda();
            // With no farm set, an empty Fazenda is kept, so NomeFazenda takes its default. Single
            // throws if no farm, or more than one, matches the id.
            if (lavoura.IdFazenda > 0)
                fazenda = dataContext.Fazendas.Cast<Fazenda>().Single(f => f.Id == lavoura.IdFazenda);

            // Falls back to the first plot, which is the same plot a new Lavoura gets as IdTalhao,
            // so the code and name shown match it. With no plots, both stay empty strings.
            Talhao talhaoDaLavoura = talhoes.Where(t => t.Id == lavoura.IdTalhao).FirstOrDefault();
            if (talhaoDaLavoura == null)
                talhaoDaLavoura = talhoes.FirstOrDefault();

            // A new Lavoura gets cleared dates, zero area, order, population and Pms, and the
            // first crop type, culture and variety. If no culture is active, FirstOrDefault yields
            // null and reading IdCultura throws. Germinacao is copied whatever the Id.
            editaLavouraDTO.Lavoura = new EditaLavouraDTO.LavouraDTO
            {
                IdLavoura = lavoura.Id,
                IdAnoAgricola = anoAgricola.Id,
                NomeAnoAgricola = anoAgricola.AnoFormatado,
                Safra = lavoura.Id > 0 ? lavoura.Safra : safra,
                DataDePlantioInicial = lavoura.Id <= 0 ? null : lavoura.DataDePlantioInicial,
                DataDePlantioFinal = lavoura.Id <= 0 ? null : lavoura.DataDePlantioFinal,
                DataMedia = lavoura.Id <= 0 ? null : lavoura.DataMedia,
                IdFazenda = lavoura.IdFazenda,
                NomeFazenda = fazenda.Nome,
                IdTalhao = lavoura.Id > 0 ? lavoura.IdTalhao : talhoes.Count > 0 ? talhoes.FirstOrDefault().Id : 0,
                CodigoTalhao = talhaoDaLavoura == null ? string.Empty : talhaoDaLavoura.Codigo,
                CodigoENomeTalhao = talhaoDaLavoura == null ? string.Empty : talhaoDaLavoura.CodigoENome,
                Area = lavoura.Id > 0 ? lavoura.Area : 0,
                Ordem = lavoura.Id > 0 ? lavoura.OrdemDePlantio : 0,
                TipoDeCultura = lavoura.Id > 0 ? lavoura.TipoDeCultura : editaLavouraDTO.TiposDeCultura.FirstOrDefault(),
                IdCultura = lavoura.Id > 0 ? lavoura.IdCultura : editaLavouraDTO.Culturas.FirstOrDefault().IdCultura,
                IdVariedade = lavoura.Id > 0 ? (lavoura.IdVariedade.HasValue ? lavoura.IdVariedade.Value : 0) : editaLavouraDTO.Variedades.FirstOrDefault().IdVariedade,
                Populacao = lavoura.Id > 0 ? lavoura.Populacao : 0,
                Pms = lavoura.Id > 0 ? lavoura.Pms : 0,
                Germinacao = lavoura.Germinacao,
            };

            // A new Lavoura takes the system coefficient passed through Truncate(2). An existing
            // one keeps its stored CoeficienteDeAjuste.
            var coeficienteDeAjuste = new ParametroDeSistemaRepository().ValorDeParametroAsDecimal("COEFICIENTE_DE_AJUSTE");
            editaLavouraDTO.Lavoura.Coeficiente = lavoura.Id > 0 ? lavoura.CoeficienteDeAjuste : coeficienteDeAjuste.Truncate(2);
            editaLavouraDTO.Lavoura.Produtividade = lavoura.Id > 0 ? lavoura.Produtividade : 0;

            // These fields are copied as read for both new and existing records, since they come
            // from the loaded entity and have no defaults.
            editaLavouraDTO.Lavoura.IdEmpresa = lavoura.IdEmpresa;
            editaLavouraDTO.Lavoura.NomeEmpresa = lavoura.NomeDaEmpresa;
            editaLavouraDTO.Lavoura.ProdutividadeEfetiva = lavoura.ProdutividadeEfetiva;
            editaLavouraDTO.Lavoura.Producao = lavoura.Producao;
            editaLavouraDTO.Lavoura.Situacao = lavoura.Situacao;
            editaLavouraDTO.Lavoura.SituacaoAsString = lavoura.SituacaoAsString;
            editaLavouraDTO.Lavoura.PercentagemColhida = lavoura.PercentagemColhida;

            return editaLavouraDTO;
        }

        /// <summary>
        /// Persists a Lavoura from the form and returns the same DTO, updated with the saved Id and
        /// status.
        /// </summary>
        public EditaLavouraDTO.LavouraDTO Salva(EditaLavouraDTO.LavouraDTO lavouraDto)
        {
            AppDataContext dataContext = WorkingUnit.GetDb();
            // Loads by the DTO's id and then lets LavouraAdapter copy the form values onto that
            // entity. Every later lookup uses the adapted ids.
            Lavoura lavoura = new LavouraDAO().Consulta(dataContext, lavouraDto.IdLavoura);
            new LavouraAdapter().Adapta(lavouraDto, lavoura);

            AnoAgricolaBO anoAgricola = new AnoAgricolaRepository().ConsultaAno(lavoura.IdAnoAgricola);

            Fazenda fazenda = GenericDAO<Fazenda>.Get(dataContext, lavoura.IdFazenda);
            Talhao talhao = GenericDAO<Talhao>.Get(dataContext, lavoura.IdTalhao);
            Cultura cultura = CulturaDAO.Get(dataContext, lavoura.IdCultura);
            Variedade variedade = null;
            // The variety is optional. It is only loaded when IdVariedade has a value, otherwise
            // null goes to the adapter.
            if (lavoura.IdVariedade != null)
                variedade = GenericDAO<Variedade>.Get(dataContext, (int)lavoura.IdVariedade);

            // An existing Lavoura reuses its linked cost center. A new one starts from an empty
            // CentroDeCusto that the adapter fills from the Lavoura, year, farm, plot, culture,
            // variety and units.
            CentroDeCusto centroDeCusto = lavouraDto.IdLavoura > 0 ? new CentroDeCustoDAO().Consulta(lavoura.IdCentroDeCusto) : new CentroDeCusto();

            int idUnidadeMedidaDeLavoura = new ParametroDeSistemaRepository().ValorDeParametroAsInt("ID_UNIDADE_DE_MEDIDA_DE_LAVOURA");
            var unidadeDeArea = new ParametroDeSistemaRepository().ValorDeParametro("UNIDADE_DE_AREA");
            new CentroDeCustoAdapter().Adapta(lavoura, centroDeCusto, idUnidadeMedidaDeLavoura, anoAgricola, fazenda, talhao, cultura, variedade, unidadeDeArea);

            //validacao para criar lavouras somente de culturas que possa sair de estoque
            List<ItemDeEstoqueBO> itensDeEstoque = new ItemDeEstoqueRepository().ListaItensRelacionadosACultura(lavoura.IdCultura).ToList();
            // The check runs before anything is saved, so a culture with no related stock items
            // leaves both the cost center and the Lavoura unchanged.
            if (!itensDeEstoque.Any())
                throw new Exception("Para criar lavouras dessa cultura é necessário relacionar a cultura a algum produto no cadastro de itens de estoque!");

            // The cost center is saved first so that its Id exists and can be stored on the
            // Lavoura before the Lavoura itself is saved.
            new CentroDeCustoDAO().Salva(centroDeCusto);
            lavoura.IdCentroDeCusto = centroDeCusto.Id;

            BasicDAO<Lavoura>.Save(dataContext, lavoura);
            // Writes the saved Id back, so a caller that sent Id 0 for a new record receives the
            // new Id.
            lavouraDto.IdLavoura = lavoura.Id;
            lavouraDto.SituacaoAsString = lavoura.SituacaoAsString;

            return lavouraDto;
        }

        /// <summary>
        /// Deletes a Lavoura and then its cost center, and turns foreign-key failures into a
        /// readable message.
        /// </summary>
        public void Exclui(int idLavoura)
        {
            try
            {
                AppDataContext dataContext = WorkingUnit.GetDb();
                Lavoura lavoura = new LavouraDAO().Consulta(dataContext, idLavoura);

                // A null result or an Id of 0 both mean the Lavoura was not found. This exception
                // passes through the catch below and is rethrown unchanged.
                if (lavoura == null || lavoura.Id == 0)
                    throw new Exception("Lavoura não cadastrada!");

                // The Lavoura is removed before the cost center it points to through
                // IdCentroDeCusto.
                BasicDAO<Lavoura>.Delete(dataContext, lavoura);

                CentroDeCusto centroDeCusto = new CentroDeCustoDAO().Consulta(lavoura.IdCentroDeCusto);
                if (!GenericDAO<CentroDeCusto>.Delete(dataContext, centroDeCusto))
                    throw new Exception("Falha ao excluir o centro de custo!");
            }
            catch (Exception ex)
            {
                // Any failure whose message contains "_FK", compared in upper case, is reported as
                // the Lavoura having history. Every other exception is rethrown with throw, which
                // keeps its stack trace.
                if (ex.Message.ToUpper().Contains("_FK"))
                    throw new Exception("Lavoura possui histórico. Exclusão não permitida!");
                else
                    throw;
            }
        }

        /// <summary>
        /// Fills the preferences form with fixed choices for area ("ha", "alq") and productivity
        /// ("kg", "sc"). Each current value is read from a system parameter.
        /// </summary>
        public PreferenciasDeLavourasDTO ConsultaPreferencias()
        {
            PreferenciasDeLavourasDTO pref = new PreferenciasDeLavourasDTO();
            pref.Preferencia = new PreferenciasDeLavourasDTO.PreferenciaDTO();

            pref.Areas = new List<string>();
            pref.Areas.Add("ha");
            pref.Areas.Add("alq");

            pref.Produtividade = new List<string>();
            pref.Produtividade.Add("kg");
            pref.Produtividade.Add("sc");

            string unidadeDeArea = new ParametroDeSistemaRepository().ValorDeParametro("UNIDADE_DE_AREA");
            // A missing or empty parameter falls back to the first option, so area defaults to
            // "ha" and productivity to "kg".
            pref.Preferencia.Area = string.IsNullOrEmpty(unidadeDeArea) ? pref.Areas.FirstOrDefault() : unidadeDeArea;

            string unidadeDeProducao = new ParametroDeSistemaRepository().ValorDeParametro("UNIDADE_DE_PRODUCAO");
            pref.Preferencia.Produtividade = string.IsNullOrEmpty(unidadeDeProducao) ? pref.Produtividade.FirstOrDefault() : unidadeDeProducao;

            decimal coef = new ParametroDeSistemaRepository().ValorDeParametroAsDecimal("COEFICIENTE_DE_AJUSTE");
            pref.Preferencia.CoeficienteDeAjuste = coef.Truncate(2);

            return pref;
        }

        /// <summary>
        /// Writes the three preferences back as system parameters under the same keys that
        /// ConsultaPreferencias and Consulta read.
        /// </summary>
        public void SalvaPreferencias(PreferenciasDeLavourasDTO.PreferenciaDTO preferencia)
        {
            ParametroDeSistemaRepository _parametroDeSistemaRepository = new ParametroDeSistemaRepository();

            _parametroDeSistemaRepository.AtualizaParametro("UNIDADE_DE_AREA", preferencia.Area, true);
            _parametroDeSistemaRepository.AtualizaParametro("UNIDADE_DE_PRODUCAO", preferencia.Produtividade, true);
            _parametroDeSistemaRepository.AtualizaParametro("COEFICIENTE_DE_AJUSTE", preferencia.CoeficienteDeAjuste, true);
        }

        /// <summary>
        /// Checks that a Lavoura fits on its plot in its safra and agricultural year. The Lavoura's
        /// own stored row is left out by Id, so editing does not count its old area twice.
        /// </summary>
        public bool IsAreaValida(EditaLavouraDTO.LavouraDTO lavouraDTO)
        {
            AppDataContext dataContext = WorkingUnit.GetDb();
            List<Lavoura> lavouras = new LavouraDAO().Lista(dataContext).Where(c => c.IdTalhao == lavouraDTO.IdTalhao &&
                                                                        c.Safra == lavouraDTO.Safra && c.IdAnoAgricola == lavouraDTO.IdAnoAgricola && c.Id != lavouraDTO.IdLavoura).ToList();

            // Adds the other Lavouras' areas to the new area. With AreaUtil 100 and others summing
            // to 60, an area of 40 passes because 100 <= 100, and 41 fails.
            decimal areas = lavouras.Sum(c => c.Area) + lavouraDTO.Area;

            // Loads the plot through the GenericDAO overload that takes no data context.
            Talhao talhao = GenericDAO<Talhao>.Get(lavouraDTO.IdTalhao);

            return areas <= talhao.AreaUtil;
        }
    }
}

/*
 * Turns service-order DTOs into OrdemDeServico entities and stores them, with their lavoura and
 * insumo child rows, through the data context returned by WorkingUnit.GetDb. Salva is the main
 * path. buildOrdemDeServico loads or creates the entity, copies the header, rebuilds both child
 * lists and computes totals. saveOrdemDeServico then writes the header and brings the stored child
 * rows in line with the in-memory lists. AlteraSituacao copies the header the same way but saves
 * only the header row. The other methods delete an order, set its completion date directly, check
 * for linked material requisitions and turn filter flags into situation labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;
using BusinessObjects.dao;
using BusinessObjects.dataContext;

namespace BusinessObjects.manager
{
    public partial class OrdemDeServicoManager
    {
        /// <summary>
        /// Builds and saves the order, then writes the saved Id and the totals computed in
        /// buildTotaisOrdemDeServico back into the same DTO it returns, so callers see the stored
        /// values without reloading.
        /// </summary>
        public OrdemDeServicoDTO Salva(OrdemDeServicoDTO ordemDeServicoDTO)
        {
            var db = WorkingUnit.GetDb();

            var ordemServico = buildOrdemDeServico(ordemDeServicoDTO);
            saveOrdemDeServico(db, ordemServico);

            // Read after the save so that a new order's Id is the one the save produced.
            ordemDeServicoDTO.Id = ordemServico.Id;
            ordemDeServicoDTO.QuantidadeDeLavouras = ordemServico.QuantidadeDeLavouras;
            ordemDeServicoDTO.AreaTotal = ordemServico.AreaTotal;

            return ordemDeServicoDTO;
        }

        /// <summary>
        /// Saves every header field copied from the DTO, not just Situacao; lavouras and insumos
        /// are neither rebuilt nor saved on this path.
        /// </summary>
        public OrdemDeServicoDTO AlteraSituacao(OrdemDeServicoDTO ordemDeServicoDTO)
        {
            var db = WorkingUnit.GetDb();
            alterSituacaoDeOrdemDeServico(db, ordemDeServicoDTO);

            return ordemDeServicoDTO;
        }

        public void Exclui(OrdemDeServicoDTO ordemDeServicoDTO)
        {
            var db = WorkingUnit.GetDb();
            // Id.Value throws InvalidOperationException when the DTO has no Id.
            var ordemServico = GenericDAO<OrdemDeServico>.Get(db, ordemDeServicoDTO.Id.Value);

            // An entity with Id 0 is treated as not found.
            if (ordemServico.Id == 0)
                throw new Exception("Falha ao excluir a ordem de serviço do banco de dados:");

            GenericDAO<OrdemDeServico>.Delete(db, ordemServico);
        }

        /// <summary>
        /// Joins requisitions to the order-requisition link table and returns true if any
        /// requisition is linked to one of the given order ids; an empty list matches nothing and
        /// yields false.
        /// </summary>
        public bool ExisteRequisicao(List<int> ids)
        {
            var db = WorkingUnit.GetDb();

            var query = from requisicao in db.GetTable<RequisicaoDeMaterial>()
                        join ordemDeRequisicao in db.GetTable<OrdemDeServicoDeRequisicaoDeMaterial>() on requisicao.Id equals ordemDeRequisicao.IdRequisicaoDeMaterial
                        where ids.Contains(ordemDeRequisicao.IdOrdemDeServico)
                        select requisicao;

            return query.Any();
        }

        /// <summary>
        /// Updates only DataRealizacao on the loaded order and persists it with SubmitChanges,
        /// bypassing GenericDAO and the child-row handling.
        /// </summary>
        public void SalvaDataDeRealizacao(int idOrdem, DateTime dataRealizacao)
        {
            var db = WorkingUnit.GetDb();
            var ordemServico = (from o in db.GetTable<OrdemDeServico>().Cast<OrdemDeServico>() where o.Id == idOrdem select o).FirstOrDefault();

            if (ordemServico == null)
                throw new Exception("Ordem de serviço não encontrada!");

            ordemServico.DataRealizacao = dataRealizacao;
            db.SubmitChanges();
        }

        /// <summary>
        /// Maps each set filter flag to its situation label, always in the order Em Aberto,
        /// Encerrada, Cancelada; for example EmAbertas and Canceladas give ["Em Aberto",
        /// "Cancelada"], and no flags give an empty list.
        /// </summary>
        private List<string> getSituacoes(FiltroDeOrdemDeServicoDTO filtro)
        {
            var situacoes = new List<string>();

            if (filtro.EmAbertas)
                situacoes.Add("Em Aberto");

            if (filtro.Encerradas)
                situacoes.Add("Encerrada");

            if (filtro.Canceladas)
                situacoes.Add("Cancelada");

            return situacoes;
        }

        private OrdemDeServico buildOrdemDeServico(OrdemDeServicoDTO ordemDeServicoDTO)
        {
            // A positive Id means an existing order, which is loaded so header fields overwrite
            // it; a null or non-positive Id starts a new entity.
            var ordemDeServico = ordemDeServicoDTO != null && ordemDeServicoDTO.Id != null && ordemDeServicoDTO.Id > 0 
                               ? GenericDAO<OrdemDeServico>.Get(ordemDeServicoDTO.Id.Value)
                               : new OrdemDeServico();

            // Order matters: the totals step reads the Lavouras list that the lavoura builder has
            // just replaced.
            buildHeader(ordemDeServicoDTO, ordemDeServico);
            buildLavourasDeOrdemDeServico(ordemDeServicoDTO, ordemDeServico);
            buildInsumosDeOrdemDeServico(ordemDeServicoDTO, ordemDeServico);
            buildTotaisOrdemDeServico(ordemDeServico);

            return ordemDeServico;
        }

        private void alterSituacaoDeOrdemDeServico(AppDataContext db, OrdemDeServicoDTO ordemDeServicoDTO)
        {
            // Same load-or-create rule as buildOrdemDeServico, so a DTO without a positive Id
            // leads to a new order being saved.
            var ordemDeServico = ordemDeServicoDTO != null && ordemDeServicoDTO.Id != null && ordemDeServicoDTO.Id > 0
                               ? GenericDAO<OrdemDeServico>.Get(ordemDeServicoDTO.Id.Value)
                               : new OrdemDeServico();

            buildHeader(ordemDeServicoDTO, ordemDeServico);
            // The argument is an OrdemDeServico, so this calls the entity overload below, which
            // only saves the header.
            alterSituacaoDeOrdemDeServico(db, ordemDeServico);                                                                    
            ordemDeServicoDTO.Id = ordemDeServico.Id;
        }

        /// <summary>
        /// The header is saved first because both child loops load existing rows by
        /// ordemDeServico.Id and stamp that Id on each child.
        /// </summary>
        private void saveOrdemDeServico(AppDataContext db, OrdemDeServico ordemDeServico)
        {
            var os = GenericDAO<OrdemDeServico>.Save(db, ordemDeServico);

            if (os.HasErrors)
                throw new Exception("Erro ao salvar a ordem de serviço.");

            // Stored lavoura rows whose Id is not among the in-memory Lavouras Ids are deleted.
            // The query is evaluated lazily as the foreach runs.
            var lavouras = LavouraDeOrdemDeServicoDAO.GetAll(db, ordemDeServico.Id);
            var lavourasParaExcluir = from lavouraParaExcluir in lavouras
                                      where !(from lavouraDeOrdemDeServico in ordemDeServico.Lavouras
                                              select lavouraDeOrdemDeServico.Id)
                                      .Contains(lavouraParaExcluir.Id)
                                      select lavouraParaExcluir;

            foreach (var lavouraDeOrdemDeServico in lavourasParaExcluir)
                LavouraDeOrdemDeServicoDAO.Delete(db, lavouraDeOrdemDeServico);           

            foreach (var lavouraDeOrdemDeServico in ordemDeServico.Lavouras)
            {
                // When an in-memory row matches a stored one by Id, it takes that row's Id and
                // TimeStamp, so the save targets the stored row with its current TimeStamp.
                var lavouraDeOrdemDeServicoDeBanco = lavouras.FirstOrDefault(c => c.Id == lavouraDeOrdemDeServico.Id);

                if (lavouraDeOrdemDeServicoDeBanco != null)
                {
                    lavouraDeOrdemDeServico.Id = lavouraDeOrdemDeServicoDeBanco.Id;
                    lavouraDeOrdemDeServico.TimeStamp = lavouraDeOrdemDeServicoDeBanco.TimeStamp;
                }

                lavouraDeOrdemDeServico.IdOrdemDeServico = ordemDeServico.Id;
                var result = LavouraDeOrdemDeServicoDAO.Save(db, lavouraDeOrdemDeServico);

                if (result.HasErrors)
                    throw new Exception("Erro ao salvar lavoura da ordem de serviço.");                            
            }

            // Insumos follow the same delete-then-save pattern as lavouras, except that a failed
            // delete here throws.
            var insumosDAO = new InsumoDeOrdemDeServicoDAO();
            var insumos = insumosDAO.Lista(ordemDeServico.Id);
            var insumosParaExcluir = from insumoParaExcluir in insumos
                                     where !(from insumoDeOrdemDeServico in ordemDeServico.Insumos
                                                 select insumoDeOrdemDeServico.Id)
                                          .Contains(insumoParaExcluir.Id) 
                                     select insumoParaExcluir;
            
            foreach (var insumoParaExcluir in insumosParaExcluir)
                if (!GenericDAO<InsumoDeOrdemDeServico>.Delete(db, insumoParaExcluir))
                    throw new Exception("Erro ao excluir insumo da ordem de serviço.");

            foreach (var insumoDeOrdemDeServico in ordemDeServico.Insumos)
            {
                var insumoDeOrdemDeServicoDeBanco = insumos.FirstOrDefault(c => c.Id == insumoDeOrdemDeServico.Id);

                if (insumoDeOrdemDeServicoDeBanco != null)
                {
                    insumoDeOrdemDeServico.Id = insumoDeOrdemDeServicoDeBanco.Id;
                    insumoDeOrdemDeServico.TimeStamp = insumoDeOrdemDeServicoDeBanco.TimeStamp;
                }

                insumoDeOrdemDeServico.IdOrdemDeServico = ordemDeServico.Id;
                var result = GenericDAO<InsumoDeOrdemDeServico>.Save(db, insumoDeOrdemDeServico);

                if (result.HasErrors)
                    throw new Exception("Erro ao salvar insumo da ordem de serviço.");  
            }
        }       

        /// <summary>
        /// Copies every header field from the DTO. DataEmissao, DataExecucaoInicial and
        /// DataExecucaoFinal use .Value, so a null in any of them throws InvalidOperationException;
        /// the rest are copied unchanged.
        /// </summary>
        private void buildHeader(OrdemDeServicoDTO ordemDeServicoDTO, OrdemDeServico ordemDeServico)
        {
            ordemDeServico.IdAnoAgricola = ordemDeServicoDTO.IdAnoAgricola;
            ordemDeServico.IdCultura = ordemDeServicoDTO.IdCultura;
            ordemDeServico.IdFazenda = ordemDeServicoDTO.IdFazenda;
            ordemDeServico.IdOperador = ordemDeServicoDTO.IdOperador;
            ordemDeServico.IdUsuario = ordemDeServicoDTO.IdUsuario;
            ordemDeServico.Safra = ordemDeServicoDTO.Safra;
            ordemDeServico.IdOperacaoAgricola = ordemDeServicoDTO.IdOperacaoAgricola;
            ordemDeServico.IdItemDeImobilizado = ordemDeServicoDTO.IdItemDeImobilizado;
            ordemDeServico.IdItemDeImobilizado2 = ordemDeServicoDTO.IdItemDeImobilizado2;
            ordemDeServico.IdContratoDeServico = ordemDeServicoDTO.IdContratoDeServico;
            ordemDeServico.Situacao = ordemDeServicoDTO.Situacao;
            ordemDeServico.DataDeEmissao = ordemDeServicoDTO.DataEmissao.Value;
            ordemDeServico.DataExecucaoInicial = ordemDeServicoDTO.DataExecucaoInicial.Value;
            ordemDeServico.DataExecucaoFinal = ordemDeServicoDTO.DataExecucaoFinal.Value;
            ordemDeServico.Numero = ordemDeServicoDTO.Numero;
            ordemDeServico.Observacao = ordemDeServicoDTO.Observacao;
            ordemDeServico.ValorPorHa = ordemDeServicoDTO.ValorPorHa;
            ordemDeServico.MotivoCancelamento = ordemDeServicoDTO.MotivoCancelamento;
            ordemDeServico.DataCancelamento = ordemDeServicoDTO.DataCancelamento;
            ordemDeServico.DataRealizacao = ordemDeServicoDTO.DataRealizacao;
            ordemDeServico.HorimetroInicial = ordemDeServicoDTO.HorimetroInicial;
            ordemDeServico.HorimetroFinal = ordemDeServicoDTO.HorimetroFinal;
            ordemDeServico.HorasTrabalhadas = ordemDeServicoDTO.HorasTrabalhadas;
        }

        /// <summary>
        /// Replaces any loaded list with a fresh one built from the DTO, keeping only IdLavoura,
        /// Sequencia and Area for each entry.
        /// </summary>
        private void buildLavourasDeOrdemDeServico(OrdemDeServicoDTO ordemDeServicoDTO, OrdemDeServico ordemDeServico)
        {
            ordemDeServico.Lavouras = new List<LavouraDeOrdemDeServico>();

            // Summary rows are skipped, so they add to neither the saved rows nor the totals;
            // Sequencia.Value throws if a non-summary row has no sequence.
            foreach (var lavoura in ordemDeServicoDTO.Lavouras.Where(c => !c.IsSummary))
            {
                var lavouraDeOrdemDeServico = new LavouraDeOrdemDeServico();
                lavouraDeOrdemDeServico.IdLavoura = lavoura.IdLavoura;
                lavouraDeOrdemDeServico.Sequencia = lavoura.Sequencia.Value;
                lavouraDeOrdemDeServico.Area = lavoura.Area;

                ordemDeServico.Lavouras.Add(lavouraDeOrdemDeServico);
            }
        }

        /// <summary>
        /// Unlike lavouras, every DTO insumo is kept, with no summary filter; only the stock item,
        /// dose and total quantity are copied.
        /// </summary>
        private void buildInsumosDeOrdemDeServico(OrdemDeServicoDTO ordemDeServicoDTO, OrdemDeServico ordemDeServico)
        {
            ordemDeServico.Insumos = new List<InsumoDeOrdemDeServico>();

            foreach (var insumo in ordemDeServicoDTO.Insumos)
            {
                var insumoDeOrdemDeServico = new InsumoDeOrdemDeServico();
                insumoDeOrdemDeServico.IdItemDeEstoque = insumo.IdItemDeEstoque;
                insumoDeOrdemDeServico.Dose = insumo.Dose;
                insumoDeOrdemDeServico.QuantidadeTotal = insumo.QuantidadeTotal;

                ordemDeServico.Insumos.Add(insumoDeOrdemDeServico);
            }
        }

        /// <summary>
        /// Counts and sums the lavouras built from the DTO, for example areas 10.5 and 4.5 give a
        /// count of 2 and an AreaTotal of 15; an empty list gives 0 and 0.
        /// </summary>
        private void buildTotaisOrdemDeServico(OrdemDeServico ordemDeServico)
        {        
            ordemDeServico.QuantidadeDeLavouras = ordemDeServico.Lavouras.Count;
            ordemDeServico.AreaTotal = ordemDeServico.Lavouras.Sum(c => c.Area);
        }

        /// <summary>
        /// Saves only the header row and turns a HasErrors result into an exception.
        /// </summary>
        private void alterSituacaoDeOrdemDeServico(AppDataContext db, OrdemDeServico ordemDeServico)
        {
            var os = GenericDAO<OrdemDeServico>.Save(db, ordemDeServico);

            if (os.HasErrors)
                throw new Exception("Erro ao salvar a ordem de serviço.");
        }
    }
}

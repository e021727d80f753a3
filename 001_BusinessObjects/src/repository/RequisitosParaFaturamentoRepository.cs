/*
 * Reads and saves each client's billing requirements. Reads left-join clients to their requirement
 * rows, so a client with no row still appears, with Id 0 and false flags. Saving loads the
 * client's existing row or starts a new one, fills it from the DTO through the adapter, queues an
 * insert when Id is 0 and submits; known constraint errors become readable messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.dto;
using Domain.entity;
using Domain.adapter;


namespace BusinessObjects.repository
{
    public partial class RequisitosParaFaturamentoRepository : RepositoryBase
    {
        public List<RequisitosParaFaturamentoDTO> ListaRequisitos()
        {
            return recuperaRequisitosDTO().ToList();
        }

        public RequisitosParaFaturamentoDTO ConsultaRequisitos(int idCliente)
        {
            // Returns null only when no client has this id; a client without saved requirements
            // still yields a default DTO.
            return recuperaRequisitosDTO().Where(r => r.IdCliente == idCliente).FirstOrDefault();
        }

        public void SalvaRequisitos(RequisitosParaFaturamentoDTO requisitos)
        {
            try
            {
                //recupera existente (se houver) ou cria novo(insert)
                RequisitosParaFaturamentoEntity entity = recuperaRequisitosEntity(requisitos.IdCliente).FirstOrDefault() ??
                    new RequisitosParaFaturamentoEntity();
                // The insert decision below comes after this copy, so it reads the Id as it stands
                // after adaptation.
                new RequisitosParaFaturamentoAdapter().Adapta(requisitos, entity);
                //salva
                if (entity.Id == 0)
                {
                    Db.GetTable<RequisitosParaFaturamentoEntity>().InsertOnSubmit(entity);
                }
                // An existing row needs no insert call: the data context tracks it from the
                // lookup, so submitting writes its changes.
                Db.SubmitChanges();
            }
            catch (Exception ex)
            {
                // The constraint name is matched in upper case, so any casing in the database
                // message matches.
                if (ex.Message.ToUpper().Contains("REQUISITOSPARAFATURAMENTO_FK01"))
                {
                     throw new Exception("Cliente não cadastrado!");
                }
                if (ex.Message.ToUpper().Contains("REQUISITOSPARAFATURAMENTO_UK01"))
                {
                     throw new Exception("Requisitos já definidos para este cliente!");
                }

                // Any other error is rethrown unchanged, with its original stack trace.
                throw;
            }
            
        }

        private IQueryable<RequisitosParaFaturamentoDTO> recuperaRequisitosDTO()
        {
            return from cliente in Db.GetTable<ClienteFornecedorEntity>()

                   join requisitos in Db.GetTable<RequisitosParaFaturamentoEntity>()
                     on cliente.Id equals requisitos.IdCliente
                   into r
                   from requisitosDoCliente in r.DefaultIfEmpty()
                   select new RequisitosParaFaturamentoDTO
                   {
                       // With no matching row the joined value is null, so each field falls back
                       // to 0, false or null.
                       Id = requisitosDoCliente == null ? 0 : requisitosDoCliente.Id,
                       IdCliente = cliente.Id,
                       NomeDoCliente = cliente.Nome,
                       NotaFiscalEmPdf = requisitosDoCliente != null && requisitosDoCliente.NotaFiscalEmPdf,
                       NotaFiscalEmXml = requisitosDoCliente != null && requisitosDoCliente.NotaFiscalEmXml,
                       RequisicaoDeServicoExterno = requisitosDoCliente != null && requisitosDoCliente.RequisicaoDeServicoExterno,
                       Timestamp = requisitosDoCliente == null ? null : requisitosDoCliente.TimeStamp,
                   };
        }

        private IQueryable<RequisitosParaFaturamentoEntity> recuperaRequisitosEntity(int idCliente)
        {
            return from requisitosDoCliente in Db.GetTable<RequisitosParaFaturamentoEntity>()
                   where requisitosDoCliente.IdCliente == idCliente
                   select requisitosDoCliente;
        }
    }
}

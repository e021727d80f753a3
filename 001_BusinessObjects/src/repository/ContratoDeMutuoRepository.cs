/*
 * Reads, lists, saves and deletes loan contracts through the Db context inherited from
 * RepositoryBase. ConsultaContrato returns one business object for a borrower/lender pair.
 * ListaContratosDTO joins companies and accounts into DTOs and hands them to a container that
 * normalizes them. SalvaContratoDTO and ExcluiContrato stage their change and end with
 * SubmitChanges.
 */
using System;
using System.Linq;
using Domain.adapter;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.interfaces;

namespace BusinessObjects.repository
{
    /// <summary>
    /// Loan contracts between associated companies: the lender (cedente) and the borrower
    /// (favorecido), each with its ledger account.
    /// </summary>
    public class ContratoDeMutuoRepository : RepositoryBase, IContratoDeMutuoRepository
    {
        /// <summary>
        /// The contract in which the first company borrows from the second; null when there is
        /// none.
        /// </summary>
        public ContratoDeMutuoBO ConsultaContrato(int idEmpresaTomadora, int idEmpresaCredora)
        {
            // When several contracts link the same pair, they are ordered by Ativo descending and
            // then by Id, and FirstOrDefault keeps the first. For example, with Id 3 inactive, Id
            // 7 active and Id 9 active, the result is 7.
            var query = from contrato in Db.GetTable<ContratoDeMutuoEntity>()
                        where contrato.IdFavorecido == idEmpresaTomadora && contrato.IdCedente == idEmpresaCredora
                        orderby contrato.Ativo descending, contrato.Id
                        select new ContratoDeMutuoBO
                        {
                            Id = contrato.Id,
                            TimeStamp = contrato.TimeStamp,
                            Ativo = contrato.Ativo,
                            Data = contrato.Data,
                            IdCedente = contrato.IdCedente,
                            IdFavorecido = contrato.IdFavorecido,
                            IdContaContabilCedente = contrato.IdContaContabilCedente,
                            IdContaContabilFavorecido = contrato.IdContaContabilFavorecido,
                            PermitePagamentos = contrato.PermitePagamentos,
                            IdContaCorrentePagamentos = contrato.IdContaCorrentePagamentos
                        };

            return query.FirstOrDefault();
        }

        /// <summary>
        /// Every contract with its companies and accounts, returned normalized (the companies and
        /// accounts go in the container's tables, keyed by Id).
        /// </summary>
        public ContratosDeMutuoContainerDTO ListaContratosDTO()
        {
            // The joins to the companies and to both ledger accounts are inner joins, so a
            // contract missing any of those rows is left out of the list. Only the payment current
            // account is an outer join: ContaCorrentePagamentos is null when
            // IdContaCorrentePagamentos is null or matches no row.
            var query = from contrato in Db.GetTable<ContratoDeMutuoEntity>()
                        join cedente in Db.Empresas on contrato.IdCedente equals cedente.Id
                        join favorecido in Db.Empresas on contrato.IdFavorecido equals favorecido.Id
                        join contaCedente in Db.GetTable<ContaContabil>() on contrato.IdContaContabilCedente equals contaCedente.Id
                        join contaFavorecido in Db.GetTable<ContaContabil>() on contrato.IdContaContabilFavorecido equals contaFavorecido.Id
                        join contaCorrente in Db.GetTable<ContaCorrente>() on contrato.IdContaCorrentePagamentos equals (int?)contaCorrente.Id into contasCorrentes
                        from contaCorrente in contasCorrentes.DefaultIfEmpty()
                        orderby cedente.Nome, favorecido.Nome, contrato.Data
                        select new ContratoDeMutuoDTO
                        {
                            Id = contrato.Id,
                            TimeStamp = contrato.TimeStamp,
                            Ativo = contrato.Ativo,
                            Data = contrato.Data,
                            IdCedente = contrato.IdCedente,
                            IdFavorecido = contrato.IdFavorecido,
                            IdContaContabilCedente = contrato.IdContaContabilCedente,
                            IdContaContabilFavorecido = contrato.IdContaContabilFavorecido,
                            PermitePagamentos = contrato.PermitePagamentos,
                            IdContaCorrentePagamentos = contrato.IdContaCorrentePagamentos,
                            Cedente = new ContratoDeMutuoDTO.Empresa { Id = cedente.Id, Nome = cedente.Nome },
                            Favorecido = new ContratoDeMutuoDTO.Empresa { Id = favorecido.Id, Nome = favorecido.Nome },
                            ContaContabilDoCedente = new ContratoDeMutuoDTO.ContaContabil { Id = contaCedente.Id, CodigoReduzido = contaCedente.CodigoReduzido, Classificacao = contaCedente.Classificacao, Nome = contaCedente.Nome },
                            ContaContabilDoFavorecido = new ContratoDeMutuoDTO.ContaContabil { Id = contaFavorecido.Id, CodigoReduzido = contaFavorecido.CodigoReduzido, Classificacao = contaFavorecido.Classificacao, Nome = contaFavorecido.Nome },
                            ContaCorrentePagamentos = contaCorrente == null ? null : new ContratoDeMutuoDTO.ContaCorrente { Id = contaCorrente.Id, Nome = contaCorrente.Nome }
                        };

            // The query runs here, and Normalize is called only after Contratos holds the full
            // list.
            var container = new ContratosDeMutuoContainerDTO { Contratos = query.ToList() };
            container.Normalize();
            return container;
        }

        /// <summary>
        /// Inserts when Id is 0 and updates otherwise; ContratoDeMutuoAdapter.Adapta is applied
        /// from the DTO onto the entity in both branches. An update whose Id has no row throws
        /// before anything is submitted. Afterwards the DTO carries the stored Id and TimeStamp, so
        /// it can be saved again.
        /// </summary>
        public void SalvaContratoDTO(ContratoDeMutuoDTO contrato)
        {
            ContratoDeMutuoEntity entity;

            if (contrato.Id == 0)
            {
                // The new entity is only registered with InsertOnSubmit, so its Id is assigned by
                // the SubmitChanges below.
                entity = new ContratoDeMutuoEntity();
                new ContratoDeMutuoAdapter().Adapta(contrato, entity);
                Db.GetTable<ContratoDeMutuoEntity>().InsertOnSubmit(entity);
            }
            else
            {
                // Loading the existing row makes the context track it, so the values Adapta sets
                // become the update on submit.
                entity = Db.GetTable<ContratoDeMutuoEntity>().Where(c => c.Id == contrato.Id).FirstOrDefault();

                if (entity == null)
                    throw new Exception(String.Format("Contrato {0} não encontrado!", contrato.Id));

                new ContratoDeMutuoAdapter().Adapta(contrato, entity);
            }

            // If SubmitChanges throws, the lines below do not run, and the DTO keeps its old Id
            // and TimeStamp.
            Db.SubmitChanges();

            // The generated key and row version go back to the caller, which returns them.
            contrato.Id = entity.Id;
            contrato.TimeStamp = entity.TimeStamp;
        }

        /// <summary>
        /// Loads the contract first, so a missing Id raises the "não encontrado" exception instead
        /// of deleting nothing. The delete is then sent at once with SubmitChanges.
        /// </summary>
        public void ExcluiContrato(int idContrato)
        {
            var entity = Db.GetTable<ContratoDeMutuoEntity>().Where(c => c.Id == idContrato).FirstOrDefault();

            if (entity == null)
                throw new Exception(String.Format("Contrato {0} não encontrado!", idContrato));

            Db.GetTable<ContratoDeMutuoEntity>().DeleteOnSubmit(entity);
            Db.SubmitChanges();
        }
    }
}

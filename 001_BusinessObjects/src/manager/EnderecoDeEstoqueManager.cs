/*
 * Stock addresses are handled as a pass-through layer. Each query or save creates a new
 * EnderecoDeEstoqueDAO and returns its result unchanged. Deletion instead goes through the generic
 * DAO<EnderecoDeEstoque>.Delete.
 */
using System.Collections.Generic;
using Domain.entity;
using BusinessObjects.dao;
using Domain.selectable;
using BusinessObjects.repository;
using Domain.dto;

namespace BusinessObjects.manager
{
    public class EnderecoDeEstoqueManager
    {
        public IEnumerable<EnderecoDeEstoque> Lista(int idLocalDeArmazenagem)
        {
            return new EnderecoDeEstoqueDAO().Lista(idLocalDeArmazenagem);
        }

        public IEnumerable<string> ListaSecoes(int idLocalDeArmazenagem)
        {
            return new EnderecoDeEstoqueDAO().ListaSecoes(idLocalDeArmazenagem);
        }

        public IEnumerable<string> ListaPrateleiras(int idLocalDeArmazenagem)
        {
            return new EnderecoDeEstoqueDAO().ListaPrateleiras(idLocalDeArmazenagem);
        }

        /// <summary>
        /// The lookup is keyed by both the stock item and the storage location, so one item can
        /// have a separate address per location.
        /// </summary>
        public EnderecoDeEstoque Consulta(int idItemDeEstoque, int idLocalDeArmazenagem)
        {
            return new EnderecoDeEstoqueDAO().Consulta(idItemDeEstoque, idLocalDeArmazenagem);
        }

        /// <summary>
        /// Callers get back the instance the DAO returns, which may differ from the one passed in.
        /// </summary>
        public EnderecoDeEstoque Salva(EnderecoDeEstoque enderecoDeEstoque)
        {
            return new EnderecoDeEstoqueDAO().Salva(enderecoDeEstoque);
        }

        public void Exclui(EnderecoDeEstoque grupo)
        {
            DAO<EnderecoDeEstoque>.Delete(grupo);
        }
    }
}

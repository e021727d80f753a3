/*
 * ExportacaoContabil records are queried through ExportacaoContabilDAO and saved or deleted
 * through the generic DAO<ExportacaoContabil>.
 */
using System.Collections.Generic;
using BusinessObjects.dao;
using Domain.entity;

namespace BusinessObjects.manager
{
    public class ExportacaoContabilManager
    {
        public ExportacaoContabil Consulta(int id)
        {
            return new ExportacaoContabilDAO().Consulta(id);
        }

        public ExportacaoContabil ConsultaUltimaExportacao(int idEmpresa)
        {
            return new ExportacaoContabilDAO().ConsultaUltimaExportacao(idEmpresa);
        }

        public List<ExportacaoContabil> Lista(int idEmpresa)
        {
            return new ExportacaoContabilDAO().Lista(idEmpresa);
        }

        public ExportacaoContabil Salva(ExportacaoContabil exportacao)
        {
            // After saving, the object is re-read with Consulta on exportacao.Id. The caller
            // therefore receives a fresh read, not the instance passed in.
            DAO<ExportacaoContabil>.Save(exportacao);
            return Consulta(exportacao.Id);
        }

        public void Exclui(List<ExportacaoContabil> exportacoes)
        {
            // The whole list is deleted in one call.
            DAO<ExportacaoContabil>.Delete(exportacoes);
        }
    }
}

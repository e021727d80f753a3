/*
 * Reads and saves service sheets (FolhaDeServicos) through the db context inherited from DAO.
 * ListaResumo groups sheets by company and by opening year and month into summary rows. The three
 * detail queries (by company and month, by a list of ids, by a single id) each build a filter and
 * pass it to join. join runs the filter together with the related lookups and copies the display
 * fields onto the returned entities. ListaProfissionais returns professional names, and Salva
 * passes straight through to the base Save.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using BusinessObjects.dataContext;
using System.Linq;
using Domain.entity;
using Domain.view;
using Domain.dto;

namespace BusinessObjects.dao
{
    public class FolhaDeServicosDAO : DAO<FolhaDeServicos>
    {
        /// <summary>
        /// The inner join with Empresas drops any sheet whose IdEmpresa has no matching company,
        /// unlike the left joins in join. Each group becomes one DTO, and the sheets in it are
        /// neither counted nor read. For example, two sheets of company 4 opened in month 3 and one
        /// opened in month 5 of the same year give two rows: (4, year, 3) and (4, year, 5).
        /// </summary>
        public List<ResumoDeFolhaDeServicosDTO> ListaResumo()
        {
            var resultado = db.GetTable<FolhaDeServicos>()
                .Join(
                    db.Empresas,
                    folha => folha.IdEmpresa,
                    empresa => empresa.Id,
                    (folha, empresa) => new {
                        folha, empresa
                    }
                )
                .GroupBy(h => new {
                    h.folha.IdEmpresa,
                    h.empresa.Nome,
                    h.folha.DataDeAbertura.Year,
                    h.folha.DataDeAbertura.Month
                }, h => h.folha)
                .OrderBy(grupo => grupo.Key.IdEmpresa)
                .ThenBy(grupo => grupo.Key.Nome)
                .ThenBy(grupo => grupo.Key.Year)
                .ThenBy(grupo => grupo.Key.Month)
                .Select(grupo => new ResumoDeFolhaDeServicosDTO {
                    IdEmpresa           = grupo.Key.IdEmpresa,
                    NomeDaEmpresa       = grupo.Key.Nome,
                    Ano                 = grupo.Key.Year,
                    Mes                 = grupo.Key.Month
                });

            return resultado.ToList();
        }

        /// <summary>
        /// mes is compared with DateTime.Month, so it runs from 1 to 12. Sheets of other companies
        /// or other months never match.
        /// </summary>
        public List<FolhaDeServicos> Lista(int idEmpresa, int ano, int mes)
        {
            var resultado = db.GetTable<FolhaDeServicos>()
                .Where(folha =>
                    folha.IdEmpresa == idEmpresa
                    && folha.DataDeAbertura.Year == ano
                    && folha.DataDeAbertura.Month == mes)
                .OrderBy(folha => folha.DataDeAbertura)
                .ThenBy(folha => folha.Id);

            return join(resultado);
        }

        /// <summary>
        /// An empty id list matches no sheet and returns an empty list. No ordering is applied to
        /// this query.
        /// </summary>
        public List<FolhaDeServicos> Lista(List<int> idsFolhasDeServicos)
        {
            var resultado = db.GetTable<FolhaDeServicos>()
                .Where(folha => idsFolhasDeServicos.Contains(folha.Id));

            return join(resultado);
        }

        /// <summary>
        /// Returns null when no sheet has this id.
        /// </summary>
        public FolhaDeServicos Consulta(int idFolhaDeServicos)
        {
            IQueryable<FolhaDeServicos> resultado = db.GetTable<FolhaDeServicos>()
                .Cast<FolhaDeServicos>()
                .Where(folha => folha.Id == idFolhaDeServicos);

            return join(resultado).FirstOrDefault<FolhaDeServicos>();
        }

        public FolhaDeServicos Salva(FolhaDeServicos nota)
        {
            return Save(nota);
        }

        /// <summary>
        /// Gives one entry per distinct professional name, taken from the sheets of every company.
        /// </summary>
        public List<String> ListaProfissionais()
        {
            IQueryable<string> resultado = db.GetTable<FolhaDeServicos>()
                .OrderBy(folha => folha.Profissional)
                .Select(folha => folha.Profissional)
                .Distinct();

            return resultado.ToList<string>();
        }

        /// <summary>
        /// Left joins: the company, client, contract item, contract, unit and billable record are
        /// optional. The sheet's status is the status of its billable record; without one it stays
        /// null.
        /// </summary>
        private List<FolhaDeServicos> join(IQueryable<FolhaDeServicos> folhas)
        {
            // The contract is joined through itemDeContrato.IdContrato, so a sheet with no
            // contract item also gets no contract. Only billable records with this Origem are
            // considered, so IdOrigem values from other origins cannot match a sheet id. When
            // several rows match one sheet in any of these joins, the sheet is returned once per
            // match.
            var query = from folha in folhas
                        join empresa in db.GetTable<Empresa>() on folha.IdEmpresa equals empresa.Id into empresas
                        from empresa in empresas.DefaultIfEmpty()
                        join cliente in db.GetTable<ClienteFornecedorEntity>() on folha.IdCliente equals (int?)cliente.Id into clientes
                        from cliente in clientes.DefaultIfEmpty()
                        join itemDeContrato in db.GetTable<ItemDeContratoDeServicosEntity>() on folha.IdItemDeContrato equals (int?)itemDeContrato.Id into itensDeContrato
                        from itemDeContrato in itensDeContrato.DefaultIfEmpty()
                        join contrato in db.GetTable<ContratoDeServicosEntity>() on itemDeContrato.IdContrato equals contrato.Id into contratos
                        from contrato in contratos.DefaultIfEmpty()
                        join unidade in db.GetTable<UnidadeDeMedida>() on folha.IdUnidade equals (int?)unidade.Id into unidades
                        from unidade in unidades.DefaultIfEmpty()
                        join faturavel in db.GetTable<FaturavelEntity>().Where(f => f.Origem == "Folha de serviços") on folha.Id equals faturavel.IdOrigem into faturaveis
                        from faturavel in faturaveis.DefaultIfEmpty()
                        select new
                        {
                            folha,
                            nomeDaEmpresa = empresa.Nome,
                            nomeDoCliente = cliente.Nome,
                            idSacado = (int?)itemDeContrato.IdSacado,
                            descricaoParaNF = itemDeContrato.DescricaoParaNF,
                            diaDeVencimento = (int?)itemDeContrato.DiaDeVencimento,
                            numeroDoContrato = contrato.NumeroContrato,
                            nomeDaUnidade = unidade.Abreviatura,
                            situacao = faturavel.Situacao
                        };
            // The query runs against the database here, when the foreach enumerates it.
            var lista = new List<FolhaDeServicos>();
            foreach (var row in query)
            {
                row.folha.NomeDaEmpresa = row.nomeDaEmpresa;
                row.folha.NomeDoCliente = row.nomeDoCliente;
                row.folha.IdSacado = row.idSacado;
                row.folha.DescricaoParaNF = row.descricaoParaNF;
                // A sheet without a contract item gets a due day of 0 instead of null.
                row.folha.DiaDeVencimento = row.diaDeVencimento ?? 0;
                // The contract number is used as the contract caption.
                row.folha.CaptionDoContrato = row.numeroDoContrato;
                row.folha.NomeDaUnidade = row.nomeDaUnidade;
                row.folha.Situacao = row.situacao;
                lista.Add(row.folha);
            }
            return lista;
        }
    }
}

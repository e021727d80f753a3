/*
 * Builds the farm listing rows, with company and business unit names resolved from dictionaries
 * keyed by id. Names missing from those dictionaries come out null, and the rows are sorted by
 * company and farm in memory.
 */
using System.ComponentModel;
using System.Linq;
using Domain.dto;
using BusinessObjects.dao;
using BusinessObjects.repository;

namespace BusinessObjects.manager
{
    public partial class FazendasManager
    {
        /// <summary>
        /// Every farm, active or not, as display rows built like ConsultaFazendaDTO, ordered by
        /// company and farm name.
        /// </summary>
        public FazendasDTO ListaFazendasDTO()
        {
            // ToDictionary needs distinct ids; each lookup then costs one hash access per farm.
            var empresas = new EmpresaRepository().ListaEmpresas().ToDictionary(e => e.Id);
            var unidades = new UnidadeDeNegocioRepository().ListaUnidades().ToDictionary(u => u.Id);

            // This projection is lazy; it runs once, inside the sort below.
            var fazendas = new FazendaDAO().Lista().Select(fazenda => new FazendasDTO.FazendaDTO
            {
                IdFazenda = fazenda.Id,
                NomeDaEmpresa = empresas.ContainsKey(fazenda.IdEmpresa) ? empresas[fazenda.IdEmpresa].Nome : null,
                NomeDaUnidade = unidades.ContainsKey(fazenda.IdUnidadeDeNegocio) ? unidades[fazenda.IdUnidadeDeNegocio].Nome : null,
                NomeDaFazenda = fazenda.Nome,
                InscricaoEstadual = fazenda.InscricaoEstadual,
                Ativa = fazenda.Ativa == 1 ? "Sim" : "Não"
            });

            return new FazendasDTO
            {
                Fazendas = new BindingList<FazendasDTO.FazendaDTO>(fazendas.OrderBy(f => f.NomeDaEmpresa).ThenBy(f => f.NomeDaFazenda).ToList())
            };
        }
    }
}

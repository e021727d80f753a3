/*
 * Prepares and applies the copy of a farm's talhões from one agricultural year to another.
 * Consulta builds a CopiaDeTalhoesDTO holding the farm, the UNIDADE_DE_AREA parameter, every year,
 * and the farm's talhões plus one total row per year. Salva reads that DTO back, clones each
 * destination talhão marked for copying into IdAnoDeDestino, and inserts the clones in a single
 * submit.
 */
namespace BusinessObjects.manager
{
	using BusinessObjects.dao;
	using BusinessObjects.dataContext;
	using BusinessObjects.repository;
	using Domain.entity;
	using Domain.dto;
	using Domain.type;
	using System.Collections.Generic;
    using System.Linq;

    public class CopiaDeTalhoesManager
    {
        public CopiaDeTalhoesDTO Consulta(int idFazenda)
        {
            CopiaDeTalhoesDTO dto = new CopiaDeTalhoesDTO();

            Fazenda fazenda = new FazendaDAO().Consulta(idFazenda);
            dto.IdFazenda = fazenda.Id;
            dto.NomeDaFazenda = fazenda.Nome;
            dto.UnidadeDeArea = new ParametroDeSistemaRepository().ValorDeParametro("UNIDADE_DE_AREA");

            dto.AnosDeOrigem = new List<CopiaDeTalhoesDTO.AnoAgricolaDTO>();
            dto.AnosDeDestino = new List<CopiaDeTalhoesDTO.AnoAgricolaDTO>();
            foreach (var ano in new AnoAgricolaRepository().ListaAnos().OrderBy(c => c.AnoFormatado))
            {
                CopiaDeTalhoesDTO.AnoAgricolaDTO item = new CopiaDeTalhoesDTO.AnoAgricolaDTO();
                item.IdAnoAgricola = ano.Id;
                item.Nome = ano.AnoFormatado;
                dto.AnosDeOrigem.Add(item);
                // The same item object goes into both lists, so a change made through one list
                // shows in the other.
                dto.AnosDeDestino.Add(item);
            }

            dto.TalhoesDeOrigem = new List<CopiaDeTalhoesDTO.TalhaoDTO>();
            dto.TalhoesDeDestino = new List<CopiaDeTalhoesDTO.TalhaoDTO>();
            // Talhões of every year are listed together, each tagged with its IdAnoAgricola.
            foreach (var talhao in new TalhaoDAO().ListaTalhoesDaFazenda(idFazenda).OrderBy(c=>c.Nome))
            {
                CopiaDeTalhoesDTO.TalhaoDTO item = new CopiaDeTalhoesDTO.TalhaoDTO();
                item.IdAnoAgricola = talhao.IdAnoAgricola;
                item.IdTalhao = talhao.Id;
                item.CodigoDoTalhao = talhao.Codigo;
                item.NomeDoTalhao = talhao.Nome;
                item.AreaUtil = talhao.AreaUtil;
                dto.TalhoesDeOrigem.Add(item);
                dto.TalhoesDeDestino.Add(item);
            }

            // inclua uma linha com os totais
            foreach (var ano in dto.AnosDeOrigem.Select(c => c.IdAnoAgricola).Distinct().OrderBy(c => c))
            {
                // One total row is made per distinct year id, in ascending order. If year 5 has
                // talhões of 10 and 12.5, its row reads Total 22.5, and a year with no talhões
                // gets 0. Totals added earlier carry other year ids, so they never enter a later
                // sum.
                CopiaDeTalhoesDTO.TalhaoDTO item = new CopiaDeTalhoesDTO.TalhaoDTO();
                item.IdAnoAgricola = ano;
                item.CodigoDoTalhao = string.Empty;
                item.NomeDoTalhao = "Total";
                item.AreaUtil = dto.TalhoesDeOrigem.Where(c => c.IdAnoAgricola == ano).Sum(c => c.AreaUtil);
                dto.TalhoesDeOrigem.Add(item);
                dto.TalhoesDeDestino.Add(item);
            }

            return dto;
        }

        public List<Talhao> Salva(CopiaDeTalhoesDTO formulario)
        {
            AppDataContext wu = WorkingUnit.GetDb();
            List<Talhao> talhoes = new List<Talhao>();

            List<Talhao> list = new TalhaoDAO().ListaTalhoesDaFazenda(formulario.IdFazenda).ToList();
            // Only destination rows whose Status is CopiarTalhaoParaAnoAgricola are copied, and
            // each one's source is matched by IdTalhao among the farm's stored talhões.
            foreach (var talhaoDto in formulario.TalhoesDeDestino.Where(c=>c.Status == State.CopiarTalhaoParaAnoAgricola))
            {
                Talhao talhao = list.FirstOrDefault(c => c.Id == talhaoDto.IdTalhao);
                Talhao clone = talhao.Clone();
                // Clearing Id and TimeStamp and setting IdAnoAgricola to IdAnoDeDestino makes each
                // clone insert as a new talhão in the destination year.
                clone.Id = 0;
                clone.TimeStamp = null;
                clone.IdAnoAgricola = formulario.IdAnoDeDestino;
                talhoes.Add(clone);
                wu.GetTable<Talhao>().InsertOnSubmit(clone);
            }
            // All clones are inserted in one SubmitChanges, and the returned list holds those same
            // clone objects.
            wu.SubmitChanges();
            return talhoes;
        }
    }
}

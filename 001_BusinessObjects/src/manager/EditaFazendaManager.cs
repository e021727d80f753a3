using System;
using System.Linq;
using BusinessObjects.dataContext;
using BusinessObjects.dao;
using Domain.entity;
using Domain.dto;
using MySql.Data.MySqlClient;

namespace BusinessObjects.manager
{
	public class EditaFazendaManager
	{
		/// <summary>
		/// An id of 0 yields a DTO for a blank, unsaved farm instead of reading the database.
		/// </summary>
		public EditaFazendaDTO Consulta(Int32 idFazenda)
		{
			//inicializa um novo dto
			EditaFazendaDTO editaFazendaDto = new EditaFazendaDTO();

			//se a fazenda for nova, cria uma nova, caso contrario consulta a existente
			Fazenda fazenda = (idFazenda == 0) ? new Fazenda() : new FazendaDAO().Consulta(idFazenda);

			//inicializa os campos do dto principal
			editaFazendaDto.Fazenda = new EditaFazendaDTO.FazendaDTO();
			editaFazendaDto.Fazenda.IdFazenda = fazenda.Id;
			editaFazendaDto.Fazenda.IdEmpresa = fazenda.IdEmpresa;
			editaFazendaDto.Fazenda.IdUnidade = fazenda.IdUnidadeDeNegocio;
			editaFazendaDto.Fazenda.Nome = fazenda.Nome;
			editaFazendaDto.Fazenda.InscricaoEstadual = fazenda.InscricaoEstadual;
			editaFazendaDto.Fazenda.IsAtiva = fazenda.Ativa == 1;
			
			//retorna o dto
			return editaFazendaDto;
		}
		/// <summary>
		/// Salva a fazenda preenchida
		/// </summary>
		/// <param name="fazendaDto">objeto DTO contendo os dados da fazenda</param>
		/// <returns>objeto DTO da fazenda atualizado com os dados do banco</returns>
		public EditaFazendaDTO.FazendaDTO Salva(EditaFazendaDTO.FazendaDTO fazendaDto)
		{
			//obtém o contexto de dados
			AppDataContext dataContext = WorkingUnit.GetDb();

			//se a fazenda for nova, cria uma nova, caso contrario consulta a existente
			Fazenda fazenda = (fazendaDto.IdFazenda == 0) ? new Fazenda() : new FazendaDAO().Consulta(fazendaDto.IdFazenda);
			// Captured before the DTO overwrites the unit, so the move check below can compare the
			// old unit with the new one.
			int idUnidadeOriginal = fazenda.IdUnidadeDeNegocio;

			//atualiza os campos do objeto de negocio
			fazenda.Ativa = (fazendaDto.IdFazenda == 0) ? 1 : fazenda.Ativa;
			fazenda.IdEmpresa = fazendaDto.IdEmpresa;
			fazenda.IdUnidadeDeNegocio = fazendaDto.IdUnidade;
			fazenda.Nome = fazendaDto.Nome;
			fazenda.InscricaoEstadual = fazendaDto.InscricaoEstadual;

			new FazendaDAO().Salva(fazenda);

			//Caso seja uma edição e a unidade seja diferente da original
			if (fazendaDto.IdFazenda != 0 && idUnidadeOriginal != fazendaDto.IdUnidade)
			{
				//Atualiza as unidades de negócio dos centros de custos da fazenda
				var idsCentros = new LavouraDAO().Lista(dataContext).Where(c => c.IdFazenda == fazenda.Id)
					.Select(c => c.IdCentroDeCusto).Distinct().ToList();

				// All cost centres are loaded and filtered in memory by the ids gathered from the
				// farm's crops.
				var centros = new CentroDeCustoDAO().Lista();

				if (idsCentros.Count > 0)
				{
					foreach (var centro in centros.Where(c => idsCentros.Contains(c.Id)))
					{
						// Every cost centre used by any crop of this farm follows the farm to its
						// new business unit; one failed save throws, and centres saved before it
						// keep the new unit.
						centro.IdUnidade = fazenda.IdUnidadeDeNegocio;
						if (GenericDAO<CentroDeCusto>.Save(centro).HasErrors)
						{
							throw new Exception("Erro ao atualizar unidades de negócio dos centros de custo da fazenda.");
						}
					}
				}
				
			}
			// For a new farm the id is only known after the save above, so the DTO is refreshed
			// from the entity.
			fazendaDto.IdFazenda = fazenda.Id;
			fazendaDto.IsAtiva = fazenda.Ativa == 1;
			
			return fazendaDto;
		}
	}
}

/*
 * Loads and saves the edit form data for one agricultural operation. GetDTO copies the operation's
 * fields into a DTO and adds choice lists: units sorted by abbreviation, and "SERVIÇO" accounts
 * sorted by name with a "Nenhuma" entry first. Save copies the DTO back onto the operation loaded
 * by the same id, rejects duplicates through IsUnique, saves, and reports the outcome through out
 * parameters. An account id of 0 stands for no account in both directions.
 */
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.repository;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.manager
{
	public class EditaOperacaoAgricolaManager
	{
		public static EditaOperacaoAgricolaDTO GetDTO(int idOperacao)
		{
			var dto = new EditaOperacaoAgricolaDTO();

			var operacao = GenericDAO<OperacaoAgricola>.Get(idOperacao);

			dto.Operacao = new EditaOperacaoAgricolaDTO.OperacaoDTO();
			dto.Operacao.IdOperacao = operacao.Id;
			dto.Operacao.Nome = operacao.Nome;
			dto.Operacao.IdUnidade = operacao.IdUnidadeDeMedida;
			// A null account becomes 0 so the form selects the "Nenhuma" entry inserted at the
			// head of the account list.
			dto.Operacao.IdContaContabil = operacao.IdContaContabil ?? 0;
			dto.Operacao.Ativa = operacao.Ativa;

			var unidades = new UnidadeDeMedidaRepository().ListaUnidades();
			var unidadesDTO = unidades.OrderBy(unidade => unidade.Abreviatura).Select(unidade =>
				new EditaOperacaoAgricolaDTO.UnidadeDTO
				{
					IdUnidade = unidade.Id,
					Nome = unidade.Abreviatura
				});
			dto.Unidades = unidadesDTO.ToList();
			
			var contas = new ContaContabilRepository().ListaContas();
			var contasDto = contas.Where(conta => conta.TipoDeCustoVariavel == "SERVIÇO").OrderBy(conta => conta.Nome).Select(conta =>
				new EditaOperacaoAgricolaDTO.ContaDTO
				{
					IdConta = conta.Id,
					Nome = conta.Nome
				});
			dto.Contas = contasDto.ToList();
			// Inserted after sorting, so "Nenhuma" stays first; Save turns its id 0 back into a
			// null account.
			dto.Contas.Insert(0, new EditaOperacaoAgricolaDTO.ContaDTO { IdConta = 0, Nome = "Nenhuma"});

			return dto;
		}

		public static EditaOperacaoAgricolaDTO.OperacaoDTO Save(EditaOperacaoAgricolaDTO.OperacaoDTO operacaoDto, out bool isSuccess, out string errorMessage)
		{
			//seta o resultado como falso
			isSuccess = false;
			errorMessage = string.Empty;

			//Preenche os dados da operacao
			var operacao = GenericDAO<OperacaoAgricola>.Get(operacaoDto.IdOperacao);
			operacao.Ativa = operacaoDto.Ativa;
			operacao.Nome = operacaoDto.Nome;
			operacao.IdUnidadeDeMedida = operacaoDto.IdUnidade;
			// Reverses the mapping in GetDTO: a DTO value of 0 stores null, while any other id is
			// stored as given.
			operacao.IdContaContabil = operacaoDto.IdContaContabil == 0 ? (int?)null : operacaoDto.IdContaContabil;

			//Se a operação não for única, retorna erro
			if (!new OperacaoAgricolaDAO().IsUnique(operacao))
			{
				// On either failure the DTO comes back unchanged and isSuccess stays false, so
				// callers must check the flag and message rather than the returned object.
				errorMessage = "Já existe uma operação agrícola com este nome!";
				return operacaoDto;
			}
			//Se ocorrer erro, retorna
            if (GenericDAO<OperacaoAgricola>.Save(operacao).HasErrors)
            {
                errorMessage = "Erro ao salvar o registro da operação.";
                return operacaoDto;
            }
			
			//Atualiza o dto com o id obtido no banco
			operacaoDto.IdOperacao = operacao.Id;

			//Seta o resultado como verdadeiro
			isSuccess = true;
			return operacaoDto;
		}
	}
}

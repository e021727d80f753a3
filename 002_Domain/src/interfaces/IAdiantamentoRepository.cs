using System;
using Domain.entity;

namespace Domain.interfaces 
{
	public interface IAdiantamentoRepository
	{
		/// <summary>
		///  Carrega um conjunto de ADIANTAMENTOS a partir da data informada.
		/// </summary>
		/// <param name="dataInicial"></param>
		void CarregaPool(DateTime dataInicial);

		AdiantamentoBO Consulta(int idAdiantamento);
	}
}

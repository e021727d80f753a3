/*
 * Lists a company's taxes and, for each name in NomeDeImposto.Nomes with no matching record,
 * creates, saves and appends a protected entry, so every name in that list appears in the result.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using BusinessObjects.dao;
using Domain.constants;

namespace BusinessObjects.manager
{
	public class ImpostoManager
	{
		public List<Imposto> Lista(int idEmpresa)
		{
			List<Imposto> impostos = new ImpostoDAO().Lista(idEmpresa);

			foreach (var nomeDeImposto in NomeDeImposto.Nomes)
			{
				Imposto imposto = impostos.Where(i => i.Nome == nomeDeImposto).FirstOrDefault();
				if (imposto == null)
				{
					imposto = new Imposto();
					imposto.IdEmpresa = idEmpresa;
					imposto.Nome = nomeDeImposto;
					imposto.Protegido = true;
					new ImpostoDAO().Salva(imposto);
					impostos.Add(imposto);
				}
			}

			return impostos;
		}
	}
}

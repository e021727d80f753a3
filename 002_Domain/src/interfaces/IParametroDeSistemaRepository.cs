/*
 * Repository contract for named system parameters: values read as string, bool or int, updates
 * from string, int, decimal or date values, and the tax withholding parameters as one object.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace Domain.interfaces
{
	public interface IParametroDeSistemaRepository
	{
		void AtualizaParametro(string nome, string valor, bool submitChanges);
		void AtualizaParametro(string nome, int valor, bool submitChanges);
		void AtualizaParametro(string nome, decimal valor, bool submitChanges);
		void AtualizaParametro(string nome, DateTime valor, bool submitChanges);
		ParametrosDasRetencoesDeImpostos ConsultaParametrosDasRetencoesDeImpostos();
		string ValorDeParametro(string nome);
		bool ValorDeParametroAsBool(string nome);
		int ValorDeParametroAsInt(string nome);
	}
}

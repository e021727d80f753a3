using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.proxy;
using Domain.entity;

namespace Domain.adapter
{
    public class NotaFiscalDeSaidaAdapter : AdapterBase    
    {
        /// <summary>
        /// Builds the list row for an outgoing note; Tipo must be loaded because its name is read
        /// without a null check.
        /// </summary>
        public void Adapta(NotaFiscalDeSaida nota, NotaFiscalDeSaidaProxy proxy)
        {
            proxy.DataDeEmissao = (DateTime)nota.DataDeEmissao;
            proxy.DataDeSaida = nota.DataDeSaida;
            proxy.Id = (int)nota.Id;
            proxy.IdEmpresa = (int)nota.IdEmpresa;
            proxy.NaturezaDaOperacao = nota.NaturezaDaOperacao;
            // When the state registration text is present the list shows it in the company column;
            // otherwise it falls back to the company name.
            proxy.NomeDaEmpresa = string.IsNullOrEmpty(nota.NumeroENomeDaInscricaoEstadual) ? nota.NomeDaEmpresa : nota.NumeroENomeDaInscricaoEstadual;
            proxy.NomeDoCliente = nota.NomeDoCliente;
            proxy.CnpjCpfDoCliente = nota.CnpjCpfDoCliente;
            proxy.NumeroNotaFiscal = nota.NumeroNotaFiscal;
            proxy.SerieNotaFiscal = nota.SerieNotaFiscal;
            proxy.ValorAcrescimosEDescontos = (decimal)nota.ValorAcrescimosEDescontos;
            proxy.ValorLiquido = (decimal)nota.ValorLiquido;
            proxy.ValorRecebido = (decimal)nota.ValorRecebido;
            proxy.ValorTotalDasDuplicatas = (decimal)nota.ValorTotalDasDuplicatas;
            proxy.ValorTotalDosProdutos = (decimal)nota.ValorTotalDosProdutos;
            proxy.IdFatura = (int?)nota.IdFatura;
            proxy.ValorLiquidoConfirmado = (decimal)nota.ValorLiquidoConfirmado;
            proxy.NomeDoTipo = nota.Tipo.Nome;
        }

        /// <summary>
        /// The row version is copied first; the casts below throw if IdEmpresa, DataDeEmissao or
        /// the totals are null.
        /// </summary>
        public void Adapta(NotaFiscalDeSaida nota, NotaFiscalDeSaidaEntity entity)
        {
            Copia(nota.TimeStamp, entity.TimeStamp);
            entity.IdCliente = nota.IdCliente;
            entity.IdEmpresa = (int)nota.IdEmpresa;
            entity.ChaveDeAcesso = nota.ChaveDeAcesso;
            entity.DataDeEmissao = (DateTime)nota.DataDeEmissao;
            entity.DataDeSaida = nota.DataDeSaida;
            entity.NaturezaDaOperacao = nota.NaturezaDaOperacao;
            entity.NumeroNotaFiscal = nota.NumeroNotaFiscal;
            entity.Observacoes = nota.Observacoes;
            entity.SerieNotaFiscal = nota.SerieNotaFiscal;
            entity.ValorAcrescimosEDescontos = (decimal)nota.ValorAcrescimosEDescontos;
            entity.ValorLiquido = (decimal)nota.ValorLiquido;
            entity.ValorTotalDosProdutos = (decimal)nota.ValorTotalDosProdutos;
            entity.IdAnoAgricola = (int?)nota.IdAnoAgricola;
            entity.IdInscricaoEstadual = nota.IdInscricaoEstadual;
            entity.IdPesagem = (int?)nota.IdPesagem;
            // The type is stored by the id of the loaded Tipo object, so Tipo must not be null.
            entity.IdTipo = (int)nota.Tipo.Id;
        }

        /// <summary>
        /// Item ids for revenue account, item, unit and business unit are required; the storage
        /// place and the grain contract may be null.
        /// </summary>
        public void Adapta(NotaFiscalDeSaida.Item item, ItemDeNotaFiscalDeSaidaEntity entity)
        {
            Copia(item.TimeStamp, entity.TimeStamp);
            // A CFOP of 0 is stored as null, so 0 and "not set" mean the same. For example, 0
            // becomes null and 5102 stays 5102.
            entity.CfopSaida = (int?)((item.CfopSaida.GetValueOrDefault() == 0 && item.CfopSaida.HasValue) ? (int?)null : item.CfopSaida);
            entity.Especificacoes = item.Especificacoes;
            entity.IdContaDeReceita = (int)item.IdContaDeReceita;
            entity.IdItem = item.IdItem;
            entity.NumeroDoLote = item.NumeroDoLote;
            entity.IdLocalDeArmazenagem = (int?)item.IdLocalDeArmazenagem;
            entity.IdUnidadeDeMedida = (int)item.IdUnidadeDeMedida;
            entity.IdUnidadeDeNegocio = (int)item.IdUnidadeDeNegocio;
            entity.IdContratoDeVendaDeGraos = item.IdContratoDeVendaDeGraos;
            entity.Quantidade = (decimal)item.Quantidade;
            entity.ValorAcrescimosEDescontos = (decimal)item.ValorAcrescimosEDescontos;
            entity.ValorCofins = (decimal)item.ValorCofins;
            entity.ValorCofinsSt = (decimal)item.ValorCofinsSt;
            entity.ValorDesconto = (decimal)item.ValorDesconto;
            entity.ValorFrete = (decimal)item.ValorFrete;
            entity.ValorIcms = (decimal)item.ValorIcms;
            entity.ValorIcmsSt = (decimal)item.ValorIcmsSt;
            entity.ValorIpi = (decimal)item.ValorIpi;
            entity.ValorLiquido = (decimal)item.ValorLiquido;
            entity.ValorOutrasDespesas = (decimal)item.ValorOutrasDespesas;
            entity.ValorPis = (decimal)item.ValorPis;
            entity.ValorPisSt = (decimal)item.ValorPisSt;
            entity.ValorSeguro = (decimal)item.ValorSeguro;
            entity.ValorTotal = (decimal)item.ValorTotal;
            entity.ValorUnitario = (decimal)item.ValorUnitario;
        }

        /// <summary>
        /// Volumes set no id or parent id here, so the caller has to link them to their note.
        /// </summary>
        public void Adapta(NotaFiscalDeSaida.Volume volume, VolumeDeNotaFiscalDeSaidaEntity entity)
        {
            entity.Especie = volume.Especie;
            entity.PesoBruto = volume.PesoBruto;
            entity.PesoLiquido = volume.PesoLiquido;
            entity.Quantidade = volume.Quantidade;
        }
    }
}

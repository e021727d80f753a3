/*
 * Maps outgoing invoices to their list row and entity, and their items and volumes to child
 * entities. Both header overloads read the invoice type through nota.Tipo, so Tipo must be set;
 * the entity stores only the type's Id. Item mapping casts several nullable ids and turns a zero
 * output CFOP into null. Neither child overload writes a parent invoice id.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.proxy;
using Domain.entity;

namespace Domain.adapter
{
    public class NotaFiscalDeSaidaAdapter : AdapterBase    
    {
        public void Adapta(NotaFiscalDeSaida nota, NotaFiscalDeSaidaProxy proxy)
        {
            proxy.DataDeEmissao = nota.DataDeEmissao;
            proxy.DataDeSaida = nota.DataDeSaida;
            proxy.Id = nota.Id;
            proxy.IdEmpresa = nota.IdEmpresa;
            proxy.NaturezaDaOperacao = nota.NaturezaDaOperacao;
            // The company column shows the state registration's number and name when that text is
            // non-empty, and otherwise the company name. For example, an empty or null
            // registration text falls back to NomeDaEmpresa.
            proxy.NomeDaEmpresa = string.IsNullOrEmpty(nota.NumeroENomeDaInscricaoEstadual) ? nota.NomeDaEmpresa : nota.NumeroENomeDaInscricaoEstadual;
            proxy.NomeDoCliente = nota.NomeDoCliente;
            proxy.CnpjCpfDoCliente = nota.CnpjCpfDoCliente;
            proxy.NumeroNotaFiscal = nota.NumeroNotaFiscal;
            proxy.SerieNotaFiscal = nota.SerieNotaFiscal;
            proxy.ValorAcrescimosEDescontos = nota.ValorAcrescimosEDescontos;
            proxy.ValorLiquido = nota.ValorLiquido;
            proxy.ValorRecebido = nota.ValorRecebido;
            proxy.ValorTotalDasDuplicatas = nota.ValorTotalDasDuplicatas;
            proxy.ValorTotalDosProdutos = nota.ValorTotalDosProdutos;
            proxy.IdFatura = nota.IdFatura;
            proxy.ValorLiquidoConfirmado = nota.ValorLiquidoConfirmado;
            proxy.NomeDoTipo = nota.Tipo.Nome;
        }

        /// <summary>
        /// The row version is copied first.
        /// </summary>
        public void Adapta(NotaFiscalDeSaida nota, NotaFiscalDeSaidaEntity entity)
        {
            Copia(nota.TimeStamp, entity.TimeStamp);
            // The entity's Id is not assigned in this overload, so it keeps whatever key it
            // already holds.
            entity.IdCliente = nota.IdCliente;
            entity.IdEmpresa = nota.IdEmpresa;
            entity.ChaveDeAcesso = nota.ChaveDeAcesso;
            entity.DataDeEmissao = nota.DataDeEmissao;
            entity.DataDeSaida = nota.DataDeSaida;
            entity.NaturezaDaOperacao = nota.NaturezaDaOperacao;
            entity.NumeroNotaFiscal = nota.NumeroNotaFiscal;
            entity.Observacoes = nota.Observacoes;
            entity.SerieNotaFiscal = nota.SerieNotaFiscal;
            entity.ValorAcrescimosEDescontos = nota.ValorAcrescimosEDescontos;
            entity.ValorLiquido = nota.ValorLiquido;
            entity.ValorTotalDosProdutos = nota.ValorTotalDosProdutos;
            entity.IdAnoAgricola = nota.IdAnoAgricola;
            entity.IdInscricaoEstadual = nota.IdInscricaoEstadual;
            entity.IdPesagem = nota.IdPesagem;
            // Only the type's Id is stored. As in the list-row overload, a null Tipo throws here.
            entity.IdTipo = nota.Tipo.Id;
        }

        public void Adapta(NotaFiscalDeSaida.Item item, ItemDeNotaFiscalDeSaidaEntity entity)
        {
            Copia(item.TimeStamp, entity.TimeStamp);
            // A CFOP of 0 is stored as null, and any other code is kept, e.g. 0 becomes null and
            // 5102 stays 5102. For a null CFOP, GetValueOrDefault returns 0 but HasValue is false,
            // so the original null passes through; the result is null either way.
            entity.CfopSaida = (item.CfopSaida.GetValueOrDefault() == 0 && item.CfopSaida.HasValue) ? (int?)null : item.CfopSaida;
            entity.Especificacoes = item.Especificacoes;
            // The revenue account, unit of measure and business unit ids are cast from nullable
            // values, and each cast throws InvalidOperationException if its value is missing.
            entity.IdContaDeReceita = (int)item.IdContaDeReceita;
            entity.IdItem = item.IdItem;
            entity.NumeroDoLote = item.NumeroDoLote;
            entity.IdLocalDeArmazenagem = item.IdLocalDeArmazenagem;
            entity.IdUnidadeDeMedida = (int)item.IdUnidadeDeMedida;
            entity.IdUnidadeDeNegocio = (int)item.IdUnidadeDeNegocio;
            entity.IdContratoDeVendaDeGraos = item.IdContratoDeVendaDeGraos;
            entity.Quantidade = item.Quantidade;
            entity.ValorAcrescimosEDescontos = item.ValorAcrescimosEDescontos;
            entity.ValorCofins = item.ValorCofins;
            entity.ValorCofinsSt = item.ValorCofinsSt;
            entity.ValorDesconto = item.ValorDesconto;
            entity.ValorFrete = item.ValorFrete;
            entity.ValorIcms = item.ValorIcms;
            entity.ValorIcmsSt = item.ValorIcmsSt;
            entity.ValorIpi = item.ValorIpi;
            entity.ValorLiquido = item.ValorLiquido;
            entity.ValorOutrasDespesas = item.ValorOutrasDespesas;
            entity.ValorPis = item.ValorPis;
            entity.ValorPisSt = item.ValorPisSt;
            entity.ValorSeguro = item.ValorSeguro;
            entity.ValorTotal = item.ValorTotal;
            entity.ValorUnitario = item.ValorUnitario;
        }

        /// <summary>
        /// Copies only the species, the two weights and the quantity; the volume's id, row version
        /// and invoice link are not written here.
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

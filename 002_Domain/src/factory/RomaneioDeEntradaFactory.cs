/*
 * Converts grain entry tickets between representations: an external ticket plus a classification
 * table into a RomaneioDeEntradaDTO, a DTO into a RomaneioDeEntradaBO, one table variable into one
 * discount entry, and stored discount records into DTO discounts. The first conversion creates one
 * DESTINO discount per table variable. It then writes each positive measured value from the ticket
 * into the discount whose parameter name matches, and throws when the table lacks that variable.
 * The other conversions copy fields one to one and keep no shared state, so the methods can be
 * called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.dto;

namespace Domain.factory
{
    public class RomaneioDeEntradaFactory
    {
        /// <summary>
        /// Weights are mapped with PesoLiquido taken from the external gross weight and
        /// PesoLimpoESeco from the external net weight. For example, a ticket with PesoBruto 30000
        /// and PesoLiquido 28500 yields PesoBruto 30000, PesoLiquido 30000, PesoBaseFrete 30000 and
        /// PesoLimpoESeco 28500.
        /// </summary>
        public RomaneioDeEntradaDTO CriaRomaneio(RomaneioZalratiaDTO romaneioZalratia, TabelaDeClassificacaoDeGraosDTO tabela)
        {
            RomaneioDeEntradaDTO romaneio = new RomaneioDeEntradaDTO();
            romaneio.DataDaEntrada = romaneioZalratia.Data;
            romaneio.IdTabelaDeClassificacao = tabela.Id;
            romaneio.NumeroNotaFiscalOrigem = romaneioZalratia.NumeroDaNotaFiscalDoProdutor.ToString();
            romaneio.NumeroRomaneioOrigem = romaneioZalratia.NumeroDoRomaneio;
            romaneio.PesoBaseFrete = romaneioZalratia.PesoBruto;
            romaneio.PesoBruto = romaneioZalratia.PesoBruto;
            romaneio.PesoDesconto = romaneioZalratia.Desconto;
            romaneio.PesoLiquido = romaneioZalratia.PesoBruto;
            romaneio.PesoLimpoESeco = romaneioZalratia.PesoLiquido;
            romaneio.PlacaDoVeiculo1 = romaneioZalratia.PlacaDoVeiculo;
            romaneio.TipoDeOrigem = "LAVOURA";
            // Discounts start as one entry per table variable, in the table's order, each typed
            // DESTINO and with no observed percentage yet; the lookups below only fill these
            // entries and never add new ones.
            romaneio.Descontos = new List<RomaneioDeEntradaDTO.Desconto>();
            foreach (var variavel in tabela.Variaveis){
                RomaneioDeEntradaDTO.Desconto desconto = new RomaneioDeEntradaDTO.Desconto();
                desconto.NomeDoParametro = variavel.Nome;
                desconto.IdVariavel = variavel.Id;
                desconto.Tipo = "DESTINO";

                romaneio.Descontos.Add(desconto);
            }

            // Only readings above zero are written. A zero or negative reading leaves the matching
            // discount untouched and does not require the table to have that variable.
            if (romaneioZalratia.Umidade > 0)
            {
                // Names are compared after ToUpper, so "Umidade" and "umidade" both match.
                // FirstOrDefault takes the first match, so if two variables share the name, only
                // the first gets the reading. A variable with a null Nome makes ToUpper throw.
                RomaneioDeEntradaDTO.Desconto desconto = romaneio.Descontos.FirstOrDefault(d => (d.NomeDoParametro.ToUpper() == "UMIDADE"));
                // A missing variable aborts the whole conversion with the table name in the
                // message, so no partly filled DTO is returned.
                if (desconto == null)
                    throw new Exception(String.Format("Não há uma variável para determinações de umidade na tabela {0}!", tabela.Nome));
                else
                    desconto.PercentagemObservada = romaneioZalratia.Umidade;
            }

            if (romaneioZalratia.PesoHectolitrico > 0)
            {
                // PesoHectolitrico is matched only against a variable named PH, in any letter
                // case.
                RomaneioDeEntradaDTO.Desconto desconto = romaneio.Descontos.FirstOrDefault(d => (d.NomeDoParametro.ToUpper() == "PH"));
                if (desconto == null)
                    throw new Exception(String.Format("Não há uma variável para determinações de PH na tabela {0}!", tabela.Nome));
                else
                    desconto.PercentagemObservada = romaneioZalratia.PesoHectolitrico;
            }

            if (romaneioZalratia.Germinados > 0)
            {
                // Singular and plural spellings are both accepted here and in the later checks.
                // GERMINACAO and PROTEINA also accept their accented forms.
                RomaneioDeEntradaDTO.Desconto desconto = romaneio.Descontos.FirstOrDefault(d => (d.NomeDoParametro.ToUpper() == "GERMINADO" || d.NomeDoParametro.ToUpper() == "GERMINADOS"));
                if (desconto == null)
                    throw new Exception(String.Format("Não há uma variável para determinações de grãos germinados na tabela {0}!", tabela.Nome));
                else
                    desconto.PercentagemObservada = romaneioZalratia.Germinados;
            }

            if (romaneioZalratia.Germinacao > 0)
            {
                // The accented literal is already upper case, so a table name such as "Germinação"
                // matches after ToUpper turns it into "GERMINAÇÃO".
                RomaneioDeEntradaDTO.Desconto desconto = romaneio.Descontos.FirstOrDefault(d => (d.NomeDoParametro.ToUpper() == "GERMINACAO" || d.NomeDoParametro.ToUpper() == "GERMINAÇÃO"));
                if (desconto == null)
                    throw new Exception(String.Format("Não há uma variável para determinações de germinação na tabela {0}!", tabela.Nome));
                else
                    desconto.PercentagemObservada = romaneioZalratia.Germinacao;
            }

            if (romaneioZalratia.Proteina > 0)
            {
                RomaneioDeEntradaDTO.Desconto desconto = romaneio.Descontos.FirstOrDefault(d => (d.NomeDoParametro.ToUpper() == "PROTEÍNA" || d.NomeDoParametro.ToUpper() == "PROTEINA"));
                if (desconto == null)
                    throw new Exception(String.Format("Não há uma variável para determinações de proteína na tabela {0}!", tabela.Nome));
                else
                    desconto.PercentagemObservada = romaneioZalratia.Proteina;
            }

            if (romaneioZalratia.Impurezas > 0)
            {
                RomaneioDeEntradaDTO.Desconto desconto = romaneio.Descontos.FirstOrDefault(d => (d.NomeDoParametro.ToUpper() == "IMPUREZA" || d.NomeDoParametro.ToUpper() == "IMPUREZAS"));
                if (desconto == null)
                    throw new Exception(String.Format("Não há uma variável para determinações de impurezas na tabela {0}!", tabela.Nome));
                else
                    desconto.PercentagemObservada = romaneioZalratia.Impurezas;
            }

            if (romaneioZalratia.Ardidos > 0)
            {
                RomaneioDeEntradaDTO.Desconto desconto = romaneio.Descontos.FirstOrDefault(d => (d.NomeDoParametro.ToUpper() == "ARDIDO" || d.NomeDoParametro.ToUpper() == "ARDIDOS"));
                if (desconto == null)
                    throw new Exception(String.Format("Não há uma variável para determinações de grãos ardidos na tabela {0}!", tabela.Nome));
                else
                    desconto.PercentagemObservada = romaneioZalratia.Ardidos;
            }

            if (romaneioZalratia.Avariados > 0)
            {
                RomaneioDeEntradaDTO.Desconto desconto = romaneio.Descontos.FirstOrDefault(d => (d.NomeDoParametro.ToUpper() == "AVARIADO" || d.NomeDoParametro.ToUpper() == "AVARIADOS"));
                if (desconto == null)
                    throw new Exception(String.Format("Não há uma variável para determinações de grãos avariados na tabela {0}!", tabela.Nome));
                else
                    desconto.PercentagemObservada = romaneioZalratia.Avariados;
            }

            // The returned DTO has observed percentages only; PercentagemDesconto, PesoBase and
            // PesoDesconto on its discounts are left unset by this method.
            return romaneio;
        }

        /// <summary>
        /// Copies every listed scalar field of the DTO one to one onto a new BO, with no validation
        /// or derived values. A field added to both types must be added here too, or its value will
        /// not reach the BO.
        /// </summary>
        public RomaneioDeEntradaBO CriaRomaneio(RomaneioDeEntradaDTO romaneioDTO)
        {
            RomaneioDeEntradaBO romaneioBO = new RomaneioDeEntradaBO();

            romaneioBO.DataDaEntrada = romaneioDTO.DataDaEntrada;
            romaneioBO.DataFechamentoFrete = romaneioDTO.DataFechamentoFrete;
            romaneioBO.DeclarouSojaIntacta = romaneioDTO.DeclarouSojaIntacta;
            romaneioBO.FretePorTonelada = romaneioDTO.FretePorTonelada;
            romaneioBO.HoraDaEntrada = romaneioDTO.HoraDaEntrada;
            romaneioBO.Id = romaneioDTO.Id;
            romaneioBO.IdAnoAgricola = romaneioDTO.IdAnoAgricola;
            romaneioBO.IdCentroDeCustoFrete = romaneioDTO.IdCentroDeCustoFrete;
            romaneioBO.IdContaDebitoFrete = romaneioDTO.IdContaDebitoFrete;
            romaneioBO.IdDeterminacaoDeUmidade = romaneioDTO.IdDeterminacaoDeUmidade;
            romaneioBO.IdFazenda = romaneioDTO.IdFazenda;
            romaneioBO.IdItemDeEstoque = romaneioDTO.IdItemDeEstoque;
            romaneioBO.IdLavoura = romaneioDTO.IdLavoura;
            romaneioBO.IdLocalDeArmazenagem = romaneioDTO.IdLocalDeArmazenagem;
            romaneioBO.IdPesagem = romaneioDTO.IdPesagem;
            romaneioBO.IdProdutor = romaneioDTO.IdProdutor;
            romaneioBO.IdTabelaDeClassificacao = romaneioDTO.IdTabelaDeClassificacao;
            romaneioBO.IdTransportadora = romaneioDTO.IdTransportadora;
            romaneioBO.IdUsuario = romaneioDTO.IdUsuario;
            romaneioBO.NomeDoMotorista = romaneioDTO.NomeDoMotorista;
            romaneioBO.NumeroDoConhecimento = romaneioDTO.NumeroDoConhecimento;
            romaneioBO.NumeroNotaFiscalOrigem = romaneioDTO.NumeroNotaFiscalOrigem;
            romaneioBO.NumeroRomaneioOrigem = romaneioDTO.NumeroRomaneioOrigem;
            romaneioBO.NumeroTesteSojaIntacta = romaneioDTO.NumeroTesteSojaIntacta;
            romaneioBO.Observacoes = romaneioDTO.Observacoes;
            romaneioBO.PMSSeco = romaneioDTO.PMSSeco;
            romaneioBO.PMSUmido = romaneioDTO.PMSUmido;
            romaneioBO.PesoBaseDescontoFrete = romaneioDTO.PesoBaseDescontoFrete;
            romaneioBO.PesoBaseFrete = romaneioDTO.PesoBaseFrete;
            romaneioBO.PesoBruto = romaneioDTO.PesoBruto;
            romaneioBO.PesoDesconto = romaneioDTO.PesoDesconto;
            romaneioBO.PesoLimpoESeco = romaneioDTO.PesoLimpoESeco;
            romaneioBO.PesoLiquido = romaneioDTO.PesoLiquido;
            romaneioBO.PlacaDoVeiculo1 = romaneioDTO.PlacaDoVeiculo1;
            romaneioBO.PlacaDoVeiculo2 = romaneioDTO.PlacaDoVeiculo2;
            romaneioBO.PrecoReferenciaDescontoFrete = romaneioDTO.PrecoReferenciaDescontoFrete;
            romaneioBO.Safra = romaneioDTO.Safra;
            romaneioBO.Tara = romaneioDTO.Tara;
            romaneioBO.TesteSojaIntactaPositivo = romaneioDTO.TesteSojaIntactaPositivo;
            romaneioBO.TimeStamp = romaneioDTO.TimeStamp;
            romaneioBO.TipoDeOrigem = romaneioDTO.TipoDeOrigem;
            romaneioBO.ValorBrutoFrete = romaneioDTO.ValorBrutoFrete;
            romaneioBO.ValorDescontoFrete = romaneioDTO.ValorDescontoFrete;
            romaneioBO.ValorLiquidoFrete = romaneioDTO.ValorLiquidoFrete;
            romaneioBO.ValorUnitario = romaneioDTO.ValorUnitario;

            // Discounts are rebuilt as new BO objects from the DTO's list, in the same order.
            // NomeDoParametro is not carried over. A null Descontos list makes the foreach throw.
            romaneioBO.Descontos = new List<RomaneioDeEntradaBO.Desconto>();
            RomaneioDeEntradaBO.Desconto descontoBO;

            foreach (var descontoDTO in romaneioDTO.Descontos)
            {
                descontoBO = new RomaneioDeEntradaBO.Desconto();

                // The discount is added before its fields are set; because the list holds the same
                // object, the result is the same as adding it afterwards.
                romaneioBO.Descontos.Add(descontoBO);

                descontoBO.Id = descontoDTO.Id;
                descontoBO.IdRomaneio = descontoDTO.IdRomaneio;
                descontoBO.IdVariavel = descontoDTO.IdVariavel;
                descontoBO.PercentagemDesconto = descontoDTO.PercentagemDesconto;
                descontoBO.PercentagemObservada = descontoDTO.PercentagemObservada;
                descontoBO.PesoBase = descontoDTO.PesoBase;
                descontoBO.PesoDesconto = descontoDTO.PesoDesconto;
                descontoBO.Tipo = descontoDTO.Tipo;
            }

            return romaneioBO;
        }

        /// <summary>
        /// Builds the same DESTINO entry that the first CriaRomaneio makes for each table variable,
        /// so entries built either way have the same shape and no observed percentage.
        /// </summary>
        public RomaneioDeEntradaDTO.Desconto CriaDesconto(TabelaDeClassificacaoDeGraosDTO.Variavel variavel)
        {
            return new RomaneioDeEntradaDTO.Desconto {
                                                        IdVariavel = variavel.Id,
                                                        NomeDoParametro = variavel.Nome,
                                                        Tipo = "DESTINO"
                                                     };
        }

        /// <summary>
        /// Copies stored DescontoEmRomaneio records into DTO discounts, including NomeDoParametro,
        /// and keeps the input order; an empty input gives an empty list.
        /// </summary>
        public List<RomaneioDeEntradaDTO.Desconto> CriaDescontos(IEnumerable<DescontoEmRomaneio> origens)
        {
            List<RomaneioDeEntradaDTO.Desconto> descontos = new List<RomaneioDeEntradaDTO.Desconto>();
            RomaneioDeEntradaDTO.Desconto desconto;
            foreach (var origem in origens)
            {
                desconto = new RomaneioDeEntradaDTO.Desconto();

                desconto.Id = origem.Id;
                desconto.IdRomaneio = origem.IdRomaneio;
                desconto.IdVariavel = origem.IdVariavel;
                desconto.NomeDoParametro = origem.NomeDoParametro;
                desconto.PercentagemDesconto = origem.PercentagemDesconto;
                desconto.PercentagemObservada = origem.PercentagemObservada;
                desconto.PesoBase = origem.PesoBase;
                desconto.PesoDesconto = origem.PesoDesconto;
                desconto.Tipo = origem.Tipo;

                descontos.Add(desconto);
            }

            return descontos;
        }
    }
}

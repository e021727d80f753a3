/*
 * Maps a weighing ticket either to its persistence entity, which keeps only keys and measured
 * values, or to a display proxy that also carries joined names and descriptions. The two overloads
 * are independent, and each writes into an object the caller supplies.
 */
using System;
using Domain.bo;
using Domain.entity;
using Domain.proxy;

namespace Domain.adapter
{
    public class PesagemAdapter : AdapterBase
    {
        /// <summary>
        /// Stores only foreign keys (IdBalanca, IdItemDeEstoque, IdLavoura) and no display names.
        /// PesoLiquido is copied, not recomputed from PesoNaEntrada and PesoNaSaida, so the three
        /// values must already agree. The timestamp goes through the inherited Copia.
        /// </summary>
        public void Adapta(Pesagem pesagem, PesagemEntity entity)
        {
            entity.Id = pesagem.Id;
            entity.IdBalanca = pesagem.IdBalanca;
            entity.NumeroDoTicket = pesagem.NumeroDoTicket;
            entity.TipoDeMovimentacao = pesagem.TipoDeMovimentacao;
            entity.NomeDoMotorista = pesagem.NomeDoMotorista;
            entity.PrimeiraPlaca = pesagem.PrimeiraPlaca;
            entity.SegundaPlaca = pesagem.SegundaPlaca;
            entity.DataEHoraDaEntrada = pesagem.DataEHoraDaEntrada;
            entity.DataEHoraDaSaida = pesagem.DataEHoraDaSaida;
            entity.PesoNaEntrada = pesagem.PesoNaEntrada;
            entity.PesoNaSaida = pesagem.PesoNaSaida;
            entity.PesoLiquido = pesagem.PesoLiquido;
            entity.DataEHoraDaEmissaoDoTicket = pesagem.DataEHoraDaEmissaoDoTicket;
            entity.DataEHoraDoCancelamento = pesagem.DataEHoraDoCancelamento;
            entity.IdItemDeEstoque = pesagem.IdItemDeEstoque;
            entity.IdLavoura = pesagem.IdLavoura;
            Copia(pesagem.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// Proxy overload: identifies the scale by PrefixoDaBalanca instead of IdBalanca, and adds
        /// Guid, unit of measure, crop-year, plot, crop and variety details for display. It copies
        /// no timestamp.
        /// </summary>
        public void Adapta(Pesagem pesagem, PesagemProxy proxy)
        {
            proxy.Guid = pesagem.Guid;
            proxy.Id = pesagem.Id;
            proxy.PrefixoDaBalanca = pesagem.PrefixoDaBalanca;
            proxy.NumeroDoTicket = pesagem.NumeroDoTicket;
            proxy.TipoDeMovimentacao = pesagem.TipoDeMovimentacao;
            proxy.NomeDoMotorista = pesagem.NomeDoMotorista;
            proxy.PrimeiraPlaca = pesagem.PrimeiraPlaca;
            proxy.SegundaPlaca = pesagem.SegundaPlaca;
            proxy.DataEHoraDaEntrada = pesagem.DataEHoraDaEntrada;
            proxy.DataEHoraDaSaida = pesagem.DataEHoraDaSaida;
            proxy.PesoNaEntrada = pesagem.PesoNaEntrada;
            proxy.PesoNaSaida = pesagem.PesoNaSaida;
            proxy.PesoLiquido = pesagem.PesoLiquido;
            proxy.DataEHoraDaEmissaoDoTicket = pesagem.DataEHoraDaEmissaoDoTicket;
            proxy.DataEHoraDoCancelamento = pesagem.DataEHoraDoCancelamento;
            proxy.IdItemDeEstoque = pesagem.IdItemDeEstoque;
            proxy.NomeDoItemDeEstoque = pesagem.NomeDoItemDeEstoque;
            proxy.IdUnidadeDeMedida = pesagem.IdUnidadeDeMedida;
            proxy.AbreviaturaDaUnidadeDeMedida = pesagem.AbreviaturaDaUnidadeDeMedida;
            proxy.TipoDeVinculo = pesagem.TipoDeVinculo;
            proxy.IdVinculo = pesagem.IdVinculo;
            // Without an IdVinculo the description is empty. Otherwise it joins the string form of
            // TipoDeVinculo, a space and NumeroDoDocumento; a type "X" and document "123" give "X
            // 123". A null NumeroDoDocumento concatenates as empty, which leaves "X ".
            proxy.DescricaoDoVinculo = !pesagem.IdVinculo.HasValue ? string.Empty : pesagem.TipoDeVinculo + " " + pesagem.NumeroDoDocumento;
            proxy.IdLavoura = pesagem.IdLavoura;
            proxy.NomeDoAnoAgricola = pesagem.NomeDoAnoAgricola;
            proxy.Safra = pesagem.Safra;
            proxy.CodigoDoTalhao = pesagem.CodigoDoTalhao;
            proxy.NomeDaCultura = pesagem.NomeDaCultura;
            proxy.NomeDaVariedade = pesagem.NomeDaVariedade;
            proxy.AreaDaLavoura = pesagem.AreaDaLavoura;
        }

    }
}

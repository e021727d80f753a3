/*
 * Translates an OrdemDeServicoBO into a proxy for listings, the OrdemDeServico entity, and one
 * entity for each Lavoura and each Insumo. A separate overload applies an
 * EncerramentoDeOrdemDeServicoDTO to an existing entity and overwrites only the execution fields
 * and the status. The order, Lavoura and Insumo storage overloads call Copia on the timestamp
 * before the field copies.
 */
using Domain.bo;
using Domain.entity;
using Domain.proxy;
using Domain.dto;

namespace Domain.adapter
{
    public class OrdemDeServicoAdapter : AdapterBase
    {
        /// <summary>
        /// The proxy gets only summary fields plus names and talhão codes already present on the
        /// business object; no timestamp is copied.
        /// </summary>
        public void Adapta (OrdemDeServicoBO bo, OrdemDeServicoProxy proxy)
        {
            proxy.AreaTotal = bo.AreaTotal;
            proxy.CodigosDosTalhoes = bo.CodigosDosTalhoes;
            proxy.DataDeEmissao = bo.DataDeEmissao;
            proxy.Id = bo.Id;
            proxy.NumeroContrato = bo.NumeroContrato;
            proxy.IdRequisicaoDeMaterial = bo.IdRequisicaoDeMaterial;
            proxy.NomeDaOperacao = bo.NomeDaOperacao;
            proxy.NomeDoOperador = bo.NomeDoOperador;
            proxy.NomeDaCultura = bo.NomeDaCultura;
            proxy.Numero = bo.Numero;
            proxy.Situacao = bo.Situacao;
        }

        public void Adapta (OrdemDeServicoBO bo, OrdemDeServico entity)
        {
            Copia (bo.TimeStamp, entity.TimeStamp);
            entity.AreaTotal = bo.AreaTotal;
            entity.CapacidadeDoTanque = bo.CapacidadeDoTanque;
            entity.DataCancelamento = bo.DataCancelamento;
            entity.DataDeEmissao = bo.DataDeEmissao;
            entity.DataExecucaoFinal = bo.DataExecucaoFinal;
            entity.DataExecucaoInicial = bo.DataExecucaoInicial;
            entity.DataLiquidacao = bo.DataLiquidacao;
            entity.DataRealizacao = bo.DataRealizacao;
            entity.HorasTrabalhadas = bo.HorasTrabalhadas;
            entity.HorimetroFinal = bo.HorimetroFinal;
            entity.HorimetroInicial = bo.HorimetroInicial;
            entity.IdAnoAgricola = bo.IdAnoAgricola;
            entity.IdContratoDeServico = bo.IdContratoDeServico;
            entity.IdCultura = bo.IdCultura;
            entity.IdFazenda = bo.IdFazenda;
            // The business object's IdMaquina goes into the entity's IdItemDeImobilizado and
            // IdImplemento into IdItemDeImobilizado2.
            entity.IdItemDeImobilizado = bo.IdMaquina;
            entity.IdItemDeImobilizado2 = bo.IdImplemento;
            entity.IdOperacaoAgricola = bo.IdOperacaoAgricola;
            entity.IdOperador = bo.IdOperador;
            entity.IdUsuario = bo.IdUsuario;
            entity.MotivoCancelamento = bo.MotivoCancelamento;
            entity.Numero = bo.Numero;
            entity.NumerodeTanques = bo.NumeroDeTanques;
            entity.Observacao = bo.Observacao;
            // QuantidadeDeLavouras is the size of bo.Lavouras, so an order with three Lavoura
            // items stores 3; a null list would fail here.
            entity.QuantidadeDeLavouras = bo.Lavouras.Count;
            entity.Safra = bo.Safra;
            entity.Situacao = bo.Situacao;
            entity.ValorPorHa = bo.ValorPorHa;
            entity.Vazao = bo.Vazao;
            entity.UmidadeRelativa = bo.UmidadeRelativa;
            entity.Temperatura = bo.Temperatura;
            entity.VelocidadeDoVento = bo.VelocidadeDoVento;
        }

        /// <summary>
        /// The link to the order comes from the child's own IdOrdemDeServico, not from an order
        /// entity argument.
        /// </summary>
        public void Adapta (OrdemDeServicoBO.Lavoura bo, LavouraDeOrdemDeServico entity)
        {
            Copia (bo.TimeStamp, entity.TimeStamp);
            entity.Area = bo.Area;
            entity.IdLavoura = bo.IdLavoura;
            entity.IdOrdemDeServico = bo.IdOrdemDeServico;
        }

        /// <summary>
        /// Dose, DosePorTanque and QuantidadeTotal are copied as given; none is recomputed from
        /// tank count or area.
        /// </summary>
        public void Adapta (OrdemDeServicoBO.Insumo bo, InsumoDeOrdemDeServico entity)
        {
            Copia (bo.TimeStamp, entity.TimeStamp);
            entity.IdOrdemDeServico = bo.IdOrdemDeServico;
            entity.Dose = bo.Dose;
            entity.DosePorTanque = bo.DosePorTanque;
            entity.IdItemDeEstoque = bo.IdItemDeEstoque;
            entity.QuantidadeTotal = bo.QuantidadeTotal;
        }

        /// <summary>
        /// Closing writes the realization date, both asset ids, the hour-meter readings and the
        /// worked hours from the DTO, then sets Situacao to the literal "Encerrada". Every other
        /// field, the timestamp included, is left as it was.
        /// </summary>
        public void Adapta(EncerramentoDeOrdemDeServicoDTO encerramento, OrdemDeServico entity)
        {
            entity.DataRealizacao = encerramento.DataRealizacao;
            entity.IdItemDeImobilizado = encerramento.IdItemDeImobilizado;
            entity.IdItemDeImobilizado2 = encerramento.IdItemDeImobilizado2;
            entity.HorimetroInicial = encerramento.HorimetroInicial;
            entity.HorimetroFinal = encerramento.HorimetroFinal;
            entity.HorasTrabalhadas = encerramento.HorasTrabalhadas;
            entity.Situacao = "Encerrada";
        }
    }
}

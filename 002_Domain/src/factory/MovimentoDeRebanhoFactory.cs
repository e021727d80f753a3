/*
 * Builds herd movement business objects, either the two halves of an animal transfer or a single
 * movement from its DTO. A transfer becomes an exit by transfer at the origin local and an entry
 * by transfer at the destination local. Both halves share the date, GTA data, document number and
 * price, and each item is copied into both, pointed at its own movement id. CriaMovimento copies a
 * general movement, including its notes, TimeStamp and item ids, and attaches a new animal only to
 * items of entry movements. Every movement gets the repository passed in.
 */
using System.Collections.Generic;
using Domain.bo;
using Domain.view;
using Domain.vo;
using Domain.interfaces;
using Domain.dto;

namespace Domain.factory
{
    public class MovimentoDeRebanhoFactory
    {
        /// <summary>
        /// IdNotaDeFornecedor, IdNotaDeSaida, TimeStamp and item Ids are not set on the transfer
        /// halves; only the fields below are copied.
        /// </summary>
        public MovimentoDeRebanhoBO CriaMovimentoDeOrigem(TransferenciaDeAnimaisDTO transferencia, IRepositorio repositorio)
        {
            MovimentoDeRebanhoBO movimentoDeOrigem = new MovimentoDeRebanhoBO();
            movimentoDeOrigem.Repositorio = repositorio;
            movimentoDeOrigem.Data = transferencia.Data;
            movimentoDeOrigem.Id = transferencia.IdMovimentoDeOrigem;
            movimentoDeOrigem.IdEmpresaGTA = transferencia.IdEmpresaGTA;
            movimentoDeOrigem.IdLocal = transferencia.IdLocalDeOrigem;
            movimentoDeOrigem.IdTipoDeMovimento = TipoDeMovimentoDeRebanhoVO.SaidaPorTransferencia.Id;
            movimentoDeOrigem.NumeroDaGTA = transferencia.NumeroDaGTA;
            movimentoDeOrigem.NumeroDocumento = transferencia.NumeroDocumento;
            movimentoDeOrigem.PrecoUnitario = transferencia.PrecoUnitario;
            movimentoDeOrigem.UnidadeDoPreco = transferencia.UnidadeDoPreco;
            movimentoDeOrigem.Itens = new List<MovimentoDeRebanhoBO.Item>();
            foreach (var it in transferencia.Itens)
            {
                MovimentoDeRebanhoBO.Item item = new MovimentoDeRebanhoBO.Item();
                item.IdAnimal = it.IdAnimal;
                // Each item takes its movement id from the transfer rather than from the item, so
                // both halves list the same animals under different movements.
                item.IdMovimento = transferencia.IdMovimentoDeOrigem;
                item.Idade = it.Idade;
                item.Peso = it.Peso;
                item.Valor = it.Valor;
                movimentoDeOrigem.Itens.Add(item);
            }
            return movimentoDeOrigem;
        }

        /// <summary>
        /// Does the same copy as CriaMovimentoDeOrigem and differs only in the destination id, the
        /// destination local and the entry-by-transfer type.
        /// </summary>
        public MovimentoDeRebanhoBO CriaMovimentoDeDestino(TransferenciaDeAnimaisDTO transferencia, IRepositorio repositorio)
        {
            MovimentoDeRebanhoBO movimentoDeDestino = new MovimentoDeRebanhoBO();
            movimentoDeDestino.Repositorio = repositorio;
            movimentoDeDestino.Data = transferencia.Data;
            movimentoDeDestino.Id = transferencia.IdMovimentoDeDestino;
            movimentoDeDestino.IdEmpresaGTA = transferencia.IdEmpresaGTA;
            movimentoDeDestino.IdLocal = transferencia.IdLocalDeDestino;
            movimentoDeDestino.IdTipoDeMovimento = TipoDeMovimentoDeRebanhoVO.EntradaPorTransferencia.Id;
            movimentoDeDestino.NumeroDocumento = transferencia.NumeroDocumento;
            movimentoDeDestino.NumeroDaGTA = transferencia.NumeroDaGTA;
            movimentoDeDestino.PrecoUnitario = transferencia.PrecoUnitario;
            movimentoDeDestino.UnidadeDoPreco = transferencia.UnidadeDoPreco;
            movimentoDeDestino.Itens = new List<MovimentoDeRebanhoBO.Item>();
            foreach (var it in transferencia.Itens)
            {
                MovimentoDeRebanhoBO.Item item = new MovimentoDeRebanhoBO.Item();
                item.IdAnimal = it.IdAnimal;
                item.IdMovimento = transferencia.IdMovimentoDeDestino;
                item.Idade = it.Idade;
                item.Peso = it.Peso;
                item.Valor = it.Valor;
                movimentoDeDestino.Itens.Add(item);
            }
            return movimentoDeDestino;
        }

        public MovimentoDeRebanhoBO CriaMovimento(MovimentoDeRebanhoDTO movimentoDTO, IRepositorio repositorio)
        {
            MovimentoDeRebanhoBO movimento = new MovimentoDeRebanhoBO();
            movimento.Repositorio = repositorio;
            movimento.Data = movimentoDTO.Data;
            movimento.Id = movimentoDTO.Id;
            movimento.IdEmpresaGTA = movimentoDTO.IdEmpresaGTA;
            movimento.IdLocal = movimentoDTO.IdLocal;
            movimento.IdNotaDeFornecedor = movimentoDTO.IdNotaDeFornecedor;
            movimento.IdNotaDeSaida = movimentoDTO.IdNotaDeSaida;
            movimento.IdTipoDeMovimento = movimentoDTO.IdTipoDeMovimento;
            movimento.NumeroDaGTA = movimentoDTO.NumeroDaGTA;
            movimento.NumeroDocumento = movimentoDTO.NumeroDocumento;
            movimento.PrecoUnitario = movimentoDTO.PrecoUnitario;
            movimento.UnidadeDoPreco = movimentoDTO.UnidadeDoPreco;
            movimento.TimeStamp = movimentoDTO.TimeStamp;
            movimento.Itens = new List<MovimentoDeRebanhoBO.Item>();

            foreach (MovimentoDeRebanhoDTO.Item it in movimentoDTO.Itens)
            {
                MovimentoDeRebanhoBO.Item item = new MovimentoDeRebanhoBO.Item();
                item.Id = it.Id;
                item.IdAnimal = it.IdAnimal;
                // Unlike the transfer methods, the item Id and IdMovimento come from each item DTO
                // as given.
                item.IdMovimento = it.IdMovimento;
                item.Idade = it.Idade;                
                item.Peso = it.Peso;
                item.Valor = it.Valor;
                // TipoDeMovimento is read after Repositorio and IdTipoDeMovimento were set above.
                // When it is null or its Natureza is not exactly "Entrada", the item gets no
                // Animal; otherwise AnimalFactory builds a new animal from each item DTO.
                item.Animal = movimento.TipoDeMovimento != null && movimento.TipoDeMovimento.Natureza == "Entrada" ? new AnimalFactory().CriaAnimal(it, repositorio) : null;
                movimento.Itens.Add(item);
            }

            return movimento;
        }
    }
}

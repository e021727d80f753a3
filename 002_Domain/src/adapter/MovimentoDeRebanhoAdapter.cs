/*
 * Maps herd movements and their animals between BO, entity and DTO forms. The summary overloads
 * work out how many animals and how much weight enter or leave. They do this by comparing the
 * movement type's Natureza with the literal strings "Entrada" and "Saída". A transfer can be
 * summarised from either side by passing the outgoing or the incoming type. The remaining
 * overloads copy animal fields between the animal DTOs and the movement and transfer item DTOs,
 * and turn a movement item into its per-animal entity.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;
using System.Linq.Expressions;
using System.Linq;

namespace Domain.adapter
{
    public class MovimentoDeRebanhoAdapter : AdapterBase
    {
        public void Adapta (MovimentoDeRebanhoBO bo, MovimentoDeRebanhoEntity entity)
        {
            entity.Data = bo.Data;
            entity.Id = bo.Id;
            entity.IdEmpresaGTA = bo.IdEmpresaGTA;
            entity.IdLocal = bo.IdLocal;
            entity.IdNotaDeFornecedor = bo.IdNotaDeFornecedor;
            entity.IdNotaDeSaida = bo.IdNotaDeSaida;
            entity.IdTipoDeMovimento = bo.IdTipoDeMovimento;
            entity.NumeroDaGTA = bo.NumeroDaGTA;
            entity.NumeroDocumento = bo.NumeroDocumento;
            entity.PrecoUnitario = bo.PrecoUnitario;
            entity.UnidadeDoPreco = bo.UnidadeDoPreco;
            this.Copia (bo.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// The movement type is looked up from its id. When the lookup gives null, all four count
        /// and weight fields become 0.
        /// </summary>
        public void Adapta (MovimentoDeRebanhoDTO movimento, MovimentosDeRebanhoDTO.Movimento dto)
        {
            var tipoDeMovimento = TipoDeMovimentoDeRebanhoVO.Tipo (movimento.IdTipoDeMovimento);
            dto.Data = movimento.Data;
            dto.IdMovimento = movimento.Id;
            dto.IdLocal = movimento.IdLocal;
            dto.IdTipoDeMovimento = movimento.IdTipoDeMovimento;
            dto.NomeDaEmpresaGTA = movimento.NomeDaEmpresaGTA;
            dto.NomeDoLocal = movimento.NomeDoLocal;
            dto.NumeroDaGTA = movimento.NumeroDaGTA;
            dto.NumeroDocumento = movimento.NumeroDocumento;
            // Any Natureza other than "Saída" counts as entry, and any other than "Entrada" counts
            // as exit, so a type with a third value counts on both sides. For example, 5 items
            // under a "Saída" type give 0 in and 5 out.
            dto.NumeroDeAnimaisEntrada =
                tipoDeMovimento != null && tipoDeMovimento.Natureza != "Saída" ? movimento.Itens.Count : 0;
            dto.NumeroDeAnimaisSaida =
                tipoDeMovimento != null && tipoDeMovimento.Natureza != "Entrada" ? movimento.Itens.Count : 0;
            // Each weight is the sum of the items' Peso values. An empty item list gives 0.
            dto.PesoEntrada = tipoDeMovimento == null || tipoDeMovimento.Natureza == "Saída" ? 0 :
            (from m in movimento.Itens select m.Peso).Sum ();
            dto.PesoSaida = tipoDeMovimento == null || tipoDeMovimento.Natureza == "Entrada" ? 0 :
            (from m in movimento.Itens select m.Peso).Sum ();
        }

        /// <summary>
        /// tipoDeMovimento must not be null. A "Saída" type shows the origin movement, location and
        /// name, and any other value shows the destination side.
        /// </summary>
        public void Adapta (TransferenciaDeAnimaisDTO transferencia, MovimentosDeRebanhoDTO.Movimento dto, TipoDeMovimentoDeRebanhoVO tipoDeMovimento)
        {
            dto.Data = transferencia.Data;
            dto.IdMovimento = tipoDeMovimento.Natureza == "Saída" ? transferencia.IdMovimentoDeOrigem :
            transferencia.IdMovimentoDeDestino;
            dto.IdLocal = tipoDeMovimento.Natureza == "Saída" ? transferencia.IdLocalDeOrigem :
            transferencia.IdLocalDeDestino;
            dto.IdTipoDeMovimento = tipoDeMovimento.Id;
            dto.NomeDaEmpresaGTA = transferencia.NomeDaEmpresaGTA;
            dto.NomeDoLocal = tipoDeMovimento.Natureza == "Saída" ? transferencia.NomeDoLocalDeOrigem :
            transferencia.NomeDoLocaDeDestino;
            dto.NumeroDaGTA = transferencia.NumeroDaGTA;
            dto.NumeroDocumento = transferencia.NumeroDocumento;
            // Counts follow the same rule as the overload above. For example, 3 animals under an
            // "Entrada" type give 3 in and 0 out.
            dto.NumeroDeAnimaisEntrada = tipoDeMovimento.Natureza == "Saída" ? 0 : transferencia.Itens.Count;
            dto.NumeroDeAnimaisSaida = tipoDeMovimento.Natureza == "Entrada" ? 0 : transferencia.Itens.Count;
            dto.PesoEntrada = tipoDeMovimento.Natureza == "Saída" ? 0 :
            (from m in transferencia.Itens select m.Peso).Sum ();
            dto.PesoSaida = tipoDeMovimento.Natureza == "Entrada" ? 0 :
            (from m in transferencia.Itens select m.Peso).Sum ();
        }

        /// <summary>
        /// No Id or timestamp is set. The row is tied to its movement through IdMovimento and to
        /// the animal through IdAnimal.
        /// </summary>
        public void Adapta (MovimentoDeRebanhoBO.Item bo, MovimentoDeAnimalEntity entity)
        {
            entity.IdAnimal = bo.IdAnimal;
            entity.IdMovimento = bo.IdMovimento;
            entity.Peso = bo.Peso;
            entity.Valor = bo.Valor;
            entity.Idade = bo.Idade;
        }

        /// <summary>
        /// Procedencia is copied here and back in the reverse overload below. The AnimaisDTO.Animal
        /// overloads do not carry it.
        /// </summary>
        public void Adapta (AnimalDTO animal, MovimentoDeRebanhoDTO.Item item)
        {
            item.Categoria = animal.Categoria;
            item.Codigo = animal.Codigo;
            item.IdAnimal = animal.Id;
            item.IdRaca = animal.IdRaca;
            item.NomeDaRaca = animal.NomeDaRaca;
            item.Procedencia = animal.Procedencia;
        }

        public void Adapta (MovimentoDeRebanhoDTO.Item item, AnimalDTO animal)
        {
            animal.Categoria = item.Categoria;
            animal.Codigo = item.Codigo;
            animal.Id = item.IdAnimal;
            animal.IdRaca = item.IdRaca;
            animal.NomeDaRaca = item.NomeDaRaca;
            animal.Procedencia = item.Procedencia;
        }

        /// <summary>
        /// Sets only identification and breed fields. Peso, Valor and Procedencia on the item are
        /// left unchanged.
        /// </summary>
        public void Adapta (AnimaisDTO.Animal animal, MovimentoDeRebanhoDTO.Item item)
        {
            item.Categoria = animal.Categoria;
            item.Codigo = animal.Codigo;
            item.IdAnimal = animal.Id;
            item.IdRaca = animal.IdRaca;
            item.NomeDaRaca = animal.NomeDaRaca;
        }

        /// <summary>
        /// Also carries weight and value. The transfer summary overload above sums the Peso of
        /// these items.
        /// </summary>
        public void Adapta (AnimaisDTO.Animal animal, TransferenciaDeAnimaisDTO.Item item)
        {
            item.Categoria = animal.Categoria;
            item.Codigo = animal.Codigo;
            item.IdAnimal = animal.Id;
            item.IdRaca = animal.IdRaca;
            item.NomeDaRaca = animal.NomeDaRaca;
            item.Peso = animal.Peso;
            item.Valor = animal.Valor;
        }
    }
}

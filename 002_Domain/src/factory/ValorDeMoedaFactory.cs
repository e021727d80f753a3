using System;
using Domain.bo;
using Domain.entity;

namespace Domain.factory
{
    public class ValorDeMoedaFactory
    {
        /// <summary>
        /// A new quote of one currency for one date, with its buy and sell values; the Id stays 0
        /// until it is saved.
        /// </summary>
        public ValorDeMoeda Cria(int idMoeda, DateTime data, decimal valorCompra, decimal valorVenda)
        {
            ValorDeMoeda valor = new ValorDeMoeda();

            valor.IdMoeda = idMoeda;
            valor.Data = data;
            valor.ValorCompra = valorCompra;
            valor.ValorVenda = valorVenda;

            return valor;
        }
    }
}

/*
 * Compacts and restores the DTO's items by company, client, supplier name and supplier CNPJ
 * through Normalizer<T>. Normalize returns one lookup list per column and stores numeric keys on
 * the items, and Denormalize writes the texts back from those lists. Keys start at 1 separately in
 * each column.
 */
using Domain.dto;
using Domain.vo;
using System;

namespace Domain.normalizer
{
    public static class ContasAPagarVinculadasAContasAReceberNormalizer
    {
        public static void Normalize(this ContasAPagarVinculadasAContasAReceberDTO fila)
        {
            var normalizer = new Normalizer<ContasAPagarVinculadasAContasAReceberDTO.Item>(fila.Itens);
            fila.Empresas = normalizer.Normalize("NomeDaEmpresa", "NomeDaEmpresaKey");
            fila.Clientes = normalizer.Normalize("NomeDoCliente", "NomeDoClienteKey");
            fila.NomesDeFornecedores = normalizer.Normalize("NomeDoFornecedor", "NomeDoFornecedorKey");
            fila.CnpjsDeFornecedores = normalizer.Normalize("CnpjDoFornecedor", "CnpjDoFornecedorKey");
        }

        /// <summary>
        /// Each list must be non-null and have unique Ids, since Normalizer.Denormalize builds a
        /// dictionary from it.
        /// </summary>
        public static void Denormalize(this ContasAPagarVinculadasAContasAReceberDTO fila)
        {
            var normalizer = new Normalizer<ContasAPagarVinculadasAContasAReceberDTO.Item>(fila.Itens);
            normalizer.Denormalize(fila.Empresas, "NomeDaEmpresa", "NomeDaEmpresaKey");
            normalizer.Denormalize(fila.Clientes, "NomeDoCliente", "NomeDoClienteKey");
            normalizer.Denormalize(fila.NomesDeFornecedores, "NomeDoFornecedor", "NomeDoFornecedorKey");
            normalizer.Denormalize(fila.CnpjsDeFornecedores, "CnpjDoFornecedor", "CnpjDoFornecedorKey");
        }
    }
}

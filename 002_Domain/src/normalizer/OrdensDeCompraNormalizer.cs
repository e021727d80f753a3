/*
 * Compacts and restores purchase orders through Normalizer<T> for seven text columns: company,
 * supplier, currency, delivery address, title, destination and crop name. Normalize returns a
 * lookup list per column and stores each order's key, and Denormalize uses the same property pairs
 * to write the texts back.
 */
using Domain.dto;
using Domain.vo;
using System;

namespace Domain.normalizer
{
    public static class OrdensDeCompraNormalizer
    {
        /// <summary>
        /// Each column gets its own numbering from 1, so key 1 in Empresas and key 1 in
        /// Fornecedores are unrelated. A list must be passed back with the same property pair it
        /// was made from.
        /// </summary>
        public static void Normalize(this OrdensDeComprasDTO ordens)
        {
            Normalizer<OrdensDeComprasDTO.Ordem> normalizer = new Normalizer<OrdensDeComprasDTO.Ordem>(ordens.Ordens);
            ordens.Empresas = normalizer.Normalize("NomeDaEmpresa", "NomeDaEmpresaKey");
            ordens.Fornecedores = normalizer.Normalize("NomeDoFornecedor", "NomeDoFornecedorKey");
            ordens.Moedas = normalizer.Normalize("NomeDaMoeda", "NomeDaMoedaKey");
            ordens.EnderecosDeEntrega = normalizer.Normalize("EnderecoDeEntrega", "EnderecoDeEntregaKey");
            ordens.Titulos = normalizer.Normalize("Titulo", "TituloKey");
            ordens.Destinacoes = normalizer.Normalize("Destinacao", "DestinacaoKey");
            ordens.Culturas = normalizer.Normalize("NomeDaCultura", "NomeDaCulturaKey");
        }

        /// <summary>
        /// Each pair touches different properties, so the order of these calls does not affect the
        /// result, but every list must be non-null.
        /// </summary>
        public static void Denormalize(this OrdensDeComprasDTO ordens)
        {
            Normalizer<OrdensDeComprasDTO.Ordem> normalizer = new Normalizer<OrdensDeComprasDTO.Ordem>(ordens.Ordens);
            normalizer.Denormalize(ordens.Empresas, "NomeDaEmpresa", "NomeDaEmpresaKey");
            normalizer.Denormalize(ordens.Fornecedores, "NomeDoFornecedor", "NomeDoFornecedorKey");
            normalizer.Denormalize(ordens.Moedas, "NomeDaMoeda", "NomeDaMoedaKey");
            normalizer.Denormalize(ordens.EnderecosDeEntrega, "EnderecoDeEntrega", "EnderecoDeEntregaKey");
            normalizer.Denormalize(ordens.Titulos, "Titulo", "TituloKey");
            normalizer.Denormalize(ordens.Destinacoes, "Destinacao", "DestinacaoKey");
            normalizer.Denormalize(ordens.Culturas, "NomeDaCultura", "NomeDaCulturaKey");
        }
    }
}

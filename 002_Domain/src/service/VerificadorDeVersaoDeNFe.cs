/*
 * Holds the three infNFe types that XmlDomainSerializer.DesserializaNotaFiscal can return, and
 * answers whether a given Type is exactly one of them.
 */
using System;
using System.Collections.Generic;

namespace Domain.service
{
    public class VerificadorDeVersaoDeNFe
    {
        private readonly List<Type> versoesSuportadas = new List<Type>()
        {
            typeof(nfe200.TNFeInfNFe),
            typeof(nfe310.TNFeInfNFe),
            typeof(nfe400.TNFeInfNFe),
        };


        public bool IsVersaoSuportada(Type versao)
        {
            return versoesSuportadas.Contains(versao);
        }
    }
}

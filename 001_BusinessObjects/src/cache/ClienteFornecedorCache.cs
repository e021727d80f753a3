/*
 * Caches clients and suppliers in a list and in a dictionary keyed by Id. Atualiza and Exclui
 * change both structures together. Each constructor call or update sets CacheInfo.Versao to the
 * largest converted TimeStamp present, while each delete sets it to Int64.MaxValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.cache
{
    public class ClienteFornecedorCache : CacheBase
    {

        public List<ClienteFornecedorBO> ClientesFornecedores { get; private set; }

        public Dictionary<int, ClienteFornecedorBO> ClientesFornecedoresPorId { get; private set; }

        public ClienteFornecedorCache(IEnumerable<ClienteFornecedorBO> clientesFornecedores)
        {
            ClientesFornecedores = clientesFornecedores.ToList();
            // The source is enumerated twice, once here and once by ToList. Duplicate Ids make
            // ToDictionary throw.
            ClientesFornecedoresPorId = clientesFornecedores.ToDictionary(a => a.Id);
            calculaVersao();
        }

        public void Atualiza(ClienteFornecedorBO clienteFornecedor)
        {
            // Replacing by Id keeps the list and the dictionary free of duplicate ids. An updated
            // entry moves to the end of the list.
            var existente = ClientesFornecedores.FirstOrDefault(a => a.Id == clienteFornecedor.Id);
            if (existente != null)
                ClientesFornecedores.Remove(existente);
            ClientesFornecedores.Add(clienteFornecedor);
            if (ClientesFornecedoresPorId.ContainsKey(clienteFornecedor.Id))
                ClientesFornecedoresPorId[clienteFornecedor.Id] = clienteFornecedor;
            else
                ClientesFornecedoresPorId.Add(clienteFornecedor.Id, clienteFornecedor);
            calculaVersao();
        }

        public void Exclui(int idClienteFornecedor)
        {
            var existente = ClientesFornecedores.FirstOrDefault(a => a.Id == idClienteFornecedor);
            if (existente != null)
                ClientesFornecedores.Remove(existente);
            if (ClientesFornecedoresPorId.ContainsKey(idClienteFornecedor))
                ClientesFornecedoresPorId.Remove(idClienteFornecedor);
            // The version is set to Int64.MaxValue even when the id was not cached.
            CacheInfo.Versao = Int64.MaxValue;
        }

        protected sealed override void calculaVersao()
        {
            // Example: TimeStamps converting to 10, 42 and 7 give version 42. No entries give 0.
            CacheInfo.Versao = ClientesFornecedores.Any() ? ClientesFornecedores.OrderByDescending(e => e.TimeStamp.ConvertToInt()).Select(e => e.TimeStamp.ConvertToInt()).First() : 0;
        }

    }
}

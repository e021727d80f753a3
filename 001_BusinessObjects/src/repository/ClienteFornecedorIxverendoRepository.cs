/*
 * Reads, saves and deletes clients and suppliers in the shape exchanged with the integration. It
 * translates between the municipality id stored on the row and the municipality name plus state
 * abbreviation carried by ClienteFornecedorIxverendo. Consulta turns the id into names through
 * left joins. Salva turns the names back into an id and refuses to save when none matches. Both
 * writes go through the data context's change tracking and a single SubmitChanges, then bring the
 * per-database client/supplier cache held by CacheProvider back in step.
 */
using System;
using System.Linq;
using BusinessObjects.cache;
using Domain.entity;
using Domain.ixverencao;

namespace BusinessObjects.repository
{
    /// <summary>
    /// Clients and suppliers as exchanged with the integration: the municipality travels by name
    /// and state abbreviation instead of by id.
    /// </summary>
    public class ClienteFornecedorIxverendoRepository : RepositoryBase
    {
        /// <summary>
        /// Null when no client or supplier has this id.
        /// </summary>
        public ClienteFornecedorIxverendo Consulta(int id)
        {
            // Left joins: a row with no municipality, or whose municipality has no state, still
            // comes back, with a null name or abbreviation instead of being dropped.
            var query = from c in Db.GetTable<ClienteFornecedorEntity>()
                        where c.Id == id
                        join municipio in Db.GetTable<Municipio>() on c.IdMunicipio equals municipio.Id into municipios
                        from municipio in municipios.DefaultIfEmpty()
                        join uf in Db.GetTable<UnidadeDaFederacao>() on municipio.IdEstado equals uf.Id into ufs
                        from uf in ufs.DefaultIfEmpty()
                        select new ClienteFornecedorIxverendo
                        {
                            Id = c.Id,
                            Nome = c.Nome,
                            NomeFantasia = c.NomeFantasia,
                            Juridica = c.Juridica,
                            Cnpj = c.Cnpj,
                            Cpf = c.Cpf,
                            Rg = c.Rg,
                            InscricaoEstadual = c.InscricaoEstadual,
                            InscricaoMunicipal = c.InscricaoMunicipal,
                            Logradouro = c.Logradouro,
                            Numero = c.Numero,
                            Complemento = c.Complemento,
                            Bairro = c.Bairro,
                            Cep = c.Cep,
                            NomeDoMunicipio = municipio == null ? null : municipio.Nome,
                            SiglaDaUnidadeDaFederacao = uf == null ? null : uf.Sigla,
                            Email = c.Email,
                            Telefone = c.Telefone,
                            Telefone1 = c.Telefone1,
                            Telefone2 = c.Telefone2,
                            Fax = c.Fax,
                            Cliente = c.IsCliente,
                            Fornecedor = c.IsFornecedor,
                            Ativo = c.Ativo
                        };

            return query.FirstOrDefault();
        }

        /// <summary>
        /// Inserts or updates the client or supplier; the municipality is found by name and state.
        /// </summary>
        public void Salva(ClienteFornecedorIxverendo clifor)
        {
            // Name and abbreviation must both match as the database compares them. The cast to
            // int? makes FirstOrDefault return null rather than 0 when nothing matches, which the
            // check below relies on. If more than one municipality matches, whichever the database
            // returns first is used.
            var idMunicipio = (from municipio in Db.GetTable<Municipio>()
                               join uf in Db.GetTable<UnidadeDaFederacao>() on municipio.IdEstado equals uf.Id
                               where municipio.Nome == clifor.NomeDoMunicipio && uf.Sigla == clifor.SiglaDaUnidadeDaFederacao
                               select (int?)municipio.Id).FirstOrDefault();

            // Thrown before any entity is created or loaded, so an unknown municipality leaves the
            // database and the cache unchanged.
            if (idMunicipio == null)
                throw new Exception(String.Format("Município {0}/{1} não encontrado!", clifor.NomeDoMunicipio, clifor.SiglaDaUnidadeDaFederacao));

            ClienteFornecedorEntity entity;

            // Id 0 marks a new record. The entity is registered for insert now, gets its fields
            // below, and receives its generated key when the changes are submitted.
            if (clifor.Id == 0)
            {
                entity = new ClienteFornecedorEntity();
                Db.GetTable<ClienteFornecedorEntity>().InsertOnSubmit(entity);
            }
            else
            {
                // An existing record is loaded so the context tracks it; the assignments below
                // become an UPDATE on submit.
                entity = Db.GetTable<ClienteFornecedorEntity>().Where(c => c.Id == clifor.Id).FirstOrDefault();

                if (entity == null)
                    throw new Exception(String.Format("Cliente/fornecedor {0} não encontrado!", clifor.Id));
            }

            // Every field is overwritten from the incoming object, nulls included, so a caller
            // must send the whole record, not only the changed fields.
            entity.Nome = clifor.Nome;
            entity.NomeFantasia = clifor.NomeFantasia;
            entity.Juridica = clifor.Juridica;
            entity.Cnpj = clifor.Cnpj;
            entity.Cpf = clifor.Cpf;
            entity.Rg = clifor.Rg;
            entity.InscricaoEstadual = clifor.InscricaoEstadual;
            entity.InscricaoMunicipal = clifor.InscricaoMunicipal;
            entity.Logradouro = clifor.Logradouro;
            entity.Numero = clifor.Numero;
            entity.Complemento = clifor.Complemento;
            entity.Bairro = clifor.Bairro;
            entity.Cep = clifor.Cep;
            // .Value cannot throw here, because the null case was rejected above.
            entity.IdMunicipio = idMunicipio.Value;
            entity.Email = clifor.Email;
            entity.Telefone = clifor.Telefone;
            entity.Telefone1 = clifor.Telefone1;
            entity.Telefone2 = clifor.Telefone2;
            entity.Fax = clifor.Fax;
            entity.IsCliente = clifor.Cliente;
            entity.IsFornecedor = clifor.Fornecedor;
            entity.Ativo = clifor.Ativo;

            // One submit writes the insert or the update. If it throws, the id and the cache below
            // are left untouched.
            Db.SubmitChanges();

            // The service returns the generated key.
            clifor.Id = entity.Id;

            // ClienteFornecedorRepository's per-database cache is loaded again on its next read, so it holds the saved row.
            CacheProvider.RecuperaCache(Db.Connection.Database).ClientesFornecedores = null;
        }

        /// <summary>
        /// Throws when no row has the id; otherwise deletes it and then updates the cache.
        /// </summary>
        public void Exclui(int id)
        {
            var entity = Db.GetTable<ClienteFornecedorEntity>().Where(c => c.Id == id).FirstOrDefault();

            if (entity == null)
                throw new Exception(String.Format("Cliente/fornecedor {0} não encontrado!", id));

            Db.GetTable<ClienteFornecedorEntity>().DeleteOnSubmit(entity);
            Db.SubmitChanges();

            // Taken out of ClienteFornecedorRepository's per-database cache, as its own delete does.
            var cache = CacheProvider.RecuperaCache(Db.Connection.Database).ClientesFornecedores;
            // A null cache (not loaded yet, or cleared by Salva) has no entry to remove.
            if (cache != null) cache.Exclui(id);
        }
    }
}

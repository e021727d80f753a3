/*
 * Reads and writes the attributions of obligations to clients. Each read narrows the
 * ClienteObrigacao table and passes the query to join. That method left-joins client, obligation
 * and user, sorts by client and obligation name, and copies the names and document number onto the
 * returned entities. Writes go through the inherited context and attach, and submit at once.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.type;

namespace BusinessObjects.dao
{
    public class ClienteObrigacaoDAO : DAO<ClienteObrigacao>
    {
        public List<ClienteObrigacao> Lista()
        {
            return join(db.GetTable<ClienteObrigacao>());
        }

        public List<ClienteObrigacao> Lista(int idObrigacao)
        {
            return join(db.GetTable<ClienteObrigacao>().Where(c => c.IdObrigacao == idObrigacao));
        }

        public List<ClienteObrigacao> Lista(IEnumerable<int> idsObrigacoes)
        {
            List<int> ids = idsObrigacoes.ToList();
            // The ids are materialised once into a list, so the input sequence is enumerated a
            // single time before the query uses it in Contains.
            return join(db.GetTable<ClienteObrigacao>().Where(c => ids.Contains(c.IdObrigacao)));
        }

        /// <summary>
        /// The attributions of recurring obligations.
        /// </summary>
        public List<ClienteObrigacao> ListaRecorrentes()
        {
            // Uses an inner join to the obligation, so here, unlike in join, an attribution whose
            // obligation row is missing is dropped before decoration.
            var query = from clienteObrigacao in db.GetTable<ClienteObrigacao>()
                        join obrigacao in db.GetTable<Obrigacao>() on clienteObrigacao.IdObrigacao equals obrigacao.Id
                        where obrigacao.Recorrente
                        select clienteObrigacao;
            return join(query);
        }

        public ClienteObrigacao Consulta(int idClienteObrigacao)
        {
            // join decorates every row matching the id before FirstOrDefault. The result is null
            // when no attribution has this id.
            return join(db.GetTable<ClienteObrigacao>().Where(c => c.Id == idClienteObrigacao)).FirstOrDefault();
        }

        public ClienteObrigacao Salva(ClienteObrigacao clienteObrigacao)
        {
            // Id 0 inserts, and any other id is attached as existing. The change is written
            // immediately.
            if (clienteObrigacao.Id == 0)
            {
                db.GetTable<ClienteObrigacao>().InsertOnSubmit(clienteObrigacao);
            }
            else
            {
                attach(clienteObrigacao);
            }
            db.SubmitChanges();
            return clienteObrigacao;
        }

        /// <summary>
        /// Saves the attributions of one obligation in a single SubmitChanges: removed ones are
        /// deleted, new ones get idObrigacao and are inserted, the others are updated.
        /// </summary>
        public void Salva(IEnumerable<ClienteObrigacao> clienteObrigacoes, int idObrigacao)
        {
            var tabela = db.GetTable<ClienteObrigacao>();
            foreach (var clienteObrigacao in clienteObrigacoes)
            {
                // A removed item that was never saved (Id 0) has nothing to delete and is skipped.
                // A saved one is attached and queued for deletion.
                if (clienteObrigacao.State == State.Removed)
                {
                    if (clienteObrigacao.Id == 0)
                    {
                        continue;
                    }
                    attach(clienteObrigacao);
                    tabela.DeleteOnSubmit(clienteObrigacao);
                    continue;
                }
                if (clienteObrigacao.Id == 0)
                {
                    // New items take the given obligation's id, overwriting any IdObrigacao they
                    // already carried.
                    clienteObrigacao.IdObrigacao = idObrigacao;
                    tabela.InsertOnSubmit(clienteObrigacao);
                    continue;
                }
                // Every other saved item is attached, whatever its State apart from Removed.
                attach(clienteObrigacao);
            }
            // All queued deletes, inserts and updates are written together in this one
            // SubmitChanges after the loop.
            db.SubmitChanges();
        }

        /// <summary>
        /// Left joins: attributions keep their row even when the client, obligation or user is
        /// missing; the names are then left empty.
        /// </summary>
        private List<ClienteObrigacao> join(IQueryable<ClienteObrigacao> clienteObrigacoes)
        {
            // Left joins keep every attribution even when its client, obligation or user row is
            // missing. The user join casts usuario.Id to int? to match IdUsuario.
            var query = from clienteObrigacao in clienteObrigacoes
                        join cliente in db.GetTable<ClienteFornecedorEntity>() on clienteObrigacao.IdCliente equals cliente.Id into clientes
                        from cliente in clientes.DefaultIfEmpty()
                        join obrigacao in db.GetTable<Obrigacao>() on clienteObrigacao.IdObrigacao equals obrigacao.Id into obrigacoes
                        from obrigacao in obrigacoes.DefaultIfEmpty()
                        join usuario in db.GetTable<Usuario>() on clienteObrigacao.IdUsuario equals (int?)usuario.Id into usuarios
                        from usuario in usuarios.DefaultIfEmpty()
                        orderby cliente.Nome, obrigacao.Nome
                        select new
                        {
                            clienteObrigacao,
                            nomeDoCliente = cliente.Nome,
                            cnpj = cliente.Cnpj,
                            cpf = cliente.Cpf,
                            juridica = (bool?)cliente.Juridica,
                            nomeDaObrigacao = obrigacao.Nome,
                            nomeDoUsuario = usuario.Nome
                        };
            var lista = new List<ClienteObrigacao>();
            // Enumerating here runs the query. The names are set on the same ClienteObrigacao
            // objects the query returned, and those objects are what the list holds.
            foreach (var row in query)
            {
                row.clienteObrigacao.NomeDoCliente = row.nomeDoCliente;
                // Takes the CNPJ when the client is a legal entity and the CPF otherwise. When the
                // client is missing, juridica is null, so this takes cpf, which is null as well.
                row.clienteObrigacao.CnpjCpfDoCliente = row.juridica == true ? row.cnpj : row.cpf;
                row.clienteObrigacao.NomeDaObrigacao = row.nomeDaObrigacao;
                row.clienteObrigacao.NomeDoUsuario = row.nomeDoUsuario;
                lista.Add(row.clienteObrigacao);
            }
            return lista;
        }
    }
}

/*
 * Reads and writes faturáveis through the data context Db. Reads go through FaturavelView and are
 * projected into Faturavel business objects, while writes load FaturavelEntity rows, change them
 * and end with a single Db.SubmitChanges per method. Each faturável is tied to what produced it by
 * the pair Origem/IdOrigem, such as a whole folha de serviços, one folha item or a contract item.
 * Its Situacao text moves between "Aguardando autorização", "Faturamento autorizado" and
 * "Faturado" as notas and recibos link and unlink it. Most bulk methods load every row first and
 * throw before SubmitChanges when one is missing, and several copy generated Ids or TimeStamps
 * back to the caller.
 */
using System.Collections.Generic;
using Domain.bo;
using System.Linq;
using System;
using Domain.entity;
using Domain.dto;
using Domain.adapter;
using Domain.vo;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.repository
{
    public partial class FaturavelRepository : RepositoryBase
    {
        /// <summary>
        /// Returns the view rows for the given ids, ordered by due date, sacado name and id. When
        /// the boolean system parameter is on, it also fills each faturável's supplier-note totals
        /// from the linked note items.
        /// </summary>
        public List<Faturavel> ListaFaturaveis(IEnumerable<int> idsFaturaveis)
        {
            //Recupera dados direto da view
            var faturaveis = recuperaFaturaveis(idsFaturaveis).ToList();

            //Recupera parâmetro de sistema que define se empresa é de cliente de compras
            bool clienteDeCompras = new ParametroDeSistemaRepository().ValorDeParametroAsBool("DORNEVO_CUSTOMIZACAO_COMPRAS");

            //Caso não seja de cliente de compras, retorna resultados originais das views
            if (!clienteDeCompras)
                return faturaveis;

            //Recupera os itens vinculados a notas fiscais de fornecedores
            var itensDeNota = recuperaItensDeNotasFiscaisDeFornecedores(idsFaturaveis);

            //Inclui itens na coleção de faturáveis de acordo com o vínculo entre eles
            carregaItensDeNotasFiscaisDeFornecedores(faturaveis, itensDeNota);

            return faturaveis;
        }

        /// <summary>
        /// Looks up one faturável by id through the view and returns null when no row matches.
        /// </summary>
        public Faturavel ConsultaFaturavel(int idFaturavel)
        {
            var query =
                from faturavel in Db.GetTable<Domain.view.FaturavelView>()
                where faturavel.Id == idFaturavel
                select faturavel;

            // carregaFaturaveis materializes and orders the rows, so FirstOrDefault works on a
            // list and yields null when it is empty.
            return carregaFaturaveis(query).FirstOrDefault();
        }

        /// <summary>
        /// Finds the faturável for a client and origin pair. If several rows match, the first one
        /// in due date, sacado name and id order is returned.
        /// </summary>
        public Faturavel ConsultaFaturavel(int idCliente, string origem, int idOrigem)
        {
            var query =
                from faturavel in Db.GetTable<Domain.view.FaturavelView>()
                where (faturavel.IdCliente == idCliente && faturavel.Origem == origem && faturavel.IdOrigem == idOrigem)
                select faturavel;

            return carregaFaturaveis(query).FirstOrDefault();
        }

        /// <summary>
        /// Lists the clients, as Id/Nome pairs sorted by trade name, that have at least one
        /// faturável in an empresa the current context is allowed to see.
        /// </summary>
        public List<GenericoVO> ListaClientesRelacionadosAFaturaveis()
        {
            // Only faturáveis whose IdEmpresa is in this list are joined, so clients of other
            // empresas never appear.
            var idsEmpresas = new EmpresaRepository().ListaIdsDasEmpresasPermitidas();

            var query =
                from faturavel in Db.GetTable<FaturavelEntity>()
                join cliente in Db.GetTable<ClienteFornecedorEntity>() on faturavel.IdCliente equals cliente.Id
                where idsEmpresas.Contains(faturavel.IdEmpresa)
                orderby cliente.NomeFantasia
                select new GenericoVO { Id = faturavel.IdCliente, Nome = cliente.NomeFantasia };

            // The join yields one row per faturável, so Distinct turns a client with several
            // faturáveis into a single Id/Nome pair.
            return query.Distinct().ToList();
        }

        /// <summary>
        /// Updates existing rows from business objects. Every id must already exist, or the method
        /// throws before anything is submitted.
        /// </summary>
        public void SalvaFaturaveis(IEnumerable<Faturavel> faturaveis)
        {
            // The ids are materialized into a List so that Contains can be turned into a set test
            // inside the query.
            var ids = faturaveis.Select(f => f.Id).ToList();

            var query =
                from f in Db.GetTable<FaturavelEntity>()
                where ids.Contains(f.Id)
                select f;

            // Keying by Id lets each business object find its entity in constant time.
            var registros = query.ToDictionary(i => i.Id);

            foreach (var faturavel in faturaveis)
            {
                // An unknown id throws here, before SubmitChanges runs, so none of the changes
                // made in this call are saved by it.
                if (!registros.ContainsKey(faturavel.Id))
                    throw new Exception(string.Format("Faturável {0} não encontrado!", faturavel.Id));

                var faturavelEntity = registros[faturavel.Id];

                // A new adapter copies the business fields onto the tracked entity, and the
                // context saves them on submit.
                new FaturavelAdapter().Adapta(faturavel, faturavelEntity);
            }

            Db.SubmitChanges();

            // After the submit, each business object gets the TimeStamp its entity holds, so a
            // later save by the caller starts from the value read back from the database.
            foreach (var faturavel in faturaveis)
            {
                faturavel.TimeStamp = registros[faturavel.Id].TimeStamp;
                Copia(registros[faturavel.Id].TimeStamp, faturavel.TimeStamp);
            }
        }

        /// <summary>
        /// Inserts one new row per business object, then writes the generated ids back onto those
        /// objects.
        /// </summary>
        public void IncluiFaturaveis(IEnumerable<Faturavel> faturaveis)
        {
            // Each business object is paired with its entity because the database Id exists only
            // after SubmitChanges, and the pairs let the loop below find it.
            var pares = new List<Par>();

            foreach (var faturavel in faturaveis)
            {
                var faturavelEntity = new FaturavelEntity();

                pares.Add(new Par(faturavel, faturavelEntity));

                new FaturavelAdapter().Adapta(faturavel, faturavelEntity);

                Db.GetTable<FaturavelEntity>().InsertOnSubmit(faturavelEntity);
            }

            Db.SubmitChanges();

            // The casts rely on the order used when the pairs were built: Objeto1 is the Faturavel
            // and Objeto2 the FaturavelEntity.
            foreach (var par in pares)
            {
                ((Faturavel)par.Objeto1).Id = ((FaturavelEntity)par.Objeto2).Id;
            }
        }

        /// <summary>
        /// Saves one faturável. It inserts when the Id is 0 and updates the existing row otherwise.
        /// </summary>
        public void SalvaFaturavel(Faturavel faturavel)
        {
            // An Id of 0 means a new faturável, so a fresh entity is created instead of querying.
            var faturavelEntity =
                faturavel.Id != 0 ?
                    (from f in Db.GetTable<FaturavelEntity>().Cast<FaturavelEntity>()
                     where f.Id == faturavel.Id
                     select f).FirstOrDefault() :
                     new FaturavelEntity();

            // Only reached when a nonzero Id has no matching row.
            if (faturavelEntity == null)
                throw new Exception(string.Format("Faturável {0} não encontrado!", faturavel.Id));

            new FaturavelAdapter().Adapta(faturavel, faturavelEntity);

            // After adaptation, the entity's Id is still 0 only for a new faturável, which must be
            // queued for insert.
            if (faturavelEntity.Id == 0)
                Db.GetTable<FaturavelEntity>().InsertOnSubmit(faturavelEntity);

            Db.SubmitChanges();
        }

        /// <summary>
        /// Deletes rows by id. It deletes all of them or none, checked by count.
        /// </summary>
        public void ExcluiFaturaveis(List<int> ids)
        {
            var query =
                from f in Db.GetTable<FaturavelEntity>()
                where ids.Contains(f.Id)
                select f;

            var registros = query.ToList();

            // A duplicated id also fails this check: ids [7,7] load one row, and 1 != 2 throws.
            if (registros.Count != ids.Count())
                throw new Exception("Um ou mais faturáveis não foram encontrados!");

            Db.GetTable<FaturavelEntity>().DeleteAllOnSubmit(registros);

            Db.SubmitChanges();
        }

        /// <summary>
        /// Deletes the faturável that stands for a whole folha. Deletion is only allowed while it
        /// is in "Faturamento autorizado".
        /// </summary>
        public void ExcluiFaturavel(FolhaDeServicos folha)
        {
            var query =
                from f in Db.GetTable<FaturavelEntity>()
                where
                (
                    f.Origem == "Folha de serviços" &&
                    f.IdOrigem == folha.Id
                )
                select f;

            var faturavel = query.FirstOrDefault();

            if (faturavel == null)
                throw new Exception("Faturável não encontrado!");

            // Any other state, such as "Aguardando autorização" or "Faturado", blocks the
            // deletion.
            if (faturavel.Situacao != "Faturamento autorizado")
                throw new Exception("A situação do faturamento não permite sua exclusão!");

            Db.GetTable<FaturavelEntity>().DeleteOnSubmit(faturavel);

            Db.SubmitChanges();
        }

        /// <summary>
        /// Deletes the per-item faturáveis of a folha. Each non-total item must have one in
        /// "Faturamento autorizado".
        /// </summary>
        public void ExcluiFaturaveis(FolhaDeServicos folha)
        {
            // Total rows are left out because no faturável is created for them.
            var idsItensDeFolha = folha.Itens.Where(i=> !i.IsTotal).Select(i => i.Id).ToList();

            var query =
                from f in Db.GetTable<FaturavelEntity>()
                where 
                (
                    f.Origem == "Item de folha de serviços" && 
                    idsItensDeFolha.Contains(f.IdOrigem)
                )
                select f;

            // Keyed by IdOrigem, the item id. Two faturáveis sharing one IdOrigem would make
            // ToDictionary throw an ArgumentException.
            var registros = query.ToDictionary(f => f.IdOrigem);

            foreach (var item in folha.Itens)
            {
                if (!item.IsTotal)
                {
                    // A missing faturável or a blocked state throws partway through the loop, and
                    // the deletes already queued are not submitted by this call.
                    if (!registros.ContainsKey(item.Id))
                        throw new Exception("Faturável não encontrado!");

                    var faturavel = registros[item.Id];

                    if (faturavel.Situacao != "Faturamento autorizado")
                        throw new Exception("A situação do faturamento não permite sua exclusão!");

                    Db.GetTable<FaturavelEntity>().DeleteOnSubmit(faturavel);
                }
            }

            Db.SubmitChanges();
        }

        /// <summary>
        /// Deletes the faturáveis created from the given contract items, unless any of them is
        /// already "Faturado".
        /// </summary>
        public void ExcluiFaturaveis(IEnumerable<Domain.bo.ContratoDeServicos.Item> itensDeContratoDeServicos)
        {
            var idsItens = itensDeContratoDeServicos.Select(i => i.Id).ToList();

            var query =
                from faturavel in Db.GetTable<FaturavelEntity>()
                where
                (
                    faturavel.Origem == "Item de contrato de serviços" &&
                    idsItens.Contains(faturavel.IdOrigem)
                )
                select faturavel;

            var faturaveis = query.ToList();

            var faturadas = faturaveis.Where(faturavel => faturavel.Situacao == "Faturado").ToList();

            // A single invoiced faturável blocks the whole call, and none of the others is
            // deleted.
            if (faturadas.Any())
                throw new Exception("Item do contrato possui faturas emitidas e não pode ser excluído!");

            // The query itself is passed, so the rows are enumerated again when the deletes are
            // queued.
            Db.GetTable<FaturavelEntity>().DeleteAllOnSubmit(query);

            Db.SubmitChanges();
        }

        /// <summary>
        /// Links faturáveis to the nota's items and marks each one "Faturado".
        /// </summary>
        public void VinculaFaturaveis(NotaFiscalDeServicos nota)
        {
            // Items without IdFaturavel are ignored. With none left, the method returns without
            // querying or submitting.
            var ids = nota.Itens.Where(i=> i.IdFaturavel.HasValue).Select(i => i.IdFaturavel).ToList();

            if (!ids.Any())
                return;

            var query =
                from f in Db.GetTable<FaturavelEntity>()
                where
                (
                    ids.Contains(f.Id)
                )
                select f;

            var registros = query.ToDictionary(f => f.Id);

            foreach (var item in nota.Itens)
            {
                if (item.IdFaturavel.HasValue)
                {
                    // Ids with no matching row are skipped without an error.
                    if (registros.ContainsKey(item.IdFaturavel.Value))
                    {
                        var faturavel = registros[item.IdFaturavel.Value];

                        // In effect, a faturável already linked to a different nota item throws,
                        // using the item's Descricao in the message. An unlinked one, or one
                        // already linked to this same item, passes, so repeating the call for the
                        // same nota does not fail.
                        if (faturavel.IdItemDeNotaFiscal.HasValue &&
                                (!faturavel.IdItemDeNotaFiscal.HasValue || faturavel.IdItemDeNotaFiscal != item.Id))
                            throw new Exception(string.Format("{0} já foi faturado(a)!", item.Descricao));

                        faturavel.IdItemDeNotaFiscal = item.Id;
                        faturavel.Situacao = "Faturado";
                    }
                }
            }

            Db.SubmitChanges();
        }

        /// <summary>
        /// Undoes VinculaFaturaveis for every item of the nota, clearing the link and returning the
        /// faturável to "Faturamento autorizado".
        /// </summary>
        public void DesvinculaFaturaveis(NotaFiscalDeServicos nota)
        {
            // The match is on the nota item id stored in IdItemDeNotaFiscal, not on the item's
            // IdFaturavel.
            var ids = nota.Itens.Select(i => i.Id).ToList();

            if (!ids.Any())
                return;

            var query =
                Db.GetTable<FaturavelEntity>()
                .Where(f => f.IdItemDeNotaFiscal != null && ids.Contains(f.IdItemDeNotaFiscal.Value));

            var faturaveis = query.ToList();

            foreach (var faturavel in faturaveis)
            {
                if (faturavel.IdItemDeNotaFiscal.HasValue)
                {
                    faturavel.IdItemDeNotaFiscal = null;
                    // This is the state the deletion methods accept, so an unlinked faturável can
                    // be deleted again.
                    faturavel.Situacao = "Faturamento autorizado";
                }
            }

            Db.SubmitChanges();

        }

        /// <summary>
        /// Creates or refreshes the single faturável that represents a whole folha.
        /// </summary>
        public void GeraFaturavel(FolhaDeServicos folha)
        {
            var query =
                from f in Db.GetTable<FaturavelEntity>()
                where
                (
                    f.Origem == "Folha de serviços" &&
                    f.IdOrigem == folha.Id
                )
                select f;

            // An existing faturável keeps its Situacao. Only a new one starts as "Aguardando
            // autorização".
            var faturavel = query.FirstOrDefault();

            if (faturavel == null)
            {
                faturavel = new FaturavelEntity();
                faturavel.IdOrigem = folha.Id;
                faturavel.Origem = "Folha de serviços";
                faturavel.Situacao = "Aguardando autorização";

                Db.GetTable<FaturavelEntity>().InsertOnSubmit(faturavel);
            }

            // A due date set on the folha wins. Otherwise the folha calculates one.
            faturavel.DataDeVencimento = folha.DataDeVencimento ?? folha.CalculaVencimento();
            // The description falls back in order: DescricaoParaNF, then DescricaoDosServicos,
            // then a generated text. For example, folha 42 with both empty gets "Folha de Serviços
            // Número 42".
            faturavel.Descricao = !string.IsNullOrEmpty(folha.DescricaoParaNF) ? folha.DescricaoParaNF :
                                    (!string.IsNullOrEmpty(folha.DescricaoDosServicos) ? folha.DescricaoDosServicos :
                                    string.Format("Folha de Serviços Número {0}", folha.Id));
            // IdCliente.Value throws InvalidOperationException when the folha has no client.
            faturavel.IdCliente = folha.IdCliente.Value;
            // With no sacado, the client is billed.
            faturavel.IdSacado = folha.IdSacado ?? folha.IdCliente.Value;
            faturavel.IdEmpresa = folha.IdEmpresa;
            faturavel.UnidadeDeMedida = folha.NomeDaUnidade;
            // Sums Quantidade over every entry of folha.Itens.
            faturavel.Quantidade = folha.Itens.Select(i=> i.Quantidade).Sum();
            faturavel.ValorTotal = folha.ValorTotal;
            faturavel.ValorUnitario = folha.ValorUnitario;

            Db.SubmitChanges();
        }

        /// <summary>
        /// Creates or refreshes one faturável per non-total item of the folha, matched through
        /// IdOrigem.
        /// </summary>
        public void GeraFaturaveis(FolhaDeServicos folha)
        {
            var idsItensDeFolha = folha.Itens.Where(i=> !i.IsTotal).Select(i => i.Id).ToList();

            var query =
                from f in Db.GetTable<FaturavelEntity>()
                where
                (
                    f.Origem == "Item de folha de serviços" &&
                    idsItensDeFolha.Contains(f.IdOrigem)
                )
                select f;

            // Existing faturáveis are keyed by the folha item id. A missing key means the item
            // gets a new faturável below.
            var registros = query.ToDictionary(f => f.IdOrigem);

            // Total rows are not tied to their own faturável, so this loop skips them.
            foreach (var item in folha.Itens)
            {
                if (item.IsTotal)
                    continue;

                FaturavelEntity faturavel;

                if (registros.ContainsKey(item.Id))
                {
                    faturavel = registros[item.Id];
                }
                else
                {
                    faturavel = new FaturavelEntity();
                    faturavel.IdOrigem = item.Id;
                    faturavel.Origem = "Item de folha de serviços";
                    faturavel.Situacao = "Aguardando autorização";

                    Db.GetTable<FaturavelEntity>().InsertOnSubmit(faturavel);
                }

                // A folha-wide due date overrides the per-item one, which is computed from the
                // folha's final reference date and opening date.
                faturavel.DataDeVencimento = folha.DataDeVencimento ?? item.CalculaVencimento(folha.DataDeReferenciaFinal, folha.DataDeAbertura);
                faturavel.Descricao = item.DescricaoParaNF;
                // Both .Value calls throw InvalidOperationException when the item lacks a client
                // or a sacado.
                faturavel.IdCliente = item.IdCliente.Value;
                faturavel.IdSacado = item.IdSacado.Value;
                faturavel.IdEmpresa = folha.IdEmpresa;
                faturavel.UnidadeDeMedida = item.NomeDaUnidade;
                faturavel.Quantidade = item.Quantidade;
                faturavel.ValorTotal = item.Valor;
                faturavel.ValorUnitario = item.ValorUnitario;
            }

            Db.SubmitChanges();
        }

        /// <summary>
        /// Sets one Situacao on all the given faturáveis. It returns each Id with the TimeStamp
        /// read after saving.
        /// </summary>
        public List<IdentificadorDTO> AtualizaSituacaoDeFaturaveis(string situacao, IEnumerable<int> idsFaturaveis)
        {
            var query =
                from f in Db.GetTable<FaturavelEntity>()
                where
                (
                    idsFaturaveis.Contains(f.Id)
                )
                select f;

            List<FaturavelEntity> faturaveis = query.ToList();

            // A missing id, or an id listed twice, makes the counts differ and aborts before any
            // change is submitted.
            if (faturaveis.Count != idsFaturaveis.Count())
                throw new Exception("Falha ao recuperar um ou mais serviços a faturar!");

            foreach (var faturavel in faturaveis)
            {
                faturavel.Situacao = situacao;
            }
            
            Db.SubmitChanges();
            
            // Built after SubmitChanges, so the TimeStamps returned are the ones current in the
            // database.
            var idsDTO = new List<IdentificadorDTO>();
            
            foreach (var faturavel in faturaveis)
            {
                idsDTO.Add(new IdentificadorDTO(faturavel.Id, faturavel.TimeStamp));
            }
            
            return idsDTO;
        }

        /// <summary>
        /// Sets the Situacao of the faturável that represents the whole folha, and throws when
        /// there is none.
        /// </summary>
        public void AtualizaSituacaoDeFaturavel(FolhaDeServicos folha, string situacao)
        {
            var query =
                from f in Db.GetTable<FaturavelEntity>()
                where
                (
                    f.Origem == "Folha de serviços" &&
                    f.IdOrigem == folha.Id
                )
                select f;

            var faturavel = query.FirstOrDefault();

            if (faturavel == null)
                throw new Exception("Faturável não encontrado!");

            faturavel.Situacao = situacao;

            Db.SubmitChanges();
        }

        /// <summary>
        /// Sets the Situacao of the folha's per-item faturáveis.
        /// </summary>
        public void AtualizaSituacaoDeFaturaveis(FolhaDeServicos folha, string situacao)
        {
            var idsItensDeFolha = folha.Itens.Where(i=> !i.IsTotal).Select(i => i.Id).ToList();

            var query =
                from f in Db.GetTable<FaturavelEntity>()
                where
                (
                    f.Origem == "Item de folha de serviços" &&
                    idsItensDeFolha.Contains(f.IdOrigem)
                )
                select f;

            var registros = query.ToDictionary(f => f.IdOrigem);

            // The loop walks every entry of folha.Itens. Any entry without a faturável keyed by
            // its id throws before SubmitChanges.
            foreach (var item in folha.Itens)
            {
                if (!registros.ContainsKey(item.Id))
                    throw new Exception("Faturável não encontrado!");

                var faturavel = registros[item.Id];

                faturavel.Situacao = situacao;
            }

            Db.SubmitChanges();
        }

        /// <summary>
        /// Deletes the whole-folha faturável without the situation check that
        /// ExcluiFaturavel(folha) applies. It throws only when the row is absent.
        /// </summary>
        public void ExcluiFaturavel(FolhaDeServicos folha, string situacao)
        {
            var query =
                from f in Db.GetTable<FaturavelEntity>()
                where
                (
                    f.Origem == "Folha de serviços" &&
                    f.IdOrigem == folha.Id
                )
                select f;

            var faturavel = query.FirstOrDefault();

            if (faturavel == null)
                throw new Exception("Faturável não encontrado!");

            Db.GetTable<FaturavelEntity>().DeleteOnSubmit(faturavel);

            Db.SubmitChanges();
        }

        /// <summary>
        /// Queues a delete for the faturável of each entry in folha.Itens, then submits. It throws
        /// if any entry has no faturável keyed by its id.
        /// </summary>
        public void AtualizaFaturaveis(FolhaDeServicos folha, string situacao)
        {
            var idsItensDeFolha = folha.Itens.Where(i=> !i.IsTotal).Select(i => i.Id).ToList();

            var query =
                from f in Db.GetTable<FaturavelEntity>()
                where
                (
                    f.Origem == "Item de folha de serviços" &&
                    idsItensDeFolha.Contains(f.IdOrigem)
                )
                select f;

            var registros = query.ToDictionary(f => f.IdOrigem);

            foreach (var item in folha.Itens)
            {
                if (!registros.ContainsKey(item.Id))
                    throw new Exception("Faturável não encontrado!");

                var faturavel = registros[item.Id];

                Db.GetTable<FaturavelEntity>().DeleteOnSubmit(faturavel);
            }

            Db.SubmitChanges();
        }

        /// <summary>
        /// Clears the recibo link on every faturável tied to an item of the given recibo and puts
        /// it back in "Faturamento autorizado".
        /// </summary>
        public void DesvinculaFaturaveisDeReciboDeServicos(int idRecibo)
        {
            // The join finds faturáveis through the recibo's items, since a faturável stores the
            // item id and not the recibo id.
            var join =
                from item in Db.GetTable<ItemDeReciboDeServicosEntity>()
                join faturavel in Db.GetTable<FaturavelEntity>() on item.Id equals faturavel.IdItemDeRecibo
                where item.IdRecibo == idRecibo
                select faturavel;

            var faturaveis = join.ToList();

            foreach (var faturavel in faturaveis)
            {
                faturavel.IdItemDeRecibo = null;
                faturavel.Situacao = "Faturamento autorizado";
            }

            Db.SubmitChanges();
        }

        /// <summary>
        /// Assigns one sacado to all the given faturáveis, with the same all-or-nothing count check
        /// and TimeStamp return as AtualizaSituacaoDeFaturaveis.
        /// </summary>
        public List<IdentificadorDTO> AlteraSacado(int idSacado, IEnumerable<int> idsFaturaveis)
        {
            var query =
                from f in Db.GetTable<FaturavelEntity>()
                where
                (
                    idsFaturaveis.Contains(f.Id)
                )
                select f;

            List<FaturavelEntity> faturaveis = query.ToList();

            if (faturaveis.Count != idsFaturaveis.Count())
                throw new Exception("Falha ao recuperar um ou mais serviços a faturar!");

            foreach (var faturavel in faturaveis)
            {
                faturavel.IdSacado = idSacado;
            }
            
            Db.SubmitChanges();
            
            var idsDTO = new List<IdentificadorDTO>();
            
            foreach (var faturavel in faturaveis)
            {
                idsDTO.Add(new IdentificadorDTO(faturavel.Id, faturavel.TimeStamp));
            }
            
            return idsDTO;
        }

        /// <summary>
        /// Assigns one due date to all the given faturáveis, with the same count check and
        /// TimeStamp return.
        /// </summary>
        public List<IdentificadorDTO> AlteraDataDeVencimento(DateTime dataDeVencimento, IEnumerable<int> idsFaturaveis)
        {
            var query =
                from f in Db.GetTable<FaturavelEntity>()
                where
                (
                    idsFaturaveis.Contains(f.Id)
                )
                select f;

            List<FaturavelEntity> faturaveis = query.ToList();

            if (faturaveis.Count != idsFaturaveis.Count())
                throw new Exception("Falha ao recuperar um ou mais serviços a faturar!");

            foreach (var faturavel in faturaveis)
            {
                faturavel.DataDeVencimento = dataDeVencimento;
            }
            
            Db.SubmitChanges();
            
            var idsDTO = new List<IdentificadorDTO>();
            
            foreach (var faturavel in faturaveis)
            {
                idsDTO.Add(new IdentificadorDTO(faturavel.Id, faturavel.TimeStamp));
            }
            
            return idsDTO;
        }

        /// <summary>
        /// Overwrites the materials, services and total values with the DTO's values. ValorTotal is
        /// stored as given and is not recomputed from the other two.
        /// </summary>
        public void AlteraValores(ValoresDeFaturavelDTO valores)
        {
            var query =
                from f in Db.GetTable<FaturavelEntity>()
                where
                (
                    f.Id == valores.IdFaturavel
                )
                select f;

            var faturavel = query.FirstOrDefault();

            if (faturavel == null)
                throw new Exception("Falha ao recuperar o faturável!");

            faturavel.ValorMateriais = valores.ValorMateriais;
            faturavel.ValorServicos = valores.ValorServicos;
            faturavel.ValorTotal = valores.ValorTotal;

            Db.SubmitChanges();
        }

        /// <summary>
        /// Replaces the Observacoes text of one faturável, and throws when the id does not exist.
        /// </summary>
        public void SalvaObservacoesDeFaturavel(int idFaturavel, string observacoes)
        {
            var query =
                from f in Db.GetTable<FaturavelEntity>()
                where f.Id == idFaturavel
                select f;

            var faturavel = query.FirstOrDefault();

            if (faturavel == null)
                throw new Exception("Faturável não encontrado!");

            faturavel.Observacoes = observacoes;

            Db.SubmitChanges();
        }

        /// <summary>
        /// Records a cancelled supplier nota's number on each faturável linked to it, as a ",
        /// "-separated list.
        /// </summary>
        public void RegistraCancelamentoDeNotaFiscalDeFornecedor(NotaFiscalDeFornecedorBO nota)
        {
            var faturaveis = recuperaFaturaveisVinculadosANotaFiscalDeFornecedor(nota.Id).ToList();

            foreach (var faturavel in faturaveis)
            {
                // A number already in the list is skipped, so repeating the cancellation adds no
                // duplicates.
                if (faturavel.NumerosNFsCanceladas != null)
                    if (faturavel.NumerosNFsCanceladas.Split(new[] { ", " }, StringSplitOptions.None).Contains(nota.NumeroNotaFiscal.ToString()))
                        continue;

                // An empty or null list becomes just the number. For example, "101" plus nota 205
                // becomes "101, 205".
                faturavel.NumerosNFsCanceladas = string.IsNullOrEmpty(faturavel.NumerosNFsCanceladas) ? nota.NumeroNotaFiscal.ToString() : string.Format("{0}, {1}", faturavel.NumerosNFsCanceladas, nota.NumeroNotaFiscal);
            }

            Db.SubmitChanges();
        }

        /// <summary>
        /// Does the same as the supplier-nota version for a purchase-nota DTO, finding the linked
        /// faturáveis through the same lookup by nota.Id.
        /// </summary>
        public void RegistraCancelamentoDeNotaFiscalDeCompra(NotaFiscalDeCompraDTO nota)
        {
            var faturaveis = recuperaFaturaveisVinculadosANotaFiscalDeFornecedor(nota.Id).ToList();

            foreach (var faturavel in faturaveis)
            {
                if (faturavel.NumerosNFsCanceladas != null)
                    if (faturavel.NumerosNFsCanceladas.Split(new[] { ", " }, StringSplitOptions.None).Contains(nota.NumeroNotaFiscal.ToString()))
                        continue;

                faturavel.NumerosNFsCanceladas = string.IsNullOrEmpty(faturavel.NumerosNFsCanceladas) ? nota.NumeroNotaFiscal.ToString() : string.Format("{0}, {1}", faturavel.NumerosNFsCanceladas, nota.NumeroNotaFiscal);
            }

            Db.SubmitChanges();
        }

        /// <summary>
        /// Splits one faturável into two. The original row is rewritten with the first segment, and
        /// a new row is inserted for the second.
        /// </summary>
        public List<Faturavel> SalvaSegmentosDeFaturavel(SegmentosDeFaturavelDTO segmentos)
        {
            //Recupera o faturável original
            Faturavel faturavelOriginal = ConsultaFaturavel(segmentos.IdFaturavel);

            // The business object, read through the view, and the tracked entity, read from the
            // table, are both needed. Either being absent throws.
            if (faturavelOriginal == null)
                throw new Exception("Faturavel original não encontrado!");
            
            //Recupera a respectiva entidade
            var query =
                from f in Db.GetTable<FaturavelEntity>().Cast<FaturavelEntity>()
                where f.Id == segmentos.IdFaturavel
                select f;
            
            FaturavelEntity entidadeOriginal = query.FirstOrDefault();

            if (entidadeOriginal == null)
                throw new Exception("Faturavel original não encontrado!");
            
            //Cria segundo faturável em memória a partir do original
            Faturavel segundo = faturavelOriginal.Clona();
            // With Id reset and TimeStamp cleared, the clone's entity is treated as a new row on
            // insert.
            segundo.Id = default(int);
            segundo.TimeStamp = null;
            
            //Atualiza os faturáveis em memória (original e clonado)
            var adapter = new FaturavelAdapter();
            // Segmentos needs at least two entries or indexing throws. Index 0 rewrites the
            // original, index 1 the clone, and any further entries are ignored.
            adapter.Adapta(segmentos.Segmentos[0], faturavelOriginal);
            adapter.Adapta(segmentos.Segmentos[1], segundo);
            
            //Prepara a entidade do faturável clonado
            FaturavelEntity entidadeClonada = new FaturavelEntity();
            
            //Atualiza entidade do faturável original e cria entidade para o faturável clonado
            adapter.Adapta(faturavelOriginal, entidadeOriginal);
            // The original entity is tracked and gets updated, while the clone's entity is new and
            // is inserted below.
            adapter.Adapta(segundo, entidadeClonada);
            
            //Insere entidade do clone
            Db.GetTable<FaturavelEntity>().InsertOnSubmit(entidadeClonada);
            
            //Salva as alterações
            Db.SubmitChanges();
            
            // After the submit, the original gets the TimeStamp of its updated row.
            faturavelOriginal.TimeStamp = entidadeOriginal.TimeStamp;

            //Depois de salvar, movimenta o time stamp para o faturável clonado
            segundo.Id = entidadeClonada.Id;
            segundo.TimeStamp = entidadeClonada.TimeStamp;

            // The original is returned first and the new faturável second.
            return new List<Faturavel>() { faturavelOriginal, segundo };
        }

        /// <summary>
        /// Stores an adjustment value on one faturável and leaves the other values as they are. It
        /// throws when the id does not exist.
        /// </summary>
        public void AjustaValorDeFaturavel(int idFaturavel, decimal valorAjuste)
        {
            var faturavel =
                (from f in Db.GetTable<FaturavelEntity>().Cast<FaturavelEntity>()
                 where f.Id == idFaturavel
                 select f)
                .FirstOrDefault();

            if (faturavel == null)
                throw new Exception("Faturável não encontrado!");

            faturavel.ValorAjuste = valorAjuste;

            Db.SubmitChanges();
        }

        /// <summary>
        /// Runs the view query ordered by due date, sacado name and id, and returns materialized
        /// Faturavel objects.
        /// </summary>
        private List<Faturavel> carregaFaturaveis(IQueryable<Domain.view.FaturavelView> queryBase)
        {
            // NumeroOuIdDoContrato falls back to the faturável's own Id as text. For example, no
            // contract number and Id 318 give "318". This field list must stay in step with
            // recuperaFaturaveis.
            var query =
                (from faturavel in queryBase
                 orderby faturavel.DataDeVencimento, faturavel.NomeDoSacado, faturavel.Id
                 select new Faturavel
                 {
                     DataDeVencimento = faturavel.DataDeVencimento,
                     Descricao = faturavel.Descricao,
                     Id = faturavel.Id,
                     IdCliente = faturavel.IdCliente,
                     IdEmpresa = faturavel.IdEmpresa,
                     IdItemDeNotaFiscal = faturavel.IdItemDeNotaFiscal,
                     IdOrigem = faturavel.IdOrigem,
                     Origem = faturavel.Origem,
                     Quantidade = faturavel.Quantidade,
                     Situacao = faturavel.Situacao,
                     TimeStamp = faturavel.TimeStamp,
                     UnidadeDeMedida = faturavel.UnidadeDeMedida,
                     ValorTotal = faturavel.ValorTotal,
                     ValorUnitario = faturavel.ValorUnitario,
                     IdSacado = faturavel.IdSacado,
                     IdServico = faturavel.IdServico,
                     IdUnidadeDeNegocio = faturavel.IdUnidadeDeNegocio,
                     IdContaDeReceita = faturavel.IdContaDeReceita,
                     IdContrato = faturavel.IdContrato,
                     NumeroDoContrato = faturavel.NumeroDoContrato,
                     NumeroOuIdDoContrato = faturavel.NumeroDoContrato ?? faturavel.Id.ToString(),
                     NumeroDaNotaFiscal = faturavel.NumeroDaNotaFiscal,
                     SaldoFaturamentoAntecipado = faturavel.SaldoFaturamentoAntecipado,
                     ValorMateriais = faturavel.ValorMateriais,
                     ValorServicos = faturavel.ValorServicos,
                     NumeroDaNotaDeEmpenho = faturavel.NumeroDaNotaDeEmpenho,
                     NumeroDaDotacao = faturavel.NumeroDaDotacao,
                     NomeDoDepartamento = faturavel.NomeDoDepartamento,
                     NomeDaUnidade = faturavel.NomeDaUnidade,
                     NomeDoCentroDeCustos = faturavel.NomeDoCentroDeCustos,
                     PlacaOuIdentificacao = faturavel.PlacaOuIdentificacao,
                     DataDeCriacao = faturavel.DataDeCriacao,
                     Observacoes = faturavel.Observacoes,
                     ValorAjuste = faturavel.ValorAjuste
                 }).ToList();

            return query;
        }

        /// <summary>
        /// Returns a deferred query for the given ids, already ordered, so the caller decides when
        /// it runs.
        /// </summary>
        private IQueryable<Faturavel> recuperaFaturaveis(IEnumerable<int> idsFaturaveis)
        {
            var queryBase =
                from faturavel in Db.GetTable<Domain.view.FaturavelView>()
                where idsFaturaveis.Contains(faturavel .Id)
                orderby faturavel.DataDeVencimento, faturavel.NomeDoSacado, faturavel.Id
                select faturavel;

            // Uses the same projection as carregaFaturaveis, so a new field must be added to both
            // to keep the two read paths equal.
            var query =
                 (from faturavel in queryBase
                 select new Faturavel
                 {
                     DataDeVencimento = faturavel.DataDeVencimento,
                     Descricao = faturavel.Descricao,
                     Id = faturavel.Id,
                     IdCliente = faturavel.IdCliente,
                     IdEmpresa = faturavel.IdEmpresa,
                     IdItemDeNotaFiscal = faturavel.IdItemDeNotaFiscal,
                     IdOrigem = faturavel.IdOrigem,
                     Origem = faturavel.Origem,
                     Quantidade = faturavel.Quantidade,
                     Situacao = faturavel.Situacao,
                     TimeStamp = faturavel.TimeStamp,
                     UnidadeDeMedida = faturavel.UnidadeDeMedida,
                     ValorTotal = faturavel.ValorTotal,
                     ValorUnitario = faturavel.ValorUnitario,
                     IdSacado = faturavel.IdSacado,
                     IdServico = faturavel.IdServico,
                     IdUnidadeDeNegocio = faturavel.IdUnidadeDeNegocio,
                     IdContaDeReceita = faturavel.IdContaDeReceita,
                     IdContrato = faturavel.IdContrato,
                     NumeroDoContrato = faturavel.NumeroDoContrato,
                     NumeroOuIdDoContrato = faturavel.NumeroDoContrato ?? faturavel.Id.ToString(),
                     NumeroDaNotaFiscal = faturavel.NumeroDaNotaFiscal,
                     SaldoFaturamentoAntecipado = faturavel.SaldoFaturamentoAntecipado,
                     ValorMateriais = faturavel.ValorMateriais,
                     ValorServicos = faturavel.ValorServicos,
                     NumeroDaNotaDeEmpenho = faturavel.NumeroDaNotaDeEmpenho,
                     NumeroDaDotacao = faturavel.NumeroDaDotacao,
                     NomeDoDepartamento = faturavel.NomeDoDepartamento,
                     NomeDaUnidade = faturavel.NomeDaUnidade,
                     NomeDoCentroDeCustos = faturavel.NomeDoCentroDeCustos,
                     PlacaOuIdentificacao = faturavel.PlacaOuIdentificacao,
                     DataDeCriacao = faturavel.DataDeCriacao,
                     Observacoes = faturavel.Observacoes,
                     ValorAjuste = faturavel.ValorAjuste
                 });

            return query;
        }

        /// <summary>
        /// Fills the supplier-note totals of each faturável from the given note items, matched by
        /// IdFaturavel.
        /// </summary>
        private void carregaItensDeNotasFiscaisDeFornecedores(IEnumerable<Faturavel> faturaveis, IQueryable<ItemDeNota> queryItens)
        {
            // ToLookup runs the item query once and groups the items by faturável id.
            var agrupadorDeItensPorFaturavel = queryItens.ToLookup(i => i.IdFaturavel);

            foreach (var faturavel in faturaveis)
            {
                // Faturáveis with no items keep their ValorNFsFornecedores and ValorRetencoes
                // unchanged.
                if (agrupadorDeItensPorFaturavel.Contains(faturavel.Id))
                {
                    var itens = agrupadorDeItensPorFaturavel[faturavel.Id].ToList();

                    // The supplier-note value is the plain sum of the item values.
                    faturavel.ValorNFsFornecedores = itens.Sum(i=> i.Valor);
                    // Retentions are counted once per nota, using the smallest ValorRetencoes
                    // among that nota's items. For example, nota 1 with items at 10 and 10 plus
                    // nota 2 at 5 gives 10 + 5 = 15, not 25.
                    faturavel.ValorRetencoes = itens.GroupBy(i => i.IdNota).Select(nota => nota.Min(i => i.ValorRetencoes)).Sum();
                }
            }
        }

        /// <summary>
        /// Holds the shape in which note items are read for
        /// carregaItensDeNotasFiscaisDeFornecedores: the faturável and nota they belong to, plus
        /// their value and retentions.
        /// </summary>
        private class ItemDeNota
        {
            public int IdFaturavel { get; set; }
            public int IdNota { get; set; }
            public decimal Valor { get; set; }
            public decimal ValorRetencoes { get; set; }
        }
    }
}

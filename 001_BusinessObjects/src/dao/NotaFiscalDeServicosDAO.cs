/*
 * Reads and saves service invoice notes through the inherited `db` context, using LINQ queries
 * against its tables. The list and lookup methods each build a filtered `IQueryable` and pass it
 * to the private `join`. That method runs one left-join query and copies company, client, crop
 * year, invoice, RPS batch and ISS service data onto each note entity. `ListaResumo` instead
 * returns one summary per company and month of issue. Saving goes either through the inherited
 * `Save` or through a batch that queues each note's delete, insert or attach and then submits
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;
using Domain.type;

namespace BusinessObjects.dao
{
    public class NotaFiscalDeServicosDAO : DAO<NotaFiscalDeServicos>
    {
        public List<ResumoDeNotasFiscaisDeServicosDTO> ListaResumo()
        {
          // The inner join drops notes whose company row is missing. Grouping yields one summary
          // per company, year and month that has at least one note, so two notes of one company
          // issued in March of the same year give a single entry with `Mes` 3.
          var resumos = 
            db.NotasFiscaisDeServicos.
            Join(db.Empresas, nota => nota.IdEmpresa, empresa => empresa.Id, (nota, empresa) => new { nota, empresa }).
            GroupBy(
                par => new
                {
                  IdEmpresa = par.nota.IdEmpresa,
                  Nome = par.empresa.Nome,
                  Year = par.nota.DataDeEmissao.Year,
                  Month = par.nota.DataDeEmissao.Month
                },
                par => par.nota
            ).
            OrderBy(grupo => grupo.Key.IdEmpresa).
            ThenBy(grupo => grupo.Key.Nome).
            ThenBy(grupo => grupo.Key.Year).
            ThenBy(grupo => grupo.Key.Month).
            Select(grupo => new ResumoDeNotasFiscaisDeServicosDTO()
            {
              IdEmpresa = grupo.Key.IdEmpresa,
              NomeDaEmpresa = grupo.Key.Nome,
              Ano = grupo.Key.Year,
              Mes = grupo.Key.Month
            });
            // The query runs only here, when `ToList` enumerates it.
            return resumos.ToList();
        }

        /// <summary>
        /// Filters on the year and month parts of `DataDeEmissao`, then orders by date with `Id` as
        /// tie-breaker so notes issued at the same moment keep a fixed order.
        /// </summary>
        public List<NotaFiscalDeServicos> Lista(int idEmpresa, int ano, int mes)
        {
          return join(db.NotasFiscaisDeServicos.
            Where(nota => nota.IdEmpresa == idEmpresa).
            Where(nota => nota.DataDeEmissao.Year == ano).
            Where(nota => nota.DataDeEmissao.Month == mes).
            OrderBy(nota => nota.DataDeEmissao).
            ThenBy(nota => nota.Id));
        }

        public List<NotaFiscalDeServicos> Lista(int idLoteDeRPS)
        {
            // No ordering is applied, so notes of the batch come back in whatever order the
            // database returns.
            var query = db.NotasFiscaisDeServicos.Where(nota => nota.IdLoteDeRPS == idLoteDeRPS);
            return join(query);
        }

        public List<NotaFiscalDeServicos> Lista(List<int> idsNotas)
        {
            // `Contains` on the id list becomes a set filter, and an empty list matches no notes.
            var query = db.NotasFiscaisDeServicos.Where(nota => idsNotas.Contains(nota.Id));
            return join(query);
        }

        /// <summary>
        /// Lista os IDs das notas vinculadas a faturas cujos IDs foram informados.
        /// </summary>
        /// <param name="idsFaturas"> IDs da faturas para as quais as notas serão pesquisadas. </param>
        public List<int> ListaIdsDeNotasVinculadasAFaturas(IEnumerable<int> idsFaturas)
        {
          // There is no `Distinct`, so a note referenced by several items of the given invoices
          // appears once per item.
          var query = 
            from itemDeFatura in db.ItensDeFatura
            where itemDeFatura.TipoDeOrigem == "NOTA FISCAL DE SERVIÇOS" &&
            idsFaturas.Contains(itemDeFatura.IdFatura)
            select itemDeFatura.IdOrigem;
          return query.ToList();
        }

        public NotaFiscalDeServicos Consulta(int idNotaFiscalDeServicos)
        {
            var query =
                (from nota in db.NotasFiscaisDeServicos
				 		    select nota).
				Where(nota => nota.Id == idNotaFiscalDeServicos);
            // Gives null when no note has the id. If several invoice items point at the note,
            // `join` yields one copy per item and only the first is kept.
            return join(query).FirstOrDefault();
        }

        public NotaFiscalDeServicos Consulta(String codigoDeVerificacao)
        {
          // Looks up by verification code, and if several notes share the code only the first row
          // from `join` is returned.
          var query =
            (from nota in db.NotasFiscaisDeServicos
             select nota).
            Where(nota => nota.CodigoDeVerificacao == codigoDeVerificacao);
          return join(query).FirstOrDefault();
        }

        public NotaFiscalDeServicos Salva(NotaFiscalDeServicos nota) {
          // Delegates to the inherited single-entity `Save`.
          return Save(nota);
        }

        public List<NotaFiscalDeServicos> Salva(List<NotaFiscalDeServicos> notas)
        {
          // Each note's `State` and `Id` decide its action, and nothing is written until the
          // submit after the loop.
          foreach (NotaFiscalDeServicos nota in notas)
          {
            // A deleted note with `Id` 0 was never stored, so there is nothing to delete and it is
            // skipped.
            if (nota.State == State.DELETED && nota.Id == 0) {
              continue;
            }
            if (nota.State == State.DELETED) {
              db.GetTable<NotaFiscalDeServicos>().DeleteOnSubmit(nota);
            } else if (nota.Id == 0) {
              db.GetTable<NotaFiscalDeServicos>().InsertOnSubmit(nota);
            } else if (!IsAttached(nota)) {
              db.GetTable<NotaFiscalDeServicos>().Attach(nota, true);
            }
          }
          // A single `SubmitChanges` sends every queued delete, insert and update together.
          db.SubmitChanges();
          return notas;
        }

        /// <summary>
        /// Left joins: fills company, client, crop year, invoice, RPS batch and ISS service data.
        /// The invoice is the one whose item points at this note.
        /// </summary>
        private List<NotaFiscalDeServicos> join(IQueryable<NotaFiscalDeServicos> notas)
        {
            // Every join is a left join, so a missing related row yields nulls instead of dropping
            // the note. The `(int?)` casts let nullable foreign keys compare with non-null ids.
            var query = from nota in notas
                        join empresa in db.GetTable<Empresa>() on nota.IdEmpresa equals empresa.Id into empresas
                        from empresa in empresas.DefaultIfEmpty()
                        join cliente in db.GetTable<ClienteFornecedorEntity>() on nota.IdCliente equals cliente.Id into clientes
                        from cliente in clientes.DefaultIfEmpty()
                        join ano in db.GetTable<AnoAgricola>() on nota.IdAnoAgricola equals (int?)ano.Id into anos
                        from ano in anos.DefaultIfEmpty()
                        join itemDeFatura in db.GetTable<ItemDeFaturaEntity>().Where(i => i.TipoDeOrigem == "NOTA FISCAL DE SERVIÇOS") on nota.Id equals itemDeFatura.IdOrigem into itensDeFatura
                        from itemDeFatura in itensDeFatura.DefaultIfEmpty()
                        join lote in db.GetTable<LoteDeRPS>() on nota.IdLoteDeRPS equals (int?)lote.Id into lotes
                        from lote in lotes.DefaultIfEmpty()
                        join servico in db.GetTable<ServicoISS>() on nota.IdServicoISS equals (int?)servico.Id into servicos
                        from servico in servicos.DefaultIfEmpty()
                        select new
                        {
                            nota,
                            nomeDaEmpresa = empresa.Nome,
                            cnpjDaEmpresa = empresa.CnpjCpf,
                            municipioNFe = empresa.MunicipioNFe,
                            cnpjDoCliente = cliente.Cnpj,
                            cpfDoCliente = cliente.Cpf,
                            juridica = (bool?)cliente.Juridica,
                            nomeDoAno = ano.AnoFormatado,
                            idFatura = (int?)itemDeFatura.IdFatura,
                            numeroDoLote = (int?)lote.NumeroDoLote,
                            situacaoDoLote = (int?)lote.Situacao,
                            codigoDoServico = servico.Codigo,
                            descricaoDoServico = servico.Descricao
                        };
            var lista = new List<NotaFiscalDeServicos>();
            foreach (var row in query)
            {
                var nota = row.nota;
                nota.NomeDaEmpresa = row.nomeDaEmpresa;
                nota.CnpjDaEmpresa = row.cnpjDaEmpresa;
                nota.MunicipioNFe = row.municipioNFe;
                // The caption comes from the note's own `NomeDoCliente`, not from the client
                // table.
                nota.CaptionDoCliente = nota.NomeDoCliente;
                nota.CnpjDoCliente = row.cnpjDoCliente;
                nota.CpfDoCliente = row.cpfDoCliente;
                // A missing client counts as not a legal entity.
                nota.ClientePessoaJuridica = row.juridica ?? false;
                nota.NomeDoAnoAgricola = row.nomeDoAno;
                nota.IdFatura = row.idFatura;
                // A note with no RPS batch gets 0 for both number and situation.
                nota.NumeroDoLoteDeRPS = row.numeroDoLote ?? 0;
                nota.SituacaoDoLoteDeRPS = row.situacaoDoLote ?? 0;
                nota.CodigoDoServicoISS = row.codigoDoServico;
                // A code "7.02" with description "Obras" gives "7.02 - Obras". With no service,
                // the combined field stays null.
                nota.CodigoEDescricaoDoServicoISS = row.codigoDoServico == null ? null : String.Format("{0} - {1}", row.codigoDoServico, row.descricaoDoServico);
                // The sending address is taken from the note's stored client email.
                nota.EmailParaEnvioDaNota = nota.EmailDoCliente;
                lista.Add(nota);
            }
            return lista;
        }
    }
}

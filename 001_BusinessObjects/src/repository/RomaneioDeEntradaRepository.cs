/*
 * Reads and writes grain entry romaneios and their discount lines through the `Db` table context.
 * Reads build DTOs: a romaneio from `QueryRomaneiosDTO`, its destination discounts from a join
 * with the classification variables, and the freight debit account from the accounting entry keyed
 * "FreteDeGraos". Writes copy BO values onto tracked entities through `RomaneioDeEntradaAdapter`,
 * queuing inserts and deletes that nothing here submits. `ConsultaIds` links external romaneios to
 * stored ones by origin number and weight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Domain.bo;
using Domain.entity;
using Domain.dto;
using Domain.interfaces;
using Domain.adapter;

namespace BusinessObjects.repository {
  public partial class RomaneioDeEntradaRepository : RepositoryBase, IRomaneioDeEntradaRepository {

    /// <summary>
    /// Discounts joined to their classification variable for its name, sorted by variable id;
    /// callers filter it further.
    /// </summary>
    private IQueryable<RomaneioDeEntradaDTO.Desconto> QueryDescontosDTO
    {
      get
      {
       return Db.GetTable<DescontoEmRomaneio>()
          .Join(Db.GetTable<VariavelDeClassificacaoDeGraosEntity>(), desconto => desconto.IdVariavel, variavel => variavel.Id,
          (desconto, variavel) => new { desconto, variavel })
          .OrderBy(h => h.desconto.IdVariavel)
          .Select(h => new RomaneioDeEntradaDTO.Desconto
          {
            Id = h.desconto.Id,
            IdRomaneio = h.desconto.IdRomaneio,
            IdVariavel = h.desconto.IdVariavel,
            NomeDoParametro = h.variavel.Nome,
            PercentagemDesconto = h.desconto.PercentagemDesconto,
            PercentagemObservada = h.desconto.PercentagemObservada,
            PesoBase = h.desconto.PesoBase,
            PesoDesconto = h.desconto.PesoDesconto,
            Tipo = h.desconto.Tipo,
          });
      }
    }

    public RomaneioDeEntradaDTO ConsultaRomaneio(int idRomaneio) {
      var romaneio = QueryRomaneiosDTO.FirstOrDefault(r => r.Id == idRomaneio);
      if (romaneio == null) {
        return null;
      }

      // Only discounts of type "DESTINO" are attached.
      romaneio.Descontos = QueryDescontosDTO.Where(d => d.IdRomaneio == idRomaneio && d.Tipo == "DESTINO").ToList();

      var lancamentoContabil = new LancamentoContabilRepository().Consulta("FreteDeGraos", romaneio.Id);
      if (lancamentoContabil == null) {
        return romaneio;
      }

      // The first partida carrying a debit value supplies the freight account and cost centre;
      // without one, these fields stay unset.
      var debito = lancamentoContabil.Partidas.Where(p => p.ValorDebito.HasValue).FirstOrDefault();
      if (debito == null) {
        return romaneio;
      }

      romaneio.IdContaDebitoFrete = debito.IdContaContabil;
      romaneio.DescricaoDaContaDebitoFrete = debito.NomeDaContaContabil;
      romaneio.IdCentroDeCustoFrete = debito.IdCentroDeCustos;
      romaneio.NomeDoCentroDeCustoFrete = debito.NomeDaUnidadeOuCentro;

      return romaneio;
    }

    public void SalvaRomaneio(RomaneioDeEntradaBO romaneio) {
      var table = Db.GetTable<Domain.entity.Romaneio>();

      Domain.entity.Romaneio r;
      // An Id of 0 marks a new romaneio, queued for insert; any other Id must already exist or an
      // exception is thrown.
      if (romaneio.Id == 0) {
        r = new Domain.entity.Romaneio();
        table.InsertOnSubmit(r);
      }
      else {
        r = table.Cast<Domain.entity.Romaneio>().Where(i => i.Id == romaneio.Id).FirstOrDefault();
        if (r == null) {
          throw new Exception(string.Format("Romaneio não encontrado!"));
        }
      }

      // Subscribing before `Adapta` runs lets every change the adapter makes reach the BO's
      // handler.
      r.PropertyChanged += romaneio.BasicEntity_PropertyChanged;
      new RomaneioDeEntradaAdapter().Adapta(romaneio, r);
    }


    /// <summary>
    /// Existing discounts are matched to incoming ones by Id.
    /// </summary>
    public void SalvaDescontos(RomaneioDeEntradaBO romaneio) {
      var table = Db.GetTable<DescontoEmRomaneio>();

      var descontosAntigos = table
        .Where(d => d.IdRomaneio == romaneio.Id)
        .ToDictionary(i => i.Id);

      var descontosNovos = new List<DescontoEmRomaneio>();
      foreach (var desconto in romaneio.Descontos) {
        desconto.IdRomaneio = romaneio.Id;

        DescontoEmRomaneio d;
        // With stored ids {1,2,3} and incoming ids {2,0}: 2 is updated, 0 becomes a new row, and 1
        // and 3 remain to be deleted.
        if (descontosAntigos.ContainsKey(desconto.Id)) {
          d = descontosAntigos[desconto.Id];
          descontosAntigos.Remove(desconto.Id);
        }
        else {
          d = new DescontoEmRomaneio();
          table.InsertOnSubmit(d);
        }
        d.PropertyChanged += desconto.BasicEntity_PropertyChanged;
        new RomaneioDeEntradaAdapter().Adapta(desconto, d);

        descontosNovos.Add(d);
      }

      // Whatever was not matched is no longer on the romaneio and is queued for deletion.
      if (descontosAntigos.Any())
      {
        table.DeleteAllOnSubmit(descontosAntigos.Values);
      }

    }

    public void ConsultaIds(IEnumerable<RomaneioZalratiaDTO> romaneios) {
      // Numbers of 0 or less are left out of the query, so those entries never find a match.
      var numerosDosRomaneios = romaneios.Where(r => r.NumeroDoRomaneio > 0).Select(r => r.NumeroDoRomaneio).ToList();
      var romaneiosCadastrados = QueryRomaneiosDTO.Where(r =>
        r.NumeroRomaneioOrigem != null &&
        numerosDosRomaneios.Contains(r.NumeroRomaneioOrigem.Value)).ToLookup(r => r.NumeroRomaneioOrigem);

      foreach (var romaneio in romaneios) {
        IEnumerable<RomaneioDeEntradaDTO> lista;
        if (romaneiosCadastrados.Contains(romaneio.NumeroDoRomaneio)) {
          lista = romaneiosCadastrados[romaneio.NumeroDoRomaneio];

          // Given stored net weights 1000 and 980 and an incoming gross weight of 980, the Id of
          // the 980 record is assigned; with no equal weight, Id is left unchanged.
          if (lista.All(r => r.PesoLiquido != romaneio.PesoBruto)) {
            continue;
          }

          romaneio.Id = lista.First(r => r.PesoLiquido == romaneio.PesoBruto).Id;
        }
      }
    }
  }
}

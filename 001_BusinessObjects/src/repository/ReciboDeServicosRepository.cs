/*
 * Reads, saves, deletes and posts to accounting service receipts and their items through the
 * shared Db context. Reads turn entity rows into business objects with montaRecibos, then
 * anexaItens fills each receipt's item list. Saving writes the receipt header before its items,
 * because items take their IdRecibo from the header's generated Id. Database foreign-key errors
 * are turned into Portuguese messages by matching constraint names in the exception text.
 * Contabiliza builds one accounting entry per receipt: a client debit, discount debits spread over
 * the items, and one credit per item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain.adapter;
using Domain.bo;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.repository
{
  public partial class ReciboDeServicosRepository : RepositoryBase
  {
    /// <summary>
    /// Returns one row per company, year and month that has at least one receipt, ordered by
    /// company id, name, year and month. The inner join leaves out receipts whose IdEmpresa matches
    /// no company.
    /// </summary>
    public List<ResumoDeRecibosDeServicosDTO> ListaResumo()
    {
      var resumos = from recibo in Db.GetTable<ReciboDeServicosEntity>()
                    join empresa in Db.Empresas on recibo.IdEmpresa equals empresa.Id
                    group recibo by new
                    {
                      recibo.IdEmpresa,
                      empresa.Nome,
                      recibo.DataDeEmissao.Year,
                      recibo.DataDeEmissao.Month
                    }
                    into grupo
                    orderby grupo.Key.IdEmpresa, grupo.Key.Nome, grupo.Key.Year, grupo.Key.Month
                    select new ResumoDeRecibosDeServicosDTO
                             {
                               IdEmpresa = grupo.Key.IdEmpresa,
                               NomeDaEmpresa = grupo.Key.Nome,
                               Ano = grupo.Key.Year,
                               Mes = grupo.Key.Month
                             };
      return resumos.ToList();
    }

    /// <summary>
    /// Ids with no matching receipt are skipped without error, and each receipt is returned once
    /// even if its id is repeated in the list.
    /// </summary>
    public List<ReciboDeServicos> Lista(List<int> idsRecibos)
    {

      var recibos = Db.GetTable<ReciboDeServicosEntity>().Cast<ReciboDeServicosEntity>().Where(r => idsRecibos.Contains(r.Id));

      var recibosBO = montaRecibos(recibos);
      anexaItens(recibosBO);
      return recibosBO;

    }

    /// <summary>
    /// Invoice items whose origin type is the receipt type carry the receipt id in IdOrigem. A
    /// receipt linked to several invoices still comes back once, because Lista filters with
    /// Contains.
    /// </summary>
    public List<ReciboDeServicos> ListaRecibosVinculadosAFaturas(IEnumerable<int> idsFaturas)
    {

      var idsDeAdiantamentos = from itemDeFatura in Db.GetTable<ItemDeFaturaEntity>()
                               where itemDeFatura.TipoDeOrigem == "RECIBO DE SERVIÇOS" && idsFaturas.Contains(itemDeFatura.IdFatura)
                               select itemDeFatura.IdOrigem;

      var ids = idsDeAdiantamentos.ToList();

      // An empty id list returns at once, without running a receipt query.
      if (!ids.Any()) {
        return new List<ReciboDeServicos>();
      }

      return Lista(ids);

    }

    /// <summary>
    /// Returns null when no receipt has this id; items are loaded only for a receipt that was
    /// found.
    /// </summary>
    public ReciboDeServicos Consulta(int idRecibo)
    {

      var recibos = Db.GetTable<ReciboDeServicosEntity>().Cast<ReciboDeServicosEntity>().Where(r => r.Id == idRecibo);

      var recibo = montaRecibos(recibos).FirstOrDefault();
      if (recibo == null)
      {
        return null;
      }

      anexaItens(new List<ReciboDeServicos> {recibo});
      return recibo;
    }

    public void Salva(ReciboDeServicos recibo)
    {
      // The header must be saved first, so that a new receipt has its Id before salvaItens stamps
      // it on the items and reads the stored ones.
      salvaRecibo(recibo);
      salvaItens(recibo);
    }

    public void Exclui(int idRecibo)
    {
      // Deletes only the header row and throws if the id is unknown.
      var recibo = Db.GetTable<ReciboDeServicosEntity>().Cast<ReciboDeServicosEntity>().Where(r => r.Id == idRecibo).FirstOrDefault();
      if (recibo == null) {
        throw new Exception("Recibo não encontrado!");
      }
      Db.GetTable<ReciboDeServicosEntity>().DeleteOnSubmit(recibo);
      Db.SubmitChanges();
    }

    public void Contabiliza(IEnumerable<ReciboDeServicos> recibos)
    {

      if (!recibos.Any()) {
        return;
      }

      // Every entry in the batch gets the accounting year of the first receipt's issue date.
      var idAnoAgricola = new AnoAgricolaRepository().ConsultaOuCriaAno(recibos.First().DataDeEmissao).Id;

      ContaContabilBO conta = null;

      // The discount account is looked up only when at least one receipt has a discount. A missing
      // account throws before any entry is built.
      var qtdRecibosComDesconto = recibos.Where(r => r.ValorDoDesconto != 0).Count();
      if (qtdRecibosComDesconto > 0)
      {
        conta = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_DESCONTOS_CONCEDIDOS");
        if (conta == null)
        {
          throw new Exception("Conta contábil para débito de descontos concedidos não encontrada!");  
        }
      }

      var lancamentos = new List<LancamentoContabilBO>();
      var rcfornecedorRepo = new ClienteFornecedorRepository();
      foreach (var recibo in recibos)
      {
        var cliente = rcfornecedorRepo.ConsultaClienteFornecedor(recibo.IdCliente);
        if (cliente == null) {
          // Any receipt with a missing client or client account stops the whole batch before
          // anything is saved.
          throw new Exception("Cliente não cadastrado!");
        }
        if (!cliente.IdContaCliente.HasValue) {
          throw new Exception("Conta contábil do cliente não encontrada!");
        }

        var idContaCliente = cliente.IdContaCliente.Value;

        var lancamento = new LancamentoContabilBO();
        lancamentos.Add(lancamento);
        lancamento.IdEmpresa = recibo.IdEmpresa;
        lancamento.IdOrigem = recibo.Id;
        lancamento.NumeroDocumento = string.Format("Recibo de serviços {0}", recibo.Id);
        lancamento.Origem = "Recibo de Serviços";
        // SpecifyKind labels the date as UTC without shifting its clock value.
        lancamento.DataReferencia = DateTime.SpecifyKind(recibo.DataDeEmissao, DateTimeKind.Utc);
        lancamento.Historico = string.Format("SERVIÇOS PRESTADOS A {0}", recibo.NomeDoCliente);
        lancamento.IdAnoAgricola = idAnoAgricola;
        lancamento.Valor = recibo.ValorTotalLiquido;
        lancamento.Partidas = new BindingList<LancamentoContabilBO.Partida>();

        var partida = new LancamentoContabilBO.Partida();
        partida.IdClienteFornecedor = recibo.IdCliente;
        partida.IdContaContabil = idContaCliente;
        // The client is debited the net total. Debits are this amount plus the discount shares,
        // and credits are the item values.
        partida.ValorDebito = recibo.ValorTotalLiquido;
        lancamento.Partidas.Add(partida);

        if (recibo.ValorDoDesconto != 0)
        {
          decimal acc = 0;
          foreach (var item in recibo.Itens)
          {
            partida = new LancamentoContabilBO.Partida();
            partida.IdContaContabil = conta.Id;
            partida.IdUnidadeDeNegocios = item.IdUnidadeDeNegocio;
            // Each item takes a share of the discount in proportion to its value, rounded to
            // cents. For example, items of 60 and 40 with a total of 100 and a discount of 10 give
            // 6.00 and 4.00. Three items of 1 with a total of 3 and a discount of 1 give 0.33
            // each, which sums to 0.99, so the last share becomes 0.34.
            partida.ValorDebito = decimal.Round(item.Valor/recibo.ValorTotal*recibo.ValorDoDesconto, 2);
            lancamento.Partidas.Add(partida);
            acc += partida.ValorDebito.Value;
          }
          // Rounding can leave the shares short of or over the discount. The gap is added to the
          // last share, so the discount debits sum to the discount.
          if (acc != recibo.ValorDoDesconto)
          {
            var residuo = recibo.ValorDoDesconto - acc;
            partida.ValorDebito += residuo;
          }
        }

        foreach (var item in recibo.Itens)
        {
          partida = new LancamentoContabilBO.Partida();
          partida.IdContaContabil = item.IdContaCredito;
          partida.IdUnidadeDeNegocios = item.IdUnidadeDeNegocio;
          partida.IdVinculo = item.IdContrato;
          // The link type is set only when the item belongs to a contract; otherwise both link
          // fields stay null.
          partida.TipoDeVinculo = item.IdContrato == null ? null : "Contrato de serviços";
          partida.ValorCredito = item.Valor;
          lancamento.Partidas.Add(partida);
        }

      }

      // All entries are saved in one call, after every receipt has passed the checks above.
      new LancamentoContabilRepository().Salva(lancamentos);

    }

    public void SalvaNovosRecibos(List<ReciboDeServicos> recibos)
    {
      // Every receipt is inserted as new, whatever its Id. Headers go first so that
      // salvaNovosItens can copy the generated ids to the items.
      salvaNovosRecibos(recibos);
      salvaNovosItens(recibos);
    }

    private void anexaItens(List<ReciboDeServicos> recibos)
    {

      if (!recibos.Any()) {
        return;
      }

      var idsRecibos = recibos.Select(r => r.Id).ToList();

      // One query loads the items of all the receipts, which are then grouped by IdRecibo.
      var itens = Db.GetTable<ItemDeReciboDeServicosEntity>().Where(i => idsRecibos.Contains(i.IdRecibo));

      var itensPorRecibo = montaItens(itens).ToLookup(i => i.IdRecibo);

      foreach (var recibo in recibos)
      {
        // A receipt with no stored items gets an empty list, never null.
        if (!itensPorRecibo.Contains(recibo.Id))
        {
          recibo.Itens = new BindingList<ReciboDeServicos.Item>();
        }
        else
        {
          recibo.Itens = new BindingList<ReciboDeServicos.Item>(itensPorRecibo[recibo.Id].ToList());
        }

      }

    }

    private void salvaRecibo(ReciboDeServicos recibo)
    {
      try
      {
        // An Id of 0 means the receipt is new. After the insert, the generated Id and TimeStamp
        // are copied back to the business object.
        if (recibo.Id == 0)
        {
          var novo = new ReciboDeServicosEntity();
          new ReciboDeServicosAdapter().Adapta(recibo, novo);
          Db.GetTable<ReciboDeServicosEntity>().InsertOnSubmit(novo);
          Db.SubmitChanges();
          recibo.Id = novo.Id;
          recibo.TimeStamp = novo.TimeStamp;
        }
        else
        {
          var rec = Db.GetTable<ReciboDeServicosEntity>().Cast<ReciboDeServicosEntity>().
            Where(n => n.Id == recibo.Id).FirstOrDefault();
          if (rec == null) {
            throw new Exception("Recibo não encontrado!");
          }
          new ReciboDeServicosAdapter().Adapta(recibo, rec);
          Db.SubmitChanges();
          // The refreshed TimeStamp is copied back so the object matches the updated row.
          recibo.TimeStamp = rec.TimeStamp;
        }
      }
      catch (Exception ex) 
      {
        // Constraint names are matched in upper case, so their case in the message does not
        // matter. Each mapped error replaces the original exception, and any other error is
        // rethrown unchanged.
        if (ex.Message.ToUpper().Contains("RECIBODESERVICOS_FK01"))
        {
          throw new Exception("Emitente não consta no cadastro de empresas!");
        }
        if (ex.Message.ToUpper().Contains("RECIBODESERVICOS_FK02"))
        {
          throw new Exception("Cliente não consta no cadastro!");
        }
        if (ex.Message.ToUpper().Contains("RECIBODESERVICOS_FK03"))
        {
          throw new Exception("Unidade de negócio não consta no cadastro!");
        }
        throw;
      }
    }

    private void salvaNovosRecibos(List<ReciboDeServicos> recibos)
    {
      try
      {
        var novos = new List<ReciboDeServicosEntity>();
        foreach (var recibo in recibos)
        {
          var novo = new ReciboDeServicosEntity();
          new ReciboDeServicosAdapter().Adapta(recibo, novo);
          Db.GetTable<ReciboDeServicosEntity>().InsertOnSubmit(novo);
          novos.Add(novo);
        }
        // A single SubmitChanges inserts all the headers. The ids are then copied by position,
        // since novos was filled in the same order as recibos.
        Db.SubmitChanges();
        for (int i = 0; i < recibos.Count(); i++)
        {
          recibos[i].Id = novos[i].Id;
          recibos[i].TimeStamp = novos[i].TimeStamp;
        }
      }
      catch (Exception ex)
      {
        if (ex.Message.ToUpper().Contains("RECIBODESERVICOS_FK01"))
        {
          throw new Exception("Emitente não consta no cadastro de empresas!");
        }
        if (ex.Message.ToUpper().Contains("RECIBODESERVICOS_FK02"))
        {
          throw new Exception("Cliente não consta no cadastro!");
        }
        if (ex.Message.ToUpper().Contains("RECIBODESERVICOS_FK03"))
        {
          throw new Exception("Unidade de negócio não consta no cadastro!");
        }
        throw;
      }
    }

    private void salvaItens(ReciboDeServicos recibo)
    {
      try
      {
        // Only items stored under this receipt are loaded, so an item Id that belongs to another
        // receipt is treated as not found.
        var itensGravados = Db.GetTable<ItemDeReciboDeServicosEntity>().Where(i => i.IdRecibo == recibo.Id).
          ToDictionary(i => i.Id);

        // The items are saved in three steps: update those with a positive Id, insert those with
        // Id 0, then delete stored items no longer in the list.
        var itensPersistidos = recibo.Itens.Where(i => i.Id > 0).ToList();
        foreach (var item in itensPersistidos)
        {
          if (!itensGravados.ContainsKey(item.Id)) {
            throw new Exception(string.Format("Item {0} não encontrado!", item.Id));
          }
          var ent = itensGravados[item.Id];
          new ReciboDeServicosAdapter().Adapta(item, ent);
        }

        Db.SubmitChanges();

        var novos = recibo.Itens.Where(i => i.Id == 0).ToList();
        foreach (var item in novos)
        {
          item.IdRecibo = recibo.Id;
          var novo = new ItemDeReciboDeServicosEntity();
          new ReciboDeServicosAdapter().Adapta(item, novo);
          Db.GetTable<ItemDeReciboDeServicosEntity>().InsertOnSubmit(novo);
          // Each insert is submitted on its own, so its generated Id is known before the ids are
          // gathered below.
          Db.SubmitChanges();
          item.Id = novo.Id;
        }

        // The ids are collected after the inserts, so new items count as kept. A stored item
        // missing from the list is deleted.
        var idsMantidos = recibo.Itens.Select(i => i.Id).ToList();
        var paraDeletar = itensGravados.Values.Where(e => !idsMantidos.Contains(e.Id)).ToList();

        Db.GetTable<ItemDeReciboDeServicosEntity>().DeleteAllOnSubmit(paraDeletar);
        Db.SubmitChanges();
      }
      catch (Exception ex)
      {
        if (ex.Message.ToUpper().Contains("ITEMDERECIBODESERVICOS_FK01"))
        {
          throw new Exception("Recibo não cadastrado");
        }
        if (ex.Message.ToUpper().Contains("ITEMDERECIBODESERVICOS_FK02"))
        {
          throw new Exception("Conta contábil não cadastrada!");
        }
        throw;
      }

    }

    private void salvaNovosItens(List<ReciboDeServicos> recibos)
    {
      try
      {
        var itens = new List<ReciboDeServicos.Item>();
        var entidades = new List<ItemDeReciboDeServicosEntity>();
        foreach (var recibo in recibos)
        {
          foreach (var item in recibo.Itens)
          {
            // IdRecibo comes from the ids set by salvaNovosRecibos, so this must run after it.
            item.IdRecibo = recibo.Id;
            var novo = new ItemDeReciboDeServicosEntity();
            new ReciboDeServicosAdapter().Adapta(item, novo);
            Db.GetTable<ItemDeReciboDeServicosEntity>().InsertOnSubmit(novo);
            itens.Add(item);
            entidades.Add(novo);
          }
        }
        Db.SubmitChanges();
        // The items and their entities were added in the same order, so index i pairs each item
        // with the row inserted for it.
        for (int i = 0; i < entidades.Count; i++)
        {
          itens[i].Id = entidades[i].Id;
          itens[i].TimeStamp = entidades[i].TimeStamp;
        }
      }
      catch (Exception ex)
      {
        if (ex.Message.ToUpper().Contains("ITEMDERECIBODESERVICOS_FK01"))
        {
          throw new Exception("Recibo não cadastrado");
        }
        if (ex.Message.ToUpper().Contains("ITEMDERECIBODESERVICOS_FK02"))
        {
          throw new Exception("Conta contábil não cadastrada!");
        }
        throw;
      }

    }


  }
}

/*
 * Reads and writes fixed-asset items and their components through the inherited data context Db.
 * Items form a two-level tree: a component points at its main item through IdItemPrincipal, and
 * the main-item listing keeps rows where that field is null. Saving writes the main item first,
 * then reconciles its component list against the stored rows, while deletion removes components
 * before the item. Save and delete paths turn foreign-key violations, recognised by constraint
 * names in the exception message, into readable messages and rethrow anything else. The bulk
 * setters load the chosen rows, assign one field and submit once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.adapter;
using Domain.bo;
using Domain.proxy;

namespace BusinessObjects.repository
{  
  public partial class ItemDeImobilizadoRepository : RepositoryBase
  {    
    /// <summary>
    /// Each read builds a new EmpresaRepository and queries it again; nothing is cached between
    /// reads.
    /// </summary>
    private List<int> IdsEmpresasPermitidas {get { return new EmpresaRepository().ListaIdsDasEmpresasPermitidas(); }}
    
    public List<ItemDeImobilizadoBO> ListaItens(bool incluirAtivos, bool incluirInativos)
    {
      // Only main items are kept here; components are reached through ConsultaItem.
      var query = QueryItensBO.Where(i => i.IdItemPrincipal == null);
      
      // With both flags set, returning early avoids stacking the two opposite filters, which
      // together would match nothing.
      if (incluirAtivos && incluirInativos)
        return query.ToList();

      if (incluirAtivos)
        query = query.Where(i => i.Ativo);
      
      if (incluirInativos)
        query = query.Where(i => !i.Ativo);

      return query.ToList();
    }
    
    public List<ItemDeImobilizadoBO> ListaItensQueNaoPossuemComponentes(int idEmpresa)
    {
      return recuperaItensQueNaoPossuemComponentes(idEmpresa).ToList();
    }

    public List<ItemDeImobilizadoBO> ListaItensQueConsomemCombustivel()
    {      
      // ListaItens runs its query before this filter, so the fuel check and the ordering by
      // Caption happen in memory on the BO list.
      var query = ListaItens(true, false).Where(item => item.ConsomeCombustivel).OrderBy(item => item.Caption);
      
      return query.ToList();

    }
    
    public List<ItemDeImobilizadoProxy> ListaItensAtivosQueConsomemCombustivel()
    {
      // Filters the table directly, so the whole query runs in the database; with no
      // IdItemPrincipal filter, components are included.
      var queryBase = Db.ItensDeImobilizado.Where(item => item.Ativo && item.ConsomeCombustivel);

      return montaItensProxy(queryBase);
    }
    
    public List<ItemDeImobilizadoProxy> ListaItensProxy()
    {
      // Identity projection: every row, components included, is passed on to montaItensProxy.
      var queryBase = Db.ItensDeImobilizado.Select(item => item);
      
      return montaItensProxy(queryBase);
    }
    
    public ItemDeImobilizadoBO ConsultaItem(int idItem)
    {
      // Returns null when no item matches the Id.
      var item = recuperaItem(idItem).FirstOrDefault();
      
      if (item == null)
        return null;
      
      // Components are loaded by the found item's Id, so the caller gets the item and its
      // component list in one call.
      item.Componentes = recuperaItens(item.Id).ToList();
      
      return item;
    }

    /// <summary>
    /// Order matters: salvaItem gives a new item its database Id, which salvaComponentes then uses
    /// as the components' IdItemPrincipal. A null Componentes leaves stored components untouched,
    /// while an empty list deletes all of them.
    /// </summary>
    public void SalvaItem(ItemDeImobilizadoBO item)
    {
      salvaItem(item);
      
      if (item.Componentes != null)
        salvaComponentes(item);
    }
    
    public void SalvaFrequenciaDeDepreciacao(IEnumerable<int> idsItens, String frequencia)
    {
      // Contains becomes a database-side filter on the Ids; Ids with no row are skipped, and an
      // empty sequence updates nothing. A null value clears the field on the rows found. The four
      // setters below follow the same pattern.
      var itens = Db.ItensDeImobilizado.Where(i => idsItens.Contains(i.Id)).ToList();
      
      foreach (var item in itens)
        item.FrequenciaDeDepreciacao = frequencia;
      
      Db.SubmitChanges();
    }
    
    public void SalvaVidaUtil(IEnumerable<int> idsItens, int? vidaUtil)
    {
      var itens = Db.ItensDeImobilizado.Where(i => idsItens.Contains(i.Id)).ToList();
      
      foreach (var item in itens)
        item.VidaUtil = vidaUtil;
      
      Db.SubmitChanges();
    }
    
    public void SalvaTaxaDeValorResidual(IEnumerable<int> idsItens, decimal? taxaDeValorResidual)
    {
      var itens = Db.ItensDeImobilizado.Where(i => idsItens.Contains(i.Id)).ToList();
      
      foreach (var item in itens)
        item.TaxaDeValorResidual = taxaDeValorResidual;
      
      Db.SubmitChanges();
    }
    
    public void SalvaContaContabilDepreciacao(IEnumerable<int> idsItens, int? idContaContabilDepreciacao)
    {
      var itens = Db.ItensDeImobilizado.Where(i => idsItens.Contains(i.Id)).ToList();
      
      foreach (var item in itens)
        item.IdContaContabilDepreciacao = idContaContabilDepreciacao;
      
      Db.SubmitChanges();
    }
    
    public void SalvaCentroDeCustoDepreciacao(IEnumerable<int> idsItens, int? idCentroDeCustoDepreciacao)
    {
      var itens = Db.ItensDeImobilizado.Where(i => idsItens.Contains(i.Id)).ToList();
      
      foreach (var item in itens)
        item.IdCentroDeCustoDepreciacao = idCentroDeCustoDepreciacao;
      
      Db.SubmitChanges();
    }
    
    public void ExcluiItem(int idItem)
    {
      // Components go first, in their own submit, because they reference the item through
      // IdItemPrincipal.
      excluiComponentes(idItem);
      excluiItem(idItem);
    }
    
    
    // -----   PRIVATE methods   -------
    
    private List<ItemDeImobilizadoProxy> montaItensProxy(IQueryable<ItemDeImobilizado> queryBase)
    {
      // Rows are ordered by Descricao, then Marca, then Modelo before projection, so only the
      // columns the proxy needs are fetched.
      var queryComOrderBy = queryBase.OrderBy(item => item.Descricao).ThenBy(item => item.Marca).ThenBy(item => item.Modelo);
      
      var queryDepoisDoSelect =   queryComOrderBy
                                  .Select(item => new ItemDeImobilizadoProxy
                                  {
                                    Ativo = item.Ativo,
                                    CodigoDeFrota = item.CodigoDeFrota,
                                    Descricao = item.Descricao,
                                    Marca = item.Marca,
                                    Modelo = item.Modelo,
                                    Id = item.Id,
                                    IdCategoria = item.IdCategoria,
                                    IdFazenda = item.IdFazenda,
                                    UnidadeDeTrabalho = item.UnidadeDeTrabalho,
                                    ConsomeCombustivel = item.ConsomeCombustivel
                                  });
      
      return queryDepoisDoSelect.ToList();
    }
    
    private void salvaItem(ItemDeImobilizadoBO item)
    {
      try
      {
        // An Id of 0 marks a new item. The insert is submitted at once so the database-generated
        // Id and TimeStamp can be copied back into the caller's object.
        if (item.Id == 0)
        {
          var itemInsert = new ItemDeImobilizado();         
          new ItemDeImobilizadoAdapter().Adapta(item, itemInsert);
          Db.GetTable<ItemDeImobilizado>().InsertOnSubmit(itemInsert);
          Db.SubmitChanges();     
          item.Id = itemInsert.Id;
          item.TimeStamp = itemInsert.TimeStamp;
          
          return;
        }
        
        // An Id that matches no row raises an exception whose message has no constraint name, so
        // the catch rethrows it unchanged.
        var itemUpdate = (from i in Db.GetTable<ItemDeImobilizado>().Cast<ItemDeImobilizado>() where i.Id == item.Id select i).FirstOrDefault();
        
        if (itemUpdate == null)
          throw new Exception(string.Format("Item {0} não encontrado!", item.Id));
        
        
        new ItemDeImobilizadoAdapter().Adapta(item, itemUpdate);

        Db.SubmitChanges();  
        
        // The stored TimeStamp is copied back after the update as well, so the caller's object
        // matches the saved row.
        item.TimeStamp = itemUpdate.TimeStamp;
      }
      catch (Exception e)
      {
        // The message is uppercased and checked for constraint names; for example, a message
        // naming ItemDeImobilizado_FK02 becomes "Categoria não encontrada!". An FK name with no
        // mapping reaches break, and throw rethrows the original with its stack trace.
        switch (e.Message.ToUpper().Contains("ITEMDEIMOBILIZADO_FK"))
        {
          case true:
            if (e.Message.ToUpper().Contains("ITEMDEIMOBILIZADO_FK01"))
              throw new Exception("Empresa não encontrada!");
            
            if (e.Message.ToUpper().Contains("ITEMDEIMOBILIZADO_FK02"))
              throw new Exception("Categoria não encontrada!");

            if (e.Message.ToUpper().Contains("ITEMDEIMOBILIZADO_FK03"))
              throw new Exception("Unidade de medida não encontrada!");
            
            if (e.Message.ToUpper().Contains("ITEMDEIMOBILIZADO_FK04"))
              throw new Exception("Conta contábil de imobilizado não encontrada!");
            
            if (e.Message.ToUpper().Contains("ITEMDEIMOBILIZADO_FK05"))
              throw new Exception("Unidade de negócio não encontrada!");
            
            if (e.Message.ToUpper().Contains("ITEMDEIMOBILIZADO_FK06"))
              throw new Exception("Fazenda não encontrada!");
            
            if (e.Message.ToUpper().Contains("ITEMDEIMOBILIZADO_FK07"))
              throw new Exception("Conta contábil de depreciação não encontrada!");
            
            if (e.Message.ToUpper().Contains("ITEMDEIMOBILIZADO_FK08"))
              throw new Exception("Centro de custos de depreciação não encontrado!");
            
            break;
        }
        
        throw;
      }      
    }
    
    private void salvaComponentes(ItemDeImobilizadoBO item)
    {
      try
      {
        // Current stored components of the item, keyed by Id. Each one matched to the incoming
        // list is removed, so whatever remains at the end is deleted.
        var componentesParaExcluir = (from i in Db.GetTable<ItemDeImobilizado>().Where(p => p.IdItemPrincipal == item.Id) select i).ToDictionary(i => i.Id);
        
        var componentesSuccess = new List<ItemDeImobilizado>();
        
        foreach (var componente in item.Componentes)
        {
          ItemDeImobilizado itemComponente; 

          // New component: its parent is set on the BO before adapting so the new row links to
          // this item. The insert is only queued; everything is written by the single submit
          // below.
          if (componente.Id == 0)
          {
            itemComponente = new ItemDeImobilizado();
            componente.IdItemPrincipal = item.Id;
            new ItemDeImobilizadoAdapter().Adapta(componente, itemComponente);
            
            Db.GetTable<ItemDeImobilizado>().InsertOnSubmit(itemComponente);
            componentesSuccess.Add(itemComponente);
            continue;
          }
          
          // Already a stored component of this item: the row is updated in place and kept out of
          // the deletion set.
          if (componente.Id > 0 && componente.IdItemPrincipal == item.Id && componentesParaExcluir.ContainsKey(componente.Id))
          {
            itemComponente = componentesParaExcluir[componente.Id];
            new ItemDeImobilizadoAdapter().Adapta(componente, itemComponente);
            componentesParaExcluir.Remove(componente.Id);
            componentesSuccess.Add(itemComponente);
            continue;
          }
          
          // Existing row that is not currently this item's component, whether standalone or under
          // another item: it is loaded and reassigned to this item. An Id with no row is skipped
          // silently.
          if (componente.Id > 0 && (componente.IdItemPrincipal != item.Id || componente.IdItemPrincipal == null) && !componentesParaExcluir.ContainsKey(componente.Id))
          {
            itemComponente =   (from i in Db.GetTable<ItemDeImobilizado>().Cast<ItemDeImobilizado>() where i.Id == componente.Id select i).FirstOrDefault();
            
            if (itemComponente == null)
              continue;
            
            componente.IdItemPrincipal = item.Id;
            new ItemDeImobilizadoAdapter().Adapta(componente, itemComponente);
            
            componentesSuccess.Add(itemComponente);
            continue;
          }
          
          // Stored as this item's component but carrying a null parent on the BO: the row is kept
          // out of deletion and adapted from the BO as it stands, without setting IdItemPrincipal
          // first.
          if (componente.Id > 0 && componente.IdItemPrincipal == null && componentesParaExcluir.ContainsKey(componente.Id))
          {
            itemComponente = componentesParaExcluir[componente.Id];
            new ItemDeImobilizadoAdapter().Adapta(componente, itemComponente);
            componentesParaExcluir.Remove(componente.Id);
            componentesSuccess.Add(itemComponente);            
          }
        }
        
        // Example: stored components {5, 7}, incoming list holds 5 and one new entry. Row 5 is
        // updated, the new one inserted, 7 deleted, all in one SubmitChanges.
        if (componentesParaExcluir.Any())
          Db.GetTable<ItemDeImobilizado>().DeleteAllOnSubmit(componentesParaExcluir.Values);

        Db.SubmitChanges();  
      }
      catch (Exception e)
      {
        // Same translation as salvaItem, with FK09 added for a component's main item.
        switch (e.Message.ToUpper().Contains("ITEMDEIMOBILIZADO_FK"))
        {
          case true:
            if (e.Message.ToUpper().Contains("ITEMDEIMOBILIZADO_FK01"))
              throw new Exception("Empresa não encontrada!");
            
            if (e.Message.ToUpper().Contains("ITEMDEIMOBILIZADO_FK02"))
              throw new Exception("Categoria não encontrada!");

            if (e.Message.ToUpper().Contains("ITEMDEIMOBILIZADO_FK03"))
              throw new Exception("Unidade de medida não encontrada!");
            
            if (e.Message.ToUpper().Contains("ITEMDEIMOBILIZADO_FK04"))
              throw new Exception("Conta contábil de imobilizado não encontrada!");
            
            if (e.Message.ToUpper().Contains("ITEMDEIMOBILIZADO_FK05"))
              throw new Exception("Unidade de negócio não encontrada!");
            
            if (e.Message.ToUpper().Contains("ITEMDEIMOBILIZADO_FK06"))
              throw new Exception("Fazenda não encontrada!");
            
            if (e.Message.ToUpper().Contains("ITEMDEIMOBILIZADO_FK07"))
              throw new Exception("Conta contábil de depreciação não encontrada!");
            
            if (e.Message.ToUpper().Contains("ITEMDEIMOBILIZADO_FK08"))
              throw new Exception("Centro de custos de depreciação não encontrado!");
            
            if (e.Message.ToUpper().Contains("ITEMDEIMOBILIZADO_FK09"))
              throw new Exception("Componente principal não encontrado!");
            
            break;
        }
        
        throw;   
      }
    }
    
    private void excluiItem(int idItem)
    {
      try
      {
        // A missing Id raises an exception whose message lacks "_FK", so it passes through the
        // catch unchanged.
        var item = (from i in Db.GetTable<ItemDeImobilizado>().Cast<ItemDeImobilizado>() where i.Id == idItem select i).FirstOrDefault();
        
        if (item == null)
          throw new Exception(string.Format("Item {0} não encontrado!", idItem));
        
        Db.GetTable<ItemDeImobilizado>().DeleteOnSubmit(item);
        
        Db.SubmitChanges();
      }
      catch (Exception e)
      {
        // Any message containing "_FK" is read as the item still being referenced by other
        // records, and deletion is refused with a single message.
        if (e.Message.ToUpper().Contains("_FK"))
          throw new Exception("Item possui histórico. Exclusão não permitida!");
        
        throw;
      }
    }
    
    private void excluiComponentes(int idItem)
    {
      // Only direct components are loaded. With none, the method returns without submitting.
      var componentes = (from i in Db.GetTable<ItemDeImobilizado>().Where(i => i.IdItemPrincipal == idItem) select i).ToList();

      if (!componentes.Any())
        return;
      
      Db.GetTable<ItemDeImobilizado>().DeleteAllOnSubmit(componentes);
      
      Db.SubmitChanges();          
    }
  }
}
